/*
 * Maps empresa requests onto stored-procedure models and runs them through RequestRepository:
 * paged search, total count, create, lookup by id, update and delete. Create and Update call the
 * same procedure. Create sends IDEmpresa 0 and Update sends the parsed id, so the id is what tells
 * the two calls apart. Single-row methods take the first row and return null when the list is
 * null. Delete turns the procedure's Result code into a bool. Every method takes a uuid argument,
 * but none of them reads it.
 */
using PelsaNex.Entities;
using PelsaNex.Entities.Empresa;
using PelsaNex.Entities.User;
using PelsaNex.Models.Empresa;
using System.Collections.Generic;

namespace PelsaNex.Repositories
{
    public class EmpresaRepository
    {
        /**
         * <summary>Busca las empresas.</summary>
         * 
         * <param name="request">EmpresaSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>List<![CDATA[<EmpresaEntity>]]></returns>
         */
        public static List<EmpresaEntity> Search(EmpresaSearchRequest request, string uuid)
        {
            // Paging fields travel with the filters. SearchCount builds an identical model, so the
            // page and the count use the same filters.
            var storedProcedureModel = new EmpresaSearchStoredProcedure() {
                IDEmpresa = request.IDEmpresa,
                Empresa = request.Empresa,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            List<EmpresaEntity> documentos = new List<EmpresaEntity>();
            // The empty list created above is replaced at once. When nothing matches, the method
            // returns null rather than an empty list, because RequestRepository maps empty results
            // to null.
            documentos = RequestRepository.Request<EmpresaEntity>("MP_GET_EMPRESAS", storedProcedureModel);

            return documentos;
        }

        /**
         * <summary>Saber cuantas empresas existen con los parámetros proporcionados.</summary>
         * 
         * <param name="request">EmpresaSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>int</returns>
         */
        public static int SearchCount(EmpresaSearchRequest request, string uuid)
        {
            var storedProcedureModel = new EmpresaSearchStoredProcedure()
            {
                IDEmpresa = request.IDEmpresa,
                Empresa = request.Empresa,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            // Only the first row's Total is read. A null or empty result counts as 0 matches.
            List<PaginationCount> result = RequestRepository.Request<PaginationCount>("MP_GET_EMPRESAS_COUNT", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return 0; }

            // For example, if the filters match 45 rows, the row carries Total 45, and GetEmpresas
            // passes that to MakeResponse for the page math.
            return result[0].Total;
        }

        /**
         * <summary>Crear empresa.</summary>
         * 
         * <param name="request">EmpresaPostRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>EmpresaEntity</returns>
         */
        public static EmpresaEntity Create(EmpresaPostRequest request, string uuid)
        {
            // IDEmpresa 0 is the only field that differs from Update's model, which sends the
            // parsed company id to the same procedure.
            var storedProcedureModel = new EmpresaPostPatchStoredProcedure
            {
                IDEmpresa = 0,
                Empresa = request.Empresa,
                Logo = request.Logo
            };

            var result = RequestRepository.Request<EmpresaEntity>("CM_PATCH_EMPRESA", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }

        /**
         * <summary>Buscar una empresa.</summary>
         * 
         * <param name="idEmpresa">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>EmpresaEntity</returns>
         */
        public static EmpresaEntity FindOne(string idEmpresa, string uuid)
        {
            // int.Parse throws FormatException on a non-numeric id and ArgumentNullException on
            // null, so a malformed id gives an exception here rather than null.
            var storedProcedureModel = new EmpresaGetStoredProcedure()
            {
                IDEmpresa = int.Parse(idEmpresa)
            };

            var result = RequestRepository.Request<EmpresaEntity>("MP_GET_EMPRESA", storedProcedureModel);

            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }

        /**
         * <summary>Actualiza datos de una empresa.</summary>
         * 
         * <param name="idEmpresa">string</param>
         * <param name="request">EmpresaPatchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>EmpresaEntity</returns>
         */
        public static EmpresaEntity Update(string idEmpresa, EmpresaPatchRequest request, string uuid)
        {
            // Empresa and Logo are sent exactly as given. EmpresaService.UpdateEmpresa fills
            // omitted fields from the stored record before calling, so this method expects a
            // complete request.
            var storedProcedureModel = new EmpresaPostPatchStoredProcedure
            {
                IDEmpresa = int.Parse(idEmpresa),
                Empresa = request.Empresa,
                Logo = request.Logo
            };

            var result = RequestRepository.Request<EmpresaEntity>("CM_PATCH_EMPRESA", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }

        /**
         * <summary>Elimina una empresa.</summary>
         * 
         * <param name="idEmpresa">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>bool</returns>
         */
        public static bool Delete(string idEmpresa, string uuid)
        {
            var storedProcedureModel = new EmpresaGetStoredProcedure()
            {
                IDEmpresa = int.Parse(idEmpresa)
            };

            // The procedure answers with a row whose Result code decides the outcome.
            var result = RequestRepository.Request<ResultEntity>("CM_EMPRESA_DELETE", storedProcedureModel);

            if (result == null || result.Count == 0) {
                return false;
            }

            // Result 0 means the delete failed. Any other value, negative ones included, counts as
            // a successful delete.
            if (result[0].Result == 0) {
                return false;
            }

            return true;
        }

    }
}
