/*
 * Pairs IDMunicipio with IDPlanta, both strings; the request's IDPais has no field here.
 */
namespace PelsaNex.Entities.Planta
{
    public class PlantaMunicipioPostStoredProcedure
    {
        public string IDMunicipio { get; set; }
        public string IDPlanta { get; set; }
    }
}
