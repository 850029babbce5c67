using System.Linq;

using PelsaNex.Entities;
using PelsaNex.Entities.Planta;
using PelsaNex.Models;
using PelsaNex.Models.Planta;
using PelsaNex.Models.TipoMatriz;
using PelsaNex.Repositories;
using PelsaNex.Services;

namespace PelsaNex.Services
{
    public class TipoMatrizService
    {
        /**
         * <summary>Busca todas los tipos de matrices y la convierte en objeto a mandar al front.</summary>
         * 
         * <param name="request">TipoMatrizSearchRequest</param>
         * 
         * <returns>GenericSearchResponse</returns>
         */
        public static GenericSearchResponse GetTipoMatrices(TipoMatrizSearchRequest request)
        {
            // No uuid is passed for tipos de matriz. List and count are two calls with the same
            // request, combined by MakeResponse.
            var result = TipoMatrizRepository.Search(request);
            int count = TipoMatrizRepository.SearchCount(request);

            return GenericSearchService.MakeResponse(request, result.ToList<object>(), count);
        }
    }
}
