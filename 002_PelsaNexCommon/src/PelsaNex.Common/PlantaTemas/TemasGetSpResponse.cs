/*
 * Four int ids and an Error string; these ids are ints, while PlantasTemasEntity holds them as
 * strings.
 */
namespace PelsaNex.Entities.PlantaTemas
{
    public class TemasGetSpResponse
    {
        public int IDPlantaTema { get; set; }
        public int IDPlanta { get; set; }
        public int IDTema { get; set; }
        public int IDMatriz { get; set; }
        public string Error { get; set; }
    }
}
