using System.Collections.Generic;
using System.Linq;
using PelsaNex.Entities.Pais;
using PelsaNex.Models;
using PelsaNex.Models.Pais;
using PelsaNex.Repositories;

namespace PelsaNex.Services
{
    public class PaisService
    {
        public static List<ResponseModel> GetCountries()
        {
            var list = PaisRepository.GetCountries();
            return list;
        }

        public static GenericSearchResponse GetPaises(PaisSearchRequest request, string uuid)
        {
            var list = PaisRepository.Search(request, uuid);
            var totalCount = PaisRepository.SearchCount(request, uuid);
            return GenericSearchService.MakeResponse(request, list.ToList<object>(), totalCount);
        }

        public static PaisEntity FindOne(string idPais)
        {
            var entity = PaisRepository.FindOne(idPais);
            return entity;
        }
    }
}
