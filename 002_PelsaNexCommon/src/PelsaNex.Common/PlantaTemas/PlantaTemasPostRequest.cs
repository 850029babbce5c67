/*
 * IDTema is typed object, so it accepts a value of any type, unlike the string ids beside it.
 */
namespace PelsaNex.Models.PlantaTemas
{
    public class PlantaTemasPostRequest
    {
        public string IDPlanta { get; set; }
        public object IDTema { get; set; }
        public string IDMatriz { get; set; }
    }
}
