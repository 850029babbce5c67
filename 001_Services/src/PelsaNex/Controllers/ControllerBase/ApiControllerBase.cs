/*
 * Shared base for the API controllers, adding logging and caller identification from request
 * headers. auth decodes the bearer token and returns it only when the user named by its subject is
 * active. In every other case, including any exception, it returns null, which the derived
 * controllers answer with 401.
 */
using Serilog;
using System;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http.Headers;
using System.Web.Http;

namespace PelsaNex.Controllers.ControllerBase
{
    public class ApiControllerBase : ApiController
    {
        protected void LogInformation(string message)
        {
            Log.Information(message);
        }

        /// <summary>
        /// With no argument the token comes from the Authorization header; an empty or malformed
        /// value throws inside the try and yields null.
        /// </summary>
        protected JwtSecurityToken auth(string token = null)
        {
            try
            {
                if (token == null)
                {
                    token = this.GetToken();
                }

                var jwt = new JwtSecurityToken(token);
                

                // The token's subject claim is the user key checked for active status.
                var isUserActive = Services.UserService.IsUserActive(jwt.Subject);

                //if user is inactive, return null
                if (!isUserActive)
                {
                    return null;
                }


                return jwt;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
                return null;
            }
        }

        protected string GetToken()
        {
            var headers = this.Request.Headers;
            string token = string.Empty;

            if (headers.Contains("Authorization"))
            {
                token = headers.GetValues("Authorization").First();
                if (token.StartsWith("Bearer "))
                {
                    // Strips the 7-character "Bearer " prefix, so "Bearer abc" becomes "abc"; a
                    // value without the prefix is returned unchanged and a missing header gives an
                    // empty string.
                    token = token.Substring(7);
                }
            }
            return token;
        }

        protected string GetSubEmail()
        {
            var headers = this.Request.Headers;
            string email = string.Empty;

            if (headers.Contains("Sub-Email"))
            {
                // Only the first value of the header is used; without the header the result is an
                // empty string.
                email = headers.GetValues("Sub-Email").First();
            }
            return email;
        }

    }
}
