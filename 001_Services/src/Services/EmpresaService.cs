/*
 * Business layer for empresas, sitting between the HTTP layer and EmpresaRepository. Searches pair
 * the page query with a separate count query and shape both through GenericSearchService.
 * Single-item operations return either the entity or a ResponseHelper error object, which is why
 * most of them return object. Update and Delete first confirm that the company exists with
 * FindOne, then check the input, and only then call the repository. The uuid is passed through
 * unchanged.
 */
using PelsaNex.Entities;
using PelsaNex.Entities.Empresa;
using PelsaNex.Helpers;
using PelsaNex.Models;
using PelsaNex.Models.Empresa;
using PelsaNex.Repositories;
using PelsaNex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace PelsaNex.Services
{
    public class EmpresaService
    {
        /**
         * <summary>Busca todas las empresas y la convierte en objeto a mandar al front.</summary>
         * 
         * <param name="request">EmpresaSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>GenericSearchResponse</returns>
         */
        public static GenericSearchResponse GetEmpresas(EmpresaSearchRequest request, string uuid)
        {
            // This takes two round trips: one for the rows of the requested page and one for the
            // total used to work out the page count.
            List<EmpresaEntity> result = EmpresaRepository.Search(request, uuid);
            int count = EmpresaRepository.SearchCount(request, uuid);

            // ToList<object> upcasts the entities so that MakeResponse can serve every entity type
            // with one signature.
            return GenericSearchService.MakeResponse(request, result.ToList<object>(), count);
        }

        /**
         * <summary>Busca y ademas verifica si la empresa existe. Lo utiliza el front.</summary>
         * 
         * <param name="idEmpresa">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>EmpresaGetResponse</returns>
         */
        public static EmpresaGetResponse GetEmpresa(string idEmpresa, string uuid)
        {
            var empresa = EmpresaRepository.FindOne(idEmpresa, uuid);

            // A missing company is replaced by an empty EmpresaEntity, so this method never
            // returns a null Data or an error response.
            if (empresa == null) {
                empresa = new EmpresaEntity();
            }

            // The echoed request carries the id exactly as it was received.
            return new EmpresaGetResponse
            {
                Data = empresa,
                Request = new EmpresaGetRequest
                {
                    IDEmpresa = idEmpresa
                }
            };
        }

        /**
         * <summary>Crear una empresa.</summary>
         * 
         * <param name="request">EmpresaPostRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object CreateEmpresa(EmpresaPostRequest request, string uuid)
        {
            var empresa = EmpresaRepository.Create(request, uuid);

            if (empresa == null)
            {
                // A null from Create is reported with status NotFound and the generic
                // create-failure message.
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_CREATE_RESOURCE), null, HttpStatusCode.NotFound);
            }

            return empresa;
        }

        /**
         * <summary>Modificar una empresa según su ID.</summary>
         * 
         * <param name="idEmpresa">string</param>
         * <param name="request">EmpresaPatchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object UpdateEmpresa(string idEmpresa, EmpresaPatchRequest request, string uuid)
        {
            // Control de la existencia de la empresa.
            var empresa = EmpresaRepository.FindOne(idEmpresa, uuid);
            // Existence is checked before the body, so an unknown id gives NotFound even when the
            // body is also missing.
            if (empresa == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "empresa", idEmpresa), null, HttpStatusCode.NotFound);
            }

            // Control del body.
            if (request == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_NO_BODY, null, HttpStatusCode.BadRequest);
            }

            var empresaName = request.Empresa;
            var logo = request.Logo;

            // A fresh request is built so that only cleaned or stored values reach the repository,
            // never the raw client input.
            var newRequest = new EmpresaPatchRequest();
            var bodyParams = new Dictionary<string, string>();

            // Control de los campos vacíos.
            if (empresaName != null && empresaName.Length > 0)
            {
                // Only space characters are trimmed, not tabs or line breaks. For example, "
                // Norte " becomes "Norte", while "   " trims to empty and is flagged below.
                empresaName = empresaName.TrimEnd(' ').TrimStart(' ');
                if (empresaName.Length == 0)
                {
                    bodyParams.Add("Empresa", MessageHelper.ERROR_EMPTY_FIELD);
                }
                // The trimmed value is stored even when it is empty. The field error recorded
                // above then stops the update before it is sent.
                newRequest.Empresa = empresaName;
            } else
            {
                // Null or zero-length input means the field was not sent, so the stored value is
                // reused and the procedure receives a full record.
                newRequest.Empresa = empresa.Empresa;
            }

            if (logo != null && logo.Length > 0)
            {
                // Logo follows the same rules as the name: spaces are trimmed, a value of only
                // spaces is an error, and null or "" keeps the stored logo.
                logo = logo.TrimEnd(' ').TrimStart(' ');
                if (logo.Length == 0)
                {
                    bodyParams.Add("Logo", MessageHelper.ERROR_EMPTY_FIELD);
                }
                newRequest.Logo = logo;
            } else
            {
                newRequest.Logo = empresa.Logo;
            }

            // Field errors are collected first, so a single response lists both Empresa and Logo
            // problems.
            if (bodyParams.Count > 0)
            {
                return ResponseHelper.error(MessageHelper.ERROR_FOUND_IN_FIELDS, bodyParams, HttpStatusCode.BadRequest);
            }

            // The id string goes to Update, which parses it again with int.Parse.
            empresa = EmpresaRepository.Update(idEmpresa, newRequest, uuid);

            if (empresa == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_UPDATE_RESOURCE, "empresa", idEmpresa), null, HttpStatusCode.NotFound);
            }

            return empresa;
        }

        /**
         * <summary>Elimina una empresa según su ID.</summary>
         * 
         * <param name="idEmpresa">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object DeleteEmpresa(string idEmpresa, string uuid)
        {
            var empresa = EmpresaRepository.FindOne(idEmpresa, uuid);

            if (empresa == null)
            {
                return ResponseHelper.error(
                    string.Format(MessageHelper.ERROR_FIND_RESOURCE, "empresa", idEmpresa),
                    null,
                    HttpStatusCode.NotFound
                );
            }
            
            // Only the Result code of the delete decides the outcome, and a failure here answers
            // BadRequest rather than NotFound.
            if( ! EmpresaRepository.Delete(idEmpresa, uuid) )
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_DELETE_RESOURCE, "empresa", idEmpresa), null, HttpStatusCode.BadRequest);
            }

            // A successful delete answers NoContent with a JSON content type.
            return ResponseHelper.success("OK.", HttpStatusCode.NoContent, "application/json");
        }
    }
}
