/*
 * One flat row of string names and ids, all null until set, serialized with Newtonsoft.Json; two
 * of its properties drop out of the JSON entirely when they are null.
 */
using Newtonsoft.Json;

namespace PelsaNex.Entities.User
{
    public class AlcanceEntity
    {
        public string Municipio { get; set; }
        public string Provincia { get; set; }
        /// <summary>
        /// With NullValueHandling.Ignore, Newtonsoft omits Region from the output when it is null,
        /// while the other null strings are still written as null.
        /// </summary>
        [JsonProperty(
            NullValueHandling = NullValueHandling.Ignore)]
        public string Region { get; set; }
        public string Planta { get; set; }
        public string Empresa { get; set; }
        public string IDPlantaMunicipio { get; set; }
        public string IDPlanta { get; set; }
        public string IDMunicipio { get; set; }
        public string IDRegion { get; set; }
        public string IDProvincia { get; set; }
        public string IDPais { get; set; }
        /// <summary>
        /// Error gets the same handling, so a row without an error carries no Error key at all.
        /// </summary>
        [JsonProperty(
            NullValueHandling = NullValueHandling.Ignore)]
        public string Error { get; set; }
    }
}
