/*
 * Static helpers that turn company requests into stored procedure parameter objects, run them
 * through RequestRepository.Request, and reduce the returned rows. Search returns the row list
 * unchanged. SearchCount, FindOne, Create and Update keep only the first row, or give 0 or null
 * when nothing comes back. Delete reads an empty result as success. The class holds no state, so
 * the methods can be called in any order.
 */
using PelsaNex.Entities.Empresa;
using PelsaNex.Models.Empresa;
using System.Collections.Generic;

namespace PelsaNex.Repositories
{
    public class EmpresaRepository
    {
        public static List<EmpresaEntity> Search(EmpresaSearchRequest request, string uuid)
        {
            // The caller's uuid goes in as User next to the filter and paging values taken from
            // the request.
            var storedProcedure = new EmpresaSearchStoredProcedure()
            {
                User = uuid,
                IDEmpresa = request.IDEmpresa,
                Empresa = request.Empresa,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            var result = RequestRepository.Request<EmpresaEntity>(@"MP_GET_EMPRESAS", storedProcedure);

            return result;
        }

        /// <summary>
        /// Builds the same parameter object as Search, paging fields included, so the count
        /// procedure sees the same filters as the list it goes with.
        /// </summary>
        public static int SearchCount(EmpresaSearchRequest request, string uuid)
        {
            var storedProcedure = new EmpresaSearchStoredProcedure()
            {
                User = uuid,
                IDEmpresa = request.IDEmpresa,
                Empresa = request.Empresa,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            var result = RequestRepository.Request<Entities.PaginationCount>(@"MP_GET_EMPRESAS_COUNT", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return 0;
            }

            // Only the first row's Total is read: a count procedure returning one row with Total
            // 37 gives 37.
            return result[0].Total;
        }

        public static EmpresaEntity FindOne(string idEmpresa, string uuid)
        {
            var storedProcedure = new EmpresaGetStoredProcedure()
            {
                IDEmpresa = idEmpresa,
                User = uuid
            };

            var result = RequestRepository.Request<EmpresaEntity>(@"MP_GET_EMPRESA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                // A missing company gives null, not an exception, so callers must check for null.
                return null;
            }

            return result[0];
        }

        public static EmpresaEntity Create(EmpresaPostRequest request, string uuid)
        {
            // Only the name, logo and User go to the create procedure. The procedure sends back
            // the new row, which becomes the result.
            var storedProcedure = new EmpresaPostStoredProcedure()
            {
                Empresa = request.Empresa,
                User = uuid,
                Logo = request.Logo,
            };

            var result = RequestRepository.Request<EmpresaEntity>(@"MP_CREATE_EMPRESA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return null;
            }

            return result[0];
        }
        public static EmpresaEntity Update(string idEmpresa, EmpresaPatchRequest request, string uuid)
        {
            // The id comes from the route argument while the new values come from the patch
            // request.
            var storedProcedure = new EmpresaPatchStoredProcedure()
            {
                IDEmpresa = idEmpresa,
                Empresa = request.Empresa,
                Logo = request.Logo
            };

            var result = RequestRepository.Request<EmpresaEntity>(@"MP_UPDATE_EMPRESA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return null;
            }

            return result[0];
        }

        /// <summary>
        /// The result is inverted: a null or empty row set returns true, and any returned row
        /// returns false.
        /// </summary>
        public static bool Delete(string idEmpresa, string uuid)
        {
            var storedProcedure = new EmpresaDeleteStoredProcedure()
            {
                IDEmpresa = idEmpresa,
                User = uuid
            };

            var result = RequestRepository.Request<EmpresaEntity>(@"MP_DELETE_EMPRESA", storedProcedure);

            if(result == null || result.Count == 0)
            {
                return true;
            }

            return false;
        }

    }
}
