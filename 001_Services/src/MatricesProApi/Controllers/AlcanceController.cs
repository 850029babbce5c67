/*
 * Serves an authenticated GET endpoint that returns Alcance entries filtered by country-user and
 * plant. The caller is checked through the inherited auth(), then UserService supplies the list.
 * Each entry's Error is cleared, and the list is returned together with the original request.
 */
using PelsaNex.Entities.User;
using PelsaNex.Services;
using System.Net;
using PelsaNex.Models.User;
using System.Web.Http;
using System.Web.Http.Cors;
using PelsaNex.Extensiones;
using PelsaNex.Helpers;

namespace PelsaNex.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AlcanceController : ControllerBase.ApiControllerBase
    {
        /// <summary>
        /// Controller name to mapping
        /// </summary>
        public static readonly string CONTROLLER_NAME = "alcance"; 

        [HttpGet]
        [Route("api/user/alcances")]        
        /// <summary>
        /// Function for list Alcances
        /// </summary>    
        /// <returns>Alcance list</returns>
        /// <response code="200">Successfully response</response>
        /// <response code="401">Not authorized operation</response>
        public object GetAlcance([FromUri]AlcanceGetRequest request)
        {
            var claimUser = auth();
            // A null claim from auth() stops the call here with 401, before any data is read.
            if (claimUser == null)
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);

            // A missing request or missing ids fall back to 0 for both filters; what 0 selects is
            // decided inside UserService.GetAlcance.
            var alcances = UserService.GetAlcance(request?.IDUsuarioPais ?? 0, request?.IDPlanta ?? 0);

            // Error is blanked on every entry so it is not serialized to the client.
            alcances.ForEach(alc => alc.Error = null);
            return new UserAlcanceResponse { Alcances = alcances, Request = request };            
        }
    }
}
