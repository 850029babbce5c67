/*
 * Exposes endpoints for user status, products, activation and plan, each delegating to
 * WHMCSService. Only GetProducts and GetUserPlan call auth(). GetUserStatus passes the raw
 * Authorization token on without checking it. ActivateUser only requires that some token value is
 * present.
 */
using PelsaNex.ConnectionDB;
using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Entities.User;
using PelsaNex.Helpers;
using PelsaNex.Models;
using PelsaNex.Reposotories;
using PelsaNex.Services;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace PelsaNex.Controllers
{
    /// <summary>
    /// Allows any origin, header and method.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class WHMCSController : ApiControllerBase
    {
        
        [HttpPost]
        [Route("api/user-status")]
        public UserStatus GetUserStatus([FromBody] RequestModel request)
        {
            // request.Email is read without a null check or try, so an empty body throws before
            // the service is reached.
            return WHMCSService.SyncUserStatus(GetToken(), request.Email);
        }


        [HttpGet]
        [Route("api/user-products")]
        public object GetProducts([FromBody] RequestModel request)
        {
            var jwt = this.auth();
            if (jwt == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // Uses the token's Id (its jti claim), not the subject used elsewhere.
            return WHMCSService.GetUserProducts(jwt.Id);
        }

        [HttpPost]
        [Route("api/user-activation")]
        public object ActivateUser([FromBody] RegisterUserModel request)
        {
            var authToken = GetToken();

            // A missing header gives an empty token and so 401; the token is not decoded or
            // checked against a user here.
            if (!(authToken.Length > 0))
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // first_name, last_name, email and uuid must all be non-empty; these reads sit outside
            // the try, so a null field throws instead of producing this 404.
            if (request == null || !(request.first_name.Length > 0 && request.last_name.Length > 0 && request.email.Length > 0) ||
            !(request.uuid.Length > 0))
            {
                return ResponseHelper.error(MessageHelper.ERROR_EMPTY_FIELD, null, HttpStatusCode.NotFound);
            }

            try
            {
                // A false result from RegisterUser is answered with 404, and so is any exception
                // below.
                if (!WHMCSService.RegisterUser(request))
                {
                    return ResponseHelper.error(MessageHelper.ERROR_CREATE_RESOURCE, null, HttpStatusCode.NotFound);
                }

                return ResponseHelper.success("OK", HttpStatusCode.OK, "text/plain");
            }
            catch (Exception ex)
            {
                return ResponseHelper.error(ex.Message, null, HttpStatusCode.NotFound);
            }
        }

        [HttpPost]
        [Route("api/user-plan")]
        public object GetUserPlan([FromBody] RequestModel request)
        {
            var jwt = this.auth();
            if (jwt == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // The plan is looked up with the raw token and the Sub-Email header, not the decoded
            // subject; without that header the email passed is an empty string.
            return WHMCSService.GetUserPlan(GetToken(), GetSubEmail());
        }
    }
}
