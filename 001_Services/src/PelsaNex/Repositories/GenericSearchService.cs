/*
 * Wraps one page of search results with paging values read from a dynamic request and a page count
 * computed from the total number of matches.
 */
using PelsaNex.Models;
using System.Collections.Generic;

namespace PelsaNex.Repositories
{
    public static class GenericSearchService
    {
        public static GenericSearchResponse MakeResponse(dynamic request, List<dynamic> list, int total)
        {
            int paginasTotal = 0;

            // An empty page reports zero total pages, whatever total says.
            if(list.Count > 0)
            {
                // Ceiling division: a total of 25 at 10 per page gives 2, and the remainder of 5
                // raises it to 3.
                paginasTotal = (total / request.PaginaResultados);

                if (total % request.PaginaResultados > 0)
                {
                    paginasTotal++;
                }
            }

            GenericSearchResponse response = new GenericSearchResponse();
            response.Pagina = request.Pagina;
            response.PaginaResultados = request.PaginaResultados;
            response.PaginasTotal = paginasTotal;
            response.Data = list;
            response.Request = request;

            return response;
        }
    }
}
