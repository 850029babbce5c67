/*
 * Every field here, IDs included, is a string, unlike the nullable integers of NormaGetRequest.
 */
namespace PelsaNex.Entities.Normas
{
    public class NormaPostRequest
    {
        public string IDMatriz { get; set; }
        public string IDNormaBase { get; set; }
        public string IDTema { get; set; }
        public string IDPais { get; set; }
        public string IDRegion { get; set; }
        public string IDProvincia { get; set; }
        public string IDMunicipio { get; set; }
        public string IDAlcance { get; set; }
        /// <summary>
        /// PlantaTemasIds is one string rather than a collection.
        /// </summary>
        public string PlantaTemasIds { get; set; }
    }
}
