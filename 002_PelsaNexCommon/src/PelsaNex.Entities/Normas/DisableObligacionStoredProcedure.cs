/*
 * Same as DisableNormaStoredProcedure, with an extra integer idObligacion.
 */
namespace PelsaNex.Entities.Normas
{
    public class DisableObligacionStoredProcedure
    {
        public string userId { get; set; }
        public int idNormaMatriz { get; set; }
        public int idObligacion { get; set; }
    }
}
