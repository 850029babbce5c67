/*
 * Turns matriz requests into stored-procedure models and runs them through RequestRepository:
 * filtered paged search, its count, create, lookup, update and delete. Ids are passed on as
 * strings without parsing. Update takes an already loaded entity and uses its IDMatriz. Create and
 * Update call the same procedure: Create leaves IDMatriz unset, while Update fills it from the
 * entity. Nothing here catches exceptions, so procedure errors reach MatrizService, which inspects
 * their messages.
 */
using PelsaNex.Entities;
using PelsaNex.Entities.Matriz;
using PelsaNex.Models;
using PelsaNex.Models.Matriz;
using PelsaNex.Entities.Planta;
using PelsaNex.Helpers;
using PelsaNex.Services;
using System.Collections.Generic;

namespace PelsaNex.Repositories
{
    public class MatrizRepository
    {
        /**
         * <summary>Busca las matrices.</summary>
         * 
         * <param name="request">MatrizSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>List<![CDATA[<MatrizEntity>]]></returns>
         */
        public static List<MatrizEntity> Search(MatrizSearchRequest request, string uuid)
        {
            // Niveles from the request is sent as Levels. SearchCount builds an identical model,
            // so the page and the total apply the same filters.
            var storedProcedureModel = new MatrizSearchStoredProcedure()
            {
                IDMatriz = request.IDMatriz,
                IDPais = request.IDPais,
                Levels = request.Niveles,
                IDPlanta = request.IDPlanta,
                IDTipoMatriz = request.IDTipoMatriz,
                FechaDesde = request.FechaDesde,
                FechaHasta = request.FechaHasta,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            List<MatrizEntity> documentos = new List<MatrizEntity>();
            // The initial empty list is overwritten. The result is null when nothing matches,
            // because RequestRepository maps empty results to null.
            documentos = RequestRepository.Request<MatrizEntity>("MP_GET_MATRICES", storedProcedureModel);

            return documentos;
        }

        /**
         * <summary>Saber cuantas matrices existen con los parámetros proporcionados.</summary>
         * 
         * <param name="request">MatrizSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>int</returns>
         */
        public static int SearchCount(MatrizSearchRequest request, string uuid)
        {
            var storedProcedureModel = new MatrizSearchStoredProcedure()
            {
                IDMatriz = request.IDMatriz,
                IDPais = request.IDPais,
                Levels = request.Niveles,
                IDPlanta = request.IDPlanta,
                IDTipoMatriz = request.IDTipoMatriz,
                FechaDesde = request.FechaDesde,
                FechaHasta = request.FechaHasta,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            List<PaginationCount> result = RequestRepository.Request<PaginationCount>("MP_GET_MATRICES_COUNT", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return 0; }

            // Only the first row's Total is read. A null or empty result counts as 0 matches.
            return result[0].Total;
        }

        /**
         * <summary>Crear matriz.</summary>
         * 
         * <param name="request">MatrizPostRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>MatrizEntity</returns>
         */
        public static MatrizEntity Create(MatrizPostRequest request, string uuid)
        {
            // IDMatriz is not set, so the model keeps its type's default id. That field is what
            // separates this call from Update.
            var storedProcedureModel = new MatrizPostPatchStoredProcedure()
            {
                IDPlanta = request.IDPlanta,
                IDTipoMatriz = request.IDTipoMatriz,
                FechaInicio = request.FechaInicio,
                FechaRevision = request.FechaRevision,
                Observaciones = request.Observaciones,
            };

            // Procedure errors come out as exceptions. MatrizService.Create maps two known
            // messages to specific responses.
            var result = RequestRepository.Request<MatrizEntity>("CM_PATCH_MATRIZ", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }

        /**
         * <summary>Buscar una matriz.</summary>
         * 
         * <param name="idMatriz">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>MatrizEntity</returns>
         */
        public static MatrizEntity FindOne(string idMatriz, string uuid)
        {
            // The id is forwarded exactly as received, so a malformed id reaches the procedure
            // instead of failing here.
            var storedProcedureModel = new MatrizGetStoredProcedure()
            {
                IDMatriz = idMatriz,
            };

            var result = RequestRepository.Request<MatrizEntity>("MP_GET_MATRIZ", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }

        /**
         * <summary>Actualiza datos de una matriz.</summary>
         * 
         * <param name="matriz">MatrizEntity</param>
         * <param name="request">MatrizPatchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>MatrizEntity</returns>
         */
        public static MatrizEntity Update(MatrizEntity matriz, MatrizPatchRequest request, string uuid)
        {
            // The id comes from the loaded entity, not from the route, so callers must fetch the
            // matriz first. The other fields are sent as the request holds them, including nulls.
            var storedProcedureModel = new MatrizPostPatchStoredProcedure()
            {
                IDMatriz = matriz.IDMatriz,
                IDPlanta = request.IDPlanta,
                IDTipoMatriz = request.IDTipoMatriz,
                FechaRevision = request.FechaRevision,
                FechaInicio = request.FechaInicio,
                Observaciones = request.Observaciones,
            };

            var result = RequestRepository.Request<MatrizEntity>("CM_PATCH_MATRIZ", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }

        /**
         * <summary>Elimina una matriz.</summary>
         * 
         * <param name="idMatriz">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>bool</returns>
         */
        public static bool Delete(string idMatriz, string uuid)
        {
            var storedProcedureModel = new MatrizGetStoredProcedure()
            {
                IDMatriz = idMatriz
            };

            // Result codes decide the bool: a null or empty result, 0 and -2 all give false, and
            // any other value gives true.
            var result = RequestRepository.Request<ResultEntity>("CM_MATRIZ_DELETE", storedProcedureModel);

            if (result == null || result.Count == 0)
            {
                return false;
            }

            if (result[0].Result == 0)
            {
                return false;
            }

            // -2 is tested separately from 0 but returns the same false, so callers cannot tell
            // the two cases apart.
            if (result[0].Result == -2)
            {
                return false;
            }

            return true;
        }
    }
}
