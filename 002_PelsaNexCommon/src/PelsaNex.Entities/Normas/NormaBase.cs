/*
 * Wide record where every ID is a string with its text label beside it, and where
 * ObligacionesCant, AR and Archivo are the only integers.
 */
namespace PelsaNex.Entities.Normas
{
    public class NormaBase
    {
        public string IDNormaMatriz { get; set; }
        public string IDNormaBase { get; set; }
        public string IDAlcance { get; set; }
        public string IDPais { get; set; }
        public string IDRegion { get; set; }
        public string IDProvincia { get; set; }
        public string IDMunicipio { get; set; }
        public string IDOrganismoEmisor { get; set; }
        public string IDAutoridadAplicacion { get; set; }
        public string IDUsuarioPais { get; set; }
        public string Norma { get; set; }
        public string Descripcion { get; set; }
        public string Observaciones { get; set; }
        public int ObligacionesCant { get; set; }
        public string Alcance { get; set; }
        public string Pais { get; set; }
        public string Region { get; set; }
        public string Provincia { get; set; }
        public string Municipio { get; set; }
        public string Organismo { get; set; }
        public string Tema { get; set; }
        /// <summary>
        /// FechaAlta and FechaBaja are plain strings, so no date format is enforced and an unset
        /// one is null rather than a default date.
        /// </summary>
        public string FechaAlta { get; set; }
        public string FechaBaja { get; set; }
        public int AR { get; set; }
        public int Archivo { get; set; }
    }
}
