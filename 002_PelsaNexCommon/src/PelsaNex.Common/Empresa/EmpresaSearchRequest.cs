/*
 * Search filters default to empty strings and paging to page 1 with 10 results, so an empty
 * request is still fully populated.
 */
namespace PelsaNex.Models.Empresa
{
    public class EmpresaSearchRequest
    {
        public string IDEmpresa { get; set; } = string.Empty;

        public string Empresa { get; set; } = string.Empty;

        public int Pagina { get; set; } = 1;
        
        public int PaginaResultados { get; set; } = 10;
    }
}
