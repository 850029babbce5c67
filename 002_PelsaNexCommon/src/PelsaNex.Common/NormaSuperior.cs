/*
 * One flat row of string ids and labels, with an int Anho, Archivo and Vigente flags, and an int
 * Total.
 */
namespace PelsaNex.Models
{
    public class NormaSuperior
    {
        public string Id { get; set; }

        public string TipoNorma { get; set; }

        public string Numero { get; set; }

        public int Anho { get; set; }

        public string OrganismoEmisor { get; set; }

        public string Alcance { get; set; }

        public string Region { get; set; }

        public string Provincia { get; set; }

        public string Municipio { get; set; }

        public string Descripcion { get; set; }

        public string Fecha { get; set; }

        public bool Archivo { get; set; }

        public bool Vigente { get; set; }

        public string Nombre { get; set; }

        public string Texto { get; set; }

        /// <summary>
        /// Total sits on each row beside the row's own fields, the same pattern as
        /// GetObligacionesSpResponse, whose row shape without it is Obligaciones.
        /// </summary>
        public int Total { get; set; }
    }
}
