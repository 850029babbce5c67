/*
 * Query input whose ID filters are nullable integers, so each can be left null as a state separate
 * from 0.
 */
namespace PelsaNex.Entities.Normas
{
    public class NormaGetRequest
    {
        public int? IDMatriz { get; set; }
        public int? IDTema { get; set; }
        public int? IDAlcance { get; set; }
        public int? IDPais { get; set; }
        public int? IDRegion { get; set; }
        public int? IDProvincia { get; set; }
        public int? IDMunicipio { get; set; }

        /// <summary>
        /// NombreNorma is the one string filter.
        /// </summary>
        public string NombreNorma { get; set; }

        public int? IDAutoridadAplicacion { get; set; }
        public int? IDAlcanceAutApp { get; set; }
        public int? IDPaisAutApp { get; set; }
        public int? IDRegionAutApp { get; set; }
        public int? IDProvinciaAutApp { get; set; }
        public int? IDMunicipioAutApp { get; set; }
        /// <summary>
        /// Eliminado, Page and PageSize are non-nullable and read 0 unless set, since they have no
        /// initializers.
        /// </summary>
        public int Eliminado { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
