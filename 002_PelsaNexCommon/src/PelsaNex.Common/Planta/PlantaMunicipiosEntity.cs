/*
 * One row of three string ids: IDPlantaMunicipio, IDPlanta and IDMunicipio.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaMunicipiosEntity
    {
        public string IDPlantaMunicipio { get; set; }
        public string IDPlanta { get; set; }
        public string IDMunicipio { get; set; }
    }
}
