/*
 * Carries Empresa and Logo strings, both starting empty rather than null.
 */
namespace PelsaNex.Models.Empresa
{
    public class EmpresaPatchRequest
    {
        public string Empresa { get; set; } = string.Empty;
        public string Logo { get; set; } = string.Empty;
    }
}
