/*
 * Three string ids plus User; IDTema is a string here, not the object used in
 * PlantaTemasPostRequest.
 */
namespace PelsaNex.Entities.PlantaTemas
{
    public class TemasPostStoredProcedure
    {
        public string IDTema { get; set; }
        public string IDPlanta { get; set; }
        public string IDMatriz { get; set; }
        public string User { get; set; }
    }
}
