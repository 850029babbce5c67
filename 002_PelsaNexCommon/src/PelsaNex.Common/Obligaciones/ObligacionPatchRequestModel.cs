/*
 * Verificaciones and Observaciones strings with a nullable Archivo, so an omitted Archivo stays
 * null rather than false.
 */
namespace PelsaNex.Models.Obligaciones
{
    public class ObligacionPatchRequestModel
    {
        public string Verificaciones { get; set; }
        public string Observaciones { get; set; }
        public bool? Archivo { get; set; }
    }
}
