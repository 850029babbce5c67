/*
 * Passes PlantaTemas requests to PlantaTemasRepository, each one scoped by the caller's uuid.
 */
using System.Linq;
using PelsaNex.Entities.PlantaTemas;
using PelsaNex.Models;
using PelsaNex.Models.PlantaTemas;
using PelsaNex.Repositories;

namespace PelsaNex.Services
{
    public static class PlantaTemasService
    {
        public static GenericSearchResponse Search(PlantaTemasSearchRequest request, string uuid)
        {
            // The page of rows and the total count come from two separate repository queries with
            // the same request, and GenericSearchService.MakeResponse combines them.
            var list = PlantaTemasRepository.Search(request, uuid);
            var totalCount = PlantaTemasRepository.SearchCount(request, uuid);
            return GenericSearchService.MakeResponse(request, list.ToList<object>(), totalCount);
        }

        public static bool Create(PlantaTemasPostRequest request, string uuid)
        {
            return PlantaTemasRepository.Create(request, uuid);
        }

        public static PlantasTemasEntity FindOne(string idPlantaTema, string uuid)
        {
            // int.Parse throws FormatException on a non-numeric id before the repository is
            // reached; Delete parses its id the same way.
            return PlantaTemasRepository.FindOne(int.Parse(idPlantaTema), uuid);
        }

        public static bool Delete(string idPlantaTema, string uuid)
        {
            return PlantaTemasRepository.Delete(int.Parse(idPlantaTema), uuid);
        }
    }
}
