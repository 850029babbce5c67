using System.Linq;

using PelsaNex.Models;
using PelsaNex.Models.PlantaTemas;
using PelsaNex.Repositories;
using PelsaNex.Services;

namespace PelsaNex.Services
{
    public static class TemasService
    {
        /**
         * <summary>Busca todas los temas y la convierte en objeto a mandar al front.</summary>
         * 
         * <param name="request">TemasSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>GenericSearchResponse</returns>
         */
        public static GenericSearchResponse Search(TemasSearchRequest request, string uuid)
        {
            // List and count come from two calls with the same request; the count drives the page
            // totals in MakeResponse.
            var result = TemasRepository.Search(request, uuid);
            int count = TemasRepository.SearchCount(request, uuid);

            return GenericSearchService.MakeResponse(request, result.ToList<object>(), count);
        }
    }
}
