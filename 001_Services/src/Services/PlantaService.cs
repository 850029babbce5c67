/*
 * Business layer for plantas. Create checks that the name and address are present and that the
 * owning company exists, through EmpresaRepository, before inserting. Update and Delete confirm
 * that the planta exists first. Validation failures and missing rows come back as ResponseHelper
 * error objects, while successes return the entity, which is why most methods return object.
 * SetAlcance assigns an alcance through the repository, reads it back through UserService, and
 * maps known procedure messages to specific errors.
 */
using PelsaNex.Entities;
using PelsaNex.Entities.Planta;
using PelsaNex.Entities.User;
using PelsaNex.Helpers;
using PelsaNex.Models;
using PelsaNex.Models.Planta;
using PelsaNex.Repositories;
using PelsaNex.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace PelsaNex.Services
{
    public class PlantaService
    {
        /**
         * <summary>Busca todas las plantas y la convierte en objeto a mandar al front.</summary>
         * 
         * <param name="request">PlantaSearchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>GenericSearchResponse</returns>
         */
        public static GenericSearchResponse GetPlantas(PlantaSearchRequest request, string uuid)
        {
            // This takes two round trips with the same request: one for the page rows and one for
            // the total used to count pages.
            List<PlantaEntity> result = PlantaRepository.Search(request, uuid);
            int count = PlantaRepository.SearchCount(request, uuid);

            return GenericSearchService.MakeResponse(request, result.ToList<object>(), count);
        }

        /**
         * <summary>Crear una planta.</summary>
         * 
         * <param name="request">PlantaPostRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object Create(PlantaPostRequest request, string uuid)
        {
            // Field errors are collected here, keyed by field name, so a single BadRequest can
            // report all of them.
            var param = new Dictionary<string, string>();

            // Control de los campos vacíos.
            if (request.Planta == null || request.Planta.Length == 0)
            {
                param.Add("Planta", MessageHelper.ERROR_EMPTY_FIELD);
            }

            // Only null and zero length are rejected, so a value made only of whitespace passes
            // this check.
            if (request.Direccion == null || request.Direccion.Length == 0)
            {
                param.Add("Direccion", MessageHelper.ERROR_EMPTY_FIELD);
            }

            // The company lookup runs even when the fields above have already failed, so all
            // problems are reported together. A non-numeric IDEmpresa makes FindOne's int.Parse
            // throw instead.
            var empresa = EmpresaRepository.FindOne(request.IDEmpresa, uuid);
            if (empresa == null)
            {
                // A missing company is reported as a field error under IDEmpresa, not as NotFound.
                param.Add("IDEmpresa", string.Format(MessageHelper.ERROR_FIND_RESOURCE, "empresa", request.IDEmpresa));
            }

            if (param.Count > 0)
            {
                return ResponseHelper.error(MessageHelper.ERROR_FOUND_IN_FIELDS, param, HttpStatusCode.BadRequest);
            }

            var result = PlantaRepository.Create(request, uuid);

            if (result == null)
            {
                // A null insert result is reported as NotFound with the generic create-failure
                // message.
                return ResponseHelper.error(MessageHelper.ERROR_CREATE_RESOURCE, null, HttpStatusCode.NotFound);
            }

            return result;
        }

        /**
         * <summary>Buscar una planta según su ID.</summary>
         * 
         * <param name="idPlanta">string: ID de la planta que se desea buscar.</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>PlantaEntity</returns>
         */
        public static PlantaEntity FindOne(string idPlanta, string uuid)
        {
            // Returns null for an unknown id. A non-numeric id throws from the repository's
            // int.Parse.
            var planta = PlantaRepository.FindOne(idPlanta, uuid);

            return planta;
        }

        /**
         * <summary>Modificar una planta según su ID.</summary>
         * 
         * <param name="idPlanta">string</param>
         * <param name="request">PlantaPatchRequest</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object Update(string idPlanta, PlantaPatchRequest request, string uuid)
        {
            // Control de la existencia de la planta.
            var planta = PlantaRepository.FindOne(idPlanta, uuid);
            // An unknown id stops here with NotFound, before the body is looked at.
            if (planta == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "planta", idPlanta), null, HttpStatusCode.NotFound);
            }

            // Control del body.
            if (request == null || (request.Planta == null && request.Direccion == null))
            {
                // A body with neither Planta nor Direccion is treated the same as a missing body.
                return ResponseHelper.error(MessageHelper.ERROR_NO_BODY, null, HttpStatusCode.BadRequest);
            }

            var param = new Dictionary<string, string>();
            var newRequest = new PlantaPatchRequest();

            // Control de los campos vacíos.
            newRequest.Planta = ValidateHelper.SanatizeInputString(request.Planta, planta.Planta);
            // Each field goes through SanatizeInputString with the stored value as its second
            // argument. A result equal to string.Empty is then reported as an empty field.
            newRequest.Direccion = ValidateHelper.SanatizeInputString(request.Direccion, planta.Direccion);

            if (newRequest.Planta == string.Empty)
            {
                param.Add("Planta", MessageHelper.ERROR_EMPTY_FIELD);
            }

            if (newRequest.Direccion == string.Empty)
            {
                param.Add("Direccion", MessageHelper.ERROR_EMPTY_FIELD);
            }

            // Both field errors are reported together in one BadRequest.
            if (param.Count > 0)
            {
                return ResponseHelper.error(MessageHelper.ERROR_FOUND_IN_FIELDS, param, HttpStatusCode.BadRequest);
            }

            // The id string is parsed again in the repository, and the request now holds both
            // cleaned fields.
            planta = PlantaRepository.Update(idPlanta, newRequest, uuid);

            if (planta == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_UPDATE_RESOURCE, "planta", idPlanta), null, HttpStatusCode.NotFound);
            }

            return planta;
        }

        /**
         * <summary>Elimina una planta según su ID.</summary>
         * 
         * <param name="idPlanta">string</param>
         * <param name="uuid">string: GUID</param>
         * 
         * <returns>object</returns>
         */
        public static object Delete(string idPlanta, string uuid)
        {
            var planta = PlantaRepository.FindOne(idPlanta, uuid);

            if (planta == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "planta", idPlanta), null, HttpStatusCode.NotFound);
            }
            
            // A -3 Result from the procedure throws out of this call instead of returning false.
            // Other failures give NotFound here, whereas EmpresaService uses BadRequest in the
            // same situation.
            if( ! PlantaRepository.Delete(idPlanta, uuid) )
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_DELETE_RESOURCE, "planta", idPlanta), null, HttpStatusCode.NotFound);
            }

            // A successful delete answers NoContent with a JSON content type.
            return ResponseHelper.success("OK.", HttpStatusCode.NoContent, "application/json");
        }

        /**
         * <param name="planta">PlantaEntity</param>
         * <param name="request">PlantaMunicipioPostRequest</param>
         * 
         * <returns>object</returns>
         */
        public static object SetAlcance(PlantaEntity planta, PlantaMunicipioPostRequest request)
        {
            try
            {
                // Any exception from the procedure, including a rejected municipio, is handled by
                // the catch below.
                var result = PlantaRepository.SetAlcance(planta, request);

                // The IDPlantaMunicipio returned by the procedure is parsed to int and used to
                // load the full alcance through UserService. That loaded alcance, not the
                // repository row, is what gets returned.
                var alcance = UserService.FindOneAlcance(int.Parse(result.IDPlantaMunicipio));

                return alcance;
            }
            catch (Exception e)
            {
                // Messages are matched exactly: "invalid municipio" maps to the country mismatch
                // error and "already exists" to the duplicate error. Any other failure returns its
                // raw message with BadRequest.
                if (e.Message == "invalid municipio")
                {
                    return ResponseHelper.error(MessageHelper.ERROR_SET_ALCANCE_MUNICIPIO_COUNTRY, null, HttpStatusCode.BadRequest);
                }

                if (e.Message == "already exists")
                {
                    return ResponseHelper.error(MessageHelper.ERROR_SET_ALCANCE_MUNICIPIO_ALREADY_SET, null, HttpStatusCode.BadRequest);
                }

                return ResponseHelper.error(e.Message, null, HttpStatusCode.BadRequest);
            }
        }
    }
}
