/*
 * Business layer for matrices. Search results are enriched one by one with an active-tema figure
 * from PlantaTemasService before GenericSearchService wraps them. Create checks the required
 * fields, calls the repository, and turns known procedure error messages into ResponseHelper
 * errors that it returns. Update maps the same messages but throws new exceptions, leaving the
 * caller to build the response. FindOne and Delete pass straight through to MatrizRepository.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;

using PelsaNex.Models;
using PelsaNex.Models.Matriz;
using PelsaNex.Helpers;
using PelsaNex.Repositories;
using PelsaNex.Entities.Matriz;
using PelsaNex.Models.PlantaTemas;

namespace PelsaNex.Services
{
    public class MatrizService
    {
        /**
         * <summary>Busca todas las matrices y la convierte en objeto a mandar al front.</summary>
         * 
         * <param name="request">MatrizSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>GenericSearchResponse</returns>
         */
        public static GenericSearchResponse GetMatrices(MatrizSearchRequest request, string uuid)
        {
            List<MatrizEntity> result = MatrizRepository.Search(request, uuid);
            int count = MatrizRepository.SearchCount(request, uuid);

            // One extra PlantaTemasService search runs for each returned matriz, so a page of 20
            // matrices costs 20 more queries.
            result.ForEach(matriz => {
                // The search is scoped to the matriz's own id, planta and type, and Eliminado is
                // 0. It asks for one result per page.
                var response = PlantaTemasService.Search(new PlantaTemasSearchRequest 
                {
                    Eliminado = 0,
                    IDMatriz = matriz.IDMatriz,
                    IDPlanta = matriz.IDPlanta,
                    IDTipoMatriz = matriz.IDTipoMatriz,
                    Pagina = 1,
                    PaginaResultados = 1
                }, uuid);
                // The page total of that one-per-page search is stored as the active tema count.
                matriz.TemasActivos = response.PaginasTotal;
            });

            return GenericSearchService.MakeResponse(request, result.ToList<object>(), count);
        }

        /**
         * <summary>Crear una matriz.</summary>
         * 
         * <param name="request">MatrizPostRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object Create(MatrizPostRequest request, string uuid)
        {
            // The dictionary is passed by ref to IsParamEmpty for each required field. Any entries
            // it leaves lead to a single BadRequest that lists them.
            var param = new Dictionary<string, string>();

            // Control de los campos vacíos.
            ValidateHelper.IsParamEmpty(request.IDPlanta, ref param, "IDPlanta");
            ValidateHelper.IsParamEmpty(request.IDTipoMatriz, ref param, "IDTipoMatriz");
            ValidateHelper.IsParamEmpty(request.FechaInicio, ref param, "FechaInicio");

            if (param.Count > 0)
            {
                return ResponseHelper.error(MessageHelper.ERROR_FOUND_IN_FIELDS, param, HttpStatusCode.BadRequest);
            }

            // Only repository or procedure failures reach this try, because validation errors have
            // already returned.
            try
            {
                var result = MatrizRepository.Create(request, uuid);
                
                if (result == null)
                {
                    return ResponseHelper.error(MessageHelper.ERROR_CREATE_RESOURCE, null, HttpStatusCode.NotFound);
                }

                return result;
            }
            catch (Exception e)
            {
                // Matching uses the exact message text from the procedure. If that text changes,
                // the error falls through to the generic branch below.
                if (e.Message == "unable to find \"planta\" relation")
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", request.IDPlanta), param, HttpStatusCode.BadRequest);
                }
                
                if(e.Message == "\"TipoMatriz\" already exists in \"planta\"")
                {
                    return ResponseHelper.error(MessageHelper.ERROR_MATRIZ_ALREADY_EXISTS, param, HttpStatusCode.BadRequest);
                }

                // Any other failure returns its raw message with BadRequest. The param dictionary
                // is empty at this point, because validation passed.
                return ResponseHelper.error(e.Message, param, HttpStatusCode.BadRequest);
            }
        }

        /**
         * <summary>Buscar una matriz según su ID.</summary>
         * 
         * <param name="idMatriz">string: ID de la matriz que se desea buscar.</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>MatrizEntity</returns>
         */
        public static MatrizEntity FindOne(string idMatriz, string uuid)
        {
            return MatrizRepository.FindOne(idMatriz, uuid);
        }

        /**
         * <summary>Modificar una matriz.</summary>
         * 
         * <param name="matriz">MatrizEntity</param>
         * <param name="request">MatrizPatchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object Update(MatrizEntity matriz, MatrizPatchRequest request, string uuid)
        {
            var param = new Dictionary<string, string>();

            try
            {
                // Exceptions from the repository and from the null check below both end up in the
                // catch.
                var result = MatrizRepository.Update(matriz, request, uuid);

                if (result == null)
                {
                    // The id goes into the message in encrypted form through EncryptText. The
                    // catch below receives this exception, and since it matches neither known
                    // message, it is rethrown with the same text.
                    throw new Exception(string.Format(MessageHelper.ERROR_UPDATE_RESOURCE, "Matriz", matriz.IDMatriz.EncryptText()));
                }

                return result;
            }
            catch (Exception e)
            {
                // These are the same exact-text matches as in Create, but here they throw a new
                // exception instead of returning an error object.
                if (e.Message == "unable to find \"planta\" relation")
                {
                    throw new Exception(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", request.IDPlanta));
                }

                if (e.Message == "\"TipoMatriz\" already exists in \"planta\"")
                {
                    throw new Exception(MessageHelper.ERROR_MATRIZ_ALREADY_EXISTS);
                }

                // Unknown errors are written to the debug output and rethrown as a plain Exception
                // carrying only the message. The original type and stack trace do not reach the
                // caller.
                Debug.WriteLine(e.ToString());
                throw new Exception(e.Message);
            }
        }

        /**
         * <summary>Elimina una matriz según su ID.</summary>
         * 
         * <param name="idMatriz">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>bool</returns>
         */
        public static bool Delete(string idMatriz, string uuid)
        {
            // The repository's bool is returned directly, with no existence check beforehand.
            return MatrizRepository.Delete(idMatriz, uuid);
        }
    }
}
