/*
 * Flat record of six ID strings, each matched by a text field of the same base name, such as
 * IDPais beside Pais.
 */
namespace PelsaNex.Entities.GruposNormas
{
    public class GrupoNormaBase
    {
        public string IDAlcance { get; set; }
        public string IDPais { get; set; }
        public string IDRegion { get; set; }
        public string IDProvincia { get; set; }
        public string IDMunicipio { get; set; }
        public string IDTema { get; set; }
        public string Alcance { get; set; }
        public string Pais { get; set; }
        public string Region { get; set; }
        public string Provincia { get; set; }
        public string Municipio { get; set; }
        /// <summary>
        /// All twelve members are strings with no initializers, so each reads null until assigned.
        /// </summary>
        public string Tema { get; set; }
    }
}
