/*
 * Matrix-type listing and counting through RequestRepository, where both methods send only the
 * paging values from the request.
 */
using System.Collections.Generic;
using System.Web;
using PelsaNex.Models.TipoMatriz;

namespace PelsaNex.Repositories
{
    using Entities.Matriz;
    using Entities;

    public class TipoMatrizRepository
    {
        public static List<TipoMatrizEntity> Search(TipoMatrizSearchRequest request)
        {
            var storedProcedure = new TipoMatrizSearchStoredProcedure()
            {
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            // The procedure receives only the page number and page size, since there are no filter
            // fields.
            var result = RequestRepository.Request<TipoMatrizEntity>(@"MP_GET_TIPO_MATRIZ", storedProcedure);

            return result;
        }

        public static int SearchCount(TipoMatrizSearchRequest request)
        {
            var storedProcedure = new TipoMatrizSearchStoredProcedure()
            {
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            // With no count row the method returns 0. Otherwise it returns the first row's Total.
            var result = RequestRepository.Request<PaginationCount>(@"MP_GET_TIPO_MATRIZ_COUNT", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return 0;
            }

            return result[0].Total;
        }
    }
}
