/*
 * Builds the common paged search response from one page of items, the total match count and the
 * request's page size.
 */
using System;
using PelsaNex.Models;
using PelsaNex.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace PelsaNex.Repositories
{
    public static class GenericSearchService
    {
        /**
         * <summary>Se encarga de crear la respuesta a enviar al usuario en los diferentes
         * endpoints.</summary>
         * 
         * <param name="request">T: GenericSearchRequest</param>
         * <param name="items">List<![CDATA[<object>]]>: la lista a enviar.</param>
         * <param name="total">int</param>
         * 
         * <returns>GenericSearchResponse</returns>
         */
        public static GenericSearchResponse MakeResponse<T>(T request, List<object> items, int total) where T : GenericSearchRequest
        {
            var produccionPages = 0;
            var paginas = items.Count();
            
            if (total > 0 && request.PaginaResultados != null)
            {
                // The page count is the total divided by the page size, rounded up. For example,
                // 45 rows at 20 per page gives ceiling(2.25) = 3. A null page size or a zero total
                // leaves it at 0.
                produccionPages = (int) Math.Ceiling((decimal) total / (decimal) request.PaginaResultados);
            }

            // When the results fit on one page, the page count becomes 1 and Paginas holds the
            // total instead of the item count. For example, 12 rows at 20 per page give
            // PaginasTotal 1 and Paginas 12.
            if(produccionPages == 0 || produccionPages == 1)
            {
                produccionPages = 1;
                paginas = total;
            }

            return new GenericSearchResponse
            {
                Items = items,
                Pagina = request.Pagina,
                Paginas = paginas,
                PaginasTotal = produccionPages,
                PaginasTotalGeneral = produccionPages,
                Total = total
            };
        }
    }
}
