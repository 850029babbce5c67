/*
 * Paging only: page 1 with 10 results per page unless overridden.
 */
namespace PelsaNex.Models.TipoMatriz
{
    public class TipoMatrizSearchRequest
    {
        public int Pagina { get; set; } = 1;

        public int PaginaResultados { get; set; } = 10;
    }
}
