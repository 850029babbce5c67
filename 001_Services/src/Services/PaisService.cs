/*
 * Thin service over PaisRepository. The full country list and single-country lookups pass through
 * unchanged. Searches combine a page query with a count query into one GenericSearchResponse.
 */
using PelsaNex.Entities;
using PelsaNex.Entities.Pais;
using PelsaNex.Models;
using PelsaNex.Models.Pais;
using PelsaNex.Repositories;
using System.Collections.Generic;
using System.Linq;

namespace PelsaNex.Services
{
    public class PaisService
    {
        public static List<ResponseModel> GetCountries()
        {
            var list = PaisRepository.GetCountries();
            return list;
        }

        /**
         * <summary>Busca todas los países y la convierte en objeto a mandar al front.</summary>
         * 
         * <param name="request">PaisSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>GenericSearchResponse</returns>
         */
        public static GenericSearchResponse GetPaises(PaisSearchRequest request, string uuid)
        {
            List<PaisEntity> result = PaisRepository.Search(request, uuid);
            int count = PaisRepository.SearchCount(request, uuid);

            // ToList<object> is needed because MakeResponse takes the untyped item list that all
            // entity searches share.
            return GenericSearchService.MakeResponse(request, result.ToList<object>(), count);
        }

        public static PaisEntity FindOne(string idPais)
        {
            var entity = PaisRepository.FindOne(idPais);
            return entity;
        }
    }
}
