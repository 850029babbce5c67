/*
 * Exposes a single search over temas. It authenticates the caller, requires a country and a
 * matrix-type filter, and passes the request with the token subject to TemasService.
 */
using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Helpers;
using PelsaNex.Models.Matriz;
using PelsaNex.Services;
using PelsaNex.ConnectionDB;
using PelsaNex.Entities.Matriz;
using PelsaNex.Models.PlantaTemas;
using Serilog;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using System.Web.WebPages;
using PelsaNex.Entities.Planta;
using Newtonsoft.Json;
using PelsaNex.Models;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;

namespace PelsaNex.Controllers
{
    /// <summary>
    /// Allows any origin, header and method.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class TemasController : ApiControllerBase
    {
        [HttpGet]
        [Route("api/temas")]
        public object Search([FromUri] TemasSearchRequest request)
        {
            try
            {
                var jwt = this.auth();
                if (jwt == null)
                {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }

                // Both IDTipoMatriz and IDPais are required; if either is null or empty, or the
                // request itself is null, the answer is 400.
                if (request == null || request.IDTipoMatriz.IsEmpty() || request.IDPais.IsEmpty())
                {
                    return ResponseHelper.error("Missing parameters 'IDPais' and 'IDTipoMatriz'", null, HttpStatusCode.BadRequest);
                }

                // The service result is returned unchanged; any exception from it becomes a 500
                // with its message.
                return TemasService.Search(request, jwt.Subject);
            }
            catch (Exception ex)
            {
                return ResponseHelper.error(ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }
    }
    
}
