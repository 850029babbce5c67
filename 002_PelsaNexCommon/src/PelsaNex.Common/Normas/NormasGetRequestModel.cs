/*
 * Filter input made of string ids, a NormaBase text, a second set of location ids suffixed AutApp,
 * an Eliminado int and paging; each string stays null when unset.
 */
namespace PelsaNex.Models.Normas
{
    public class NormasGetRequestModel
    {
        public string IDTema { get; set; }

        public string IDNormaBase { get; set; }

        public string IDAlcance { get; set; }

        public string IDPais { get; set; }

        public string IDRegion { get; set; }

        public string IDProvincia { get; set; }

        public string IDMunicipio { get; set; }

        public string NormaBase { get; set; }

        public string IDAutoridadAplicacion { get; set; }

        public string IDAlcanceAutApp { get; set; }

        public string IDPaisAutApp { get; set; }

        public string IDRegionAutApp { get; set; }

        public string IDProvinciaAutApp { get; set; }

        public string IDMunicipioAutApp { get; set; }

        /// <summary>
        /// Eliminado is an int, not a bool, and starts at 0.
        /// </summary>
        public int Eliminado { get; set; } = 0;

        /// <summary>
        /// PageSize and Page have no defaults, so both are 0 when omitted, unlike the 1 and 10
        /// defaults of the Pagina models.
        /// </summary>
        public int PageSize { get; set; }
        public int Page { get; set; }
    }
}
