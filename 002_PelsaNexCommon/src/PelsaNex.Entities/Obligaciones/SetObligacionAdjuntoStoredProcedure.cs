/*
 * Holds three lower-case string members, so both IDs here are strings rather than integers.
 */
namespace PelsaNex.Entities.Obligaciones
{
    public class SetObligacionAdjuntoStoredProcedure
    {
        public string idObligacion { get; set; }
        public string idNormaMatriz { get; set; }
        public string adjunto { get; set; }
    }
}
