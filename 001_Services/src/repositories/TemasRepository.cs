/*
 * Topic lookups that build one parameter object from the search request and run either the list
 * procedure or the count procedure through the two-type Request overload.
 */
using PelsaNex.Entities.Temas;
using PelsaNex.Models.PlantaTemas;
using System.Collections.Generic;

namespace PelsaNex.Repositories
{
    public static class TemasRepository
    {
        public static List<TemasEntity> Search(TemasSearchRequest request, string uuid)
        {
            // The topics can be filtered by country, matrix type, topic text and deleted flag,
            // plus paging.
            var storedProcedure = new TemasSearchStoredProcedure()
            {
                IDPais = request.IDPais,
                IDTipoMatriz = request.IDTipoMatriz,
                Tema = request.Tema,
                Eliminado = request.Eliminado,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados,
            };

            return RequestRepository.Request<TemasSearchSpResponse, TemasEntity>("MP_GET_TEMAS", storedProcedure);
        }

        public static int SearchCount(TemasSearchRequest request, string uuid)
        {
            var storedProcedure = new TemasSearchStoredProcedure()
            {
                IDPais = request.IDPais,
                IDTipoMatriz = request.IDTipoMatriz,
                Tema = request.Tema,
                Eliminado = request.Eliminado,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados,
            };

            // The count parameters repeat Search's parameters exactly, so the total matches the
            // filters used for the page.
            var countResult = RequestRepository.Request<Entities.PaginationCount, Entities.PaginationCount>("MP_GET_TEMAS_COUNT", storedProcedure);
            if(countResult == null || countResult.Count <= 0)
            {
                // Unlike the other count methods, a null or empty count result throws here instead
                // of returning 0.
                throw new System.Exception("Unable to get response from MP_GET_TEMAS_COUNT");
            }

            return countResult[0].Total;
        }
    }
}
