/*
 * Paging input that defaults to Eliminado 0, page 1 and 15 results per page.
 */
using PelsaNex.Entities.Normas;

namespace PelsaNex.Models.Obligaciones
{
    public class ObligacionesGetRequestModel
    {
        public int Eliminado { get; set; } = 0;
        public int PageSize { get; set; } = 15;
        public int Page { get; set; } = 1;
    }
}
