/*
 * Holds one int IDPlantaMunicipio, which is 0 when unset.
 */
namespace PelsaNex.Entities.PlantaMunicipio
{
    public class PlantaMunicipioFindStoredProcedure
    {
        public int IDPlantaMunicipio { get; set; }
    }
}
