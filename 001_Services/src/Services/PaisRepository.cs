/*
 * Reads country data in two ways. GetCountries lists all countries through
 * DbConnection.GetListData with no parameters. Search, SearchCount and FindOne build
 * stored-procedure models and go through RequestRepository. Search and SearchCount build identical
 * models, so the page and the total use the same filters. There are no write operations, and
 * FindOne is the only method without a uuid argument.
 */
using System.Collections.Generic;
using PelsaNex.ConnectionDB;
using PelsaNex.Entities;
using PelsaNex.Entities.Pais;
using PelsaNex.Models;
using PelsaNex.Models.Pais;
using PelsaNex.Repositories;

namespace PelsaNex.Services
{
    public class PaisRepository
    {
        public static List<ResponseModel> GetCountries()
        {
            // Uses a different procedure from Search and returns ResponseModel items rather than
            // PaisEntity, with no filters or paging.
            DbConnection connection = new DbConnection();
            return connection.GetListData<ResponseModel>("GET_PAISES");
        }

        /**
         * <summary>Busca los países.</summary>
         * 
         * <param name="request">PaisSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>List<![CDATA[<PaisEntity>]]></returns>
         */
        public static List<PaisEntity> Search(PaisSearchRequest request, string uuid)
        {
            // Filters are the country id, short name, full name and level count, plus paging.
            var storedProcedureModel = new PaisSearchStoredProcedure()
            {
                IDPais = request.IDPais,
                Pais = request.Pais,
                NombreCompleto = request.NombreCompleto,
                Niveles = request.Niveles,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            // The list is returned as it comes, so callers get null rather than an empty list when
            // nothing matches.
            return RequestRepository.Request<PaisEntity>("MP_GET_PAISES", storedProcedureModel);
        }

        /**
         * <summary>Saber cuantos países existen con los parámetros proporcionados.</summary>
         * 
         * <param name="request">PaisSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>int</returns>
         */
        public static int SearchCount(PaisSearchRequest request, string uuid)
        {
            var storedProcedureModel = new PaisSearchStoredProcedure()
            {
                IDPais = request.IDPais,
                Pais = request.Pais,
                NombreCompleto = request.NombreCompleto,
                Niveles = request.Niveles,
                Pagina = request.Pagina,
                PaginaResultados = request.PaginaResultados
            };

            // The count uses the same model as Search, paging fields included.
            List<PaginationCount> result = RequestRepository.Request<PaginationCount>("MP_GET_PAISES_COUNT", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return 0; }

            // A null or empty count result becomes 0. Otherwise Total passes through, for example
            // 230 stays 230 and drives the page math in MakeResponse.
            return result[0].Total;
        }

        /**
         * <summary>Buscar un país.</summary>
         * 
         * <param name="idPais">string</param>
         * 
         * <returns>PaisEntity</returns>
         */
        public static PaisEntity FindOne(string idPais)
        {
            // The id is sent as a string without parsing, so any text reaches the procedure.
            var storedProcedureModel = new PaisGetStoredProcedure()
            {
                IDPais = idPais
            };

            // A null or empty result gives null, and only the first row is used when several come
            // back.
            var result = RequestRepository.Request<PaisEntity>("MP_GET_PAIS", storedProcedureModel);

            // Control
            if (result == null || result.Count == 0) { return null; }

            return result[0];
        }
    }
}
