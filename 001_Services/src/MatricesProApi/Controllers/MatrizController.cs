/*
 * Handles matrix records and matrix types for the authenticated caller. Every action first calls
 * auth() and answers Unauthorized when no token comes back. The matrix and plant service calls
 * then receive token.Subject along with their other arguments. Listing actions substitute a
 * default search request when none is bound. Creation runs a chain of checks before
 * MatrizService.Create is called: the plant, the country, the caller's plan for that country and
 * its remaining matrix allowance. Get, Patch and Delete each load the record with
 * MatrizService.FindOne first, and turn any exception in that block into an InternalServerError
 * whose text is the exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Diagnostics;
using PelsaNex.Reposotories;
using PelsaNex.Services;
using PelsaNex.Helpers;
using System.IdentityModel.Tokens.Jwt;
using System.Web.Http.Cors;
using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Models.Matriz;
using PelsaNex.Models.TipoMatriz;
using PelsaNex.Entities.Matriz;

namespace PelsaNex.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class MatrizController : ApiControllerBase
    {
        #region Controller Constants
        public static readonly string CONTROLLER_NAME = "matriz";
        #endregion

        [HttpGet]
        [Route("api/tipo-matrices")]
        public object SearchTipoMatrices([FromUri]TipoMatrizSearchRequest request)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // A missing request is replaced by a default one, so TipoMatrizService never receives
            // null.
            if (request == null)
            {
                request = new TipoMatrizSearchRequest();
            }

            return TipoMatrizService.GetTipoMatrices(request);
        }


        [HttpGet]
        [Route("api/matrices")]
        public object  Search([FromUri]MatrizSearchRequest request)
        {
            JwtSecurityToken token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            if (request == null)
            {
                request = new MatrizSearchRequest();  
            }else
            {
                try
                {

                        
                }
                catch (System.Exception exp)
                {
                    Debug.WriteLine(exp.ToString());
                    return ResponseHelper.error(MessageHelper.ERROR_INVALID_ID, null, HttpStatusCode.BadRequest);
                }
            }
            // The token was checked above, so reading Subject here cannot hit a null token.
            return MatrizService.GetMatrices(request, token.Subject);
        }

        [HttpPost]
        [Route("api/matrices")]
        public object Post([FromBody]MatrizPostRequest request)
        {

            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // Without a body there is nothing to create from, so the request is refused with
            // ERROR_NO_BODY before any lookup.
            if (request == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_NO_BODY, null, HttpStatusCode.BadRequest);
            }

            try
            {

            }
            catch (System.Exception exp)
            {
                Debug.WriteLine(exp.ToString());
                return ResponseHelper.error(MessageHelper.ERROR_INVALID_ID, null, HttpStatusCode.BadRequest);
            }

            // The plant must be found for this subject. In the error, its id is passed through
            // EncryptService.EncryptText, so the client sees the encrypted form.
            var plantaEntity = PlantaService.FindOne(request.IDPlanta, token.Subject);
            if (plantaEntity == null)
            {
                return BadRequest(
                    string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", Services.EncryptService.EncryptText( request.IDPlanta)));
            }

            // The country is resolved from the full country list by Id, and its Nombre is what
            // links it to the plan checked below.
            var CountriesList = PaisService.GetCountries();
            var activeCountry = CountriesList.Find(x => x.Id == request.IDPais);
            if (activeCountry == null)
            {
                return ResponseHelper.error(
                    string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", request.IDPais),
                    null,
                    HttpStatusCode.NotFound);
            }

            // The plan lookup uses the request's token and the subject email, then picks the
            // service whose Pais equals the country's Nombre. A plan held only for another country
            // therefore ends in ERROR_LOADING_PLAN_STATUS.
            var whmcsUserServices = WHMCSService.GetUserPlan(GetToken(), GetSubEmail());
            UserPlan activeService = whmcsUserServices.Services.Find(x => x.Pais == activeCountry.Nombre);
            if (activeService == null)
            {
                return ResponseHelper.error(
                    MessageHelper.ERROR_LOADING_PLAN_STATUS,
                    null,
                    HttpStatusCode.Unauthorized);
            }

            // MatricesDisponibles is the remaining allowance. A value of 0 or below stops creation
            // with ERROR_PLAN_LIMIT_REACHED, while 1 lets this request through to Create. Both
            // plan failures are reported with the Unauthorized status.
            if (activeService.MatricesDisponibles <= 0)
            {
                return ResponseHelper.error(
                    MessageHelper.ERROR_PLAN_LIMIT_REACHED,
                    null,
                    HttpStatusCode.Unauthorized);
            }



            // The matrix is created only after every check passes, and the service result is
            // returned directly.
            return MatrizService.Create(request, token.Subject);
        }

        [HttpGet]
        [Route("api/matrices/{idMatriz}")]
        public object Get(string idMatriz)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            try
            {

            }
            catch (Exception exp)
            {
                Debug.WriteLine(exp.ToString());
                return ResponseHelper.error(MessageHelper.ERROR_INVALID_ID, null, HttpStatusCode.BadRequest);
            }

            try
            {
                // FindOne takes the raw idMatriz together with the subject. A null result becomes
                // NotFound, with the id shown encrypted in the message.
                MatrizEntity matrizesEntity = MatrizService.FindOne(idMatriz, token.Subject);
                if (matrizesEntity == null)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Matriz", EncryptService.EncryptText( idMatriz)), null, HttpStatusCode.NotFound);
                }

                return matrizesEntity;
            }
            catch (Exception exc)
            {
                // Any exception thrown in the lookup block, including from FindOne itself, is
                // returned as InternalServerError carrying exc.Message.
                return ResponseHelper.error(exc.Message, null, HttpStatusCode.InternalServerError);
            }

        }

        [HttpPatch]
        [Route("api/matrices/{idMatriz}")]
        public object Patch(string idMatriz, [FromBody] MatrizPatchRequest request)
        {

            JwtSecurityToken token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            if (request == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_NO_BODY, null, HttpStatusCode.BadRequest);
            }

            try
            {

            }
            catch (Exception exp)
            {
                Debug.WriteLine(exp.ToString());
                return ResponseHelper.error(MessageHelper.ERROR_INVALID_ID, null, HttpStatusCode.BadRequest);
            }

            try
            {
                // The record is loaded first, so a Patch for an id this subject cannot find is
                // answered NotFound and Update is never called.
                var matrizEntity = MatrizService.FindOne(idMatriz, token.Subject);
                if (matrizEntity == null)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Matriz", EncryptService.EncryptText( idMatriz)), null, HttpStatusCode.NotFound);
                }

                // Update's result is cast to MatrizEntity. If Update returns any other type, the
                // cast throws InvalidCastException, which the catch below turns into an
                // InternalServerError.
                matrizEntity = (MatrizEntity)MatrizService.Update(matrizEntity, request, token.Subject);

                return matrizEntity;
            }
            catch (Exception exc)
            {
                return ResponseHelper.error(exc.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        [HttpDelete]
        [Route("api/matrices/{idMatriz}")]
        public object Delete(string idMatriz)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            try
            {

            }
            catch (Exception exp)
            {
                Debug.WriteLine(exp.ToString());
                return ResponseHelper.error(MessageHelper.ERROR_INVALID_ID, null, HttpStatusCode.BadRequest);
            }

            try
            {
                var matrizEntity = MatrizService.FindOne(idMatriz, token.Subject);

                if (matrizEntity == null)
                {
                    // Unlike Get and Patch, this message echoes idMatriz as received rather than
                    // encrypted.
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Matriz", idMatriz), null, HttpStatusCode.NotFound);
                }

                // Delete is called with the loaded entity's own IDMatriz and signals failure by
                // returning false, which is answered as NotFound using ERROR_DELETE_RESOURCE.
                if (!MatrizService.Delete(matrizEntity.IDMatriz, token.Subject))
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_DELETE_RESOURCE, "Matriz", idMatriz), null, HttpStatusCode.NotFound);
                }

                // A successful delete is answered with NoContent through ResponseHelper.success.
                return ResponseHelper.success("OK", HttpStatusCode.NoContent);
            }
            catch (Exception exc)
            {
                return ResponseHelper.error(exc.Message, null, HttpStatusCode.InternalServerError);
            }
        }

    }
}
