/*
 * Exposes country listing, single-country lookup and a country's second-level divisions, each
 * behind the same auth() check that answers Unauthorized when no token is returned. Search fills
 * in a default request when none is bound and passes token.Subject to PaisService.GetPaises. The
 * two id-based actions resolve the country with PaisService.FindOne and report an unknown id as a
 * BadRequest.
 */
using PelsaNex.Models.Pais;
using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Helpers;
using PelsaNex.Services;
using System;
using System.Net;
using System.Web.Http;
using System.Web.Http.Cors;
using System.IdentityModel.Tokens.Jwt;

namespace PelsaNex.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PaisController : ApiControllerBase
    {
        #region Controller Constants
        public static readonly string CONTROLLER_NAME = "pais";
        #endregion

        [HttpGet]
        [Route("api/pais")]
        public object Search([FromUri]PaisSearchRequest request)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            if (request == null)
            {
                request = new PaisSearchRequest();
            }

            return PaisService.GetPaises(request, token.Subject);
        }

        [HttpGet]
        [Route("api/pais/{idPais}")]
        public object Get(string idPais)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var paisEntity = PaisService.FindOne(idPais);
            if (paisEntity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", idPais));
            }

            // The entity is wrapped in PaisGetResponse under Data rather than returned bare.
            return new PaisGetResponse
            {
                Data = paisEntity
            };
        }

        [HttpGet]
        [Route("api/pais/{idPais}/niveles2")]
        public object GetLevel2(string idPais)
        {
            var token = auth();

            if (token == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var paisEntity = PaisService.FindOne(idPais);
            if (paisEntity == null)
            {
                return BadRequest(
                    String.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", idPais));
            }

            // This behaves like LevelController.GetLevel2, but here idPais comes from the route
            // path instead of the query string.
            return LevelService.GetLevel2(idPais);
        }
    }
}
