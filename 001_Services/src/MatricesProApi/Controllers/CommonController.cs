/*
 * Provides two diagnostic GET endpoints: one returns the running service's assembly version, the
 * other a pong with the server's local time.
 */
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Cors;

namespace PelsaNex.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CommonController : ControllerBase.ApiControllerBase
    {
        [HttpGet]
        [Route("api/version")]
        public IHttpActionResult GetVersion()
        {
            // The executing assembly is the one holding this controller, so this is the deployed
            // API's version.
            var assembly = Assembly.GetExecutingAssembly().GetName();
            var version = assembly.Version;
            return Ok(version.ToString());
        }

        [HttpGet]
        [Route("api/ping")]        
        public IHttpActionResult GetPing()
        {
            // DateTime.Now is server local time, formatted with the current culture.
            return Ok(string.Format("Pong: {0}", System.DateTime.Now));
        }
    }
}
