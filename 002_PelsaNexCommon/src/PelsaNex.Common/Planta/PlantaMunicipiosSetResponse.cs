/*
 * The three ids of PlantaMunicipiosEntity plus an Error string, all null until set.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaMunicipiosSetResponse
    {
        public string IDPlantaMunicipio { get; set; }
        public string IDPlanta { get; set; }
        public string IDMunicipio { get; set; }
        public string Error { get; set; }
    }
}
