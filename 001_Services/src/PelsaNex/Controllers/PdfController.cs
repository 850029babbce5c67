/*
 * Sends the file that PdfService.getPdf produces for an id as an HTTP download. The service
 * returns a pair: a stream for the body and the file name for the Content-Disposition header. The
 * action does not call auth().
 */
using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Helpers;
using PelsaNex.Models.Matriz;
using PelsaNex.Services;
using PelsaNex.ConnectionDB;
using PelsaNex.Entities.Matriz;
using PelsaNex.Models.PlantaTemas;
using Serilog;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using PelsaNex.Entities.Planta;
using Newtonsoft.Json;
using PelsaNex.Models;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using System.Net.Http.Headers;

namespace PelsaNex.Controllers
{
    /// <summary>
    /// Allows any origin, header and method.
    /// </summary>
    [EnableCorsAttribute("*", "*", "*")]
    public class PdfController : ApiControllerBase
    {
        public static readonly string CONTROLLER_NAME = "pdf";

        [HttpGet]
        [Route("api/pdf")]
        public HttpResponseMessage Get(string id)
        {
            LogInformation("GetPDF");
            
            var result = PdfService.getPdf(id);
            var response = Request.CreateResponse(HttpStatusCode.OK);
            // Item1 is the content stream that becomes the response body.
            response.Content = new StreamContent(result.Item1);
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
            response.Content.Headers.ContentDisposition.FileName = result.Item2;
            // The generic binary type, paired with the attachment disposition, asks the client to
            // save the file under the name from Item2.
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return response;

        }

    }
}
