/*
 * An IDMunicipio string with an IDPais string, both null until set.
 */
namespace PelsaNex.Models.Planta
{
    public class PlantaMunicipioPostRequest
    {
        public string IDMunicipio { get; set; }
        public string IDPais { get; set; }
    }
}
