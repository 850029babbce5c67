/*
 * Exposes search, create, read and delete for PlantaTema records. Each action first resolves the
 * caller with auth() and answers 401 when it returns null. It then passes the token subject to the
 * service layer so lookups run on behalf of that user. Exceptions inside the try blocks become 500
 * responses carrying the exception message. SearchByPlanta reuses Search by taking IDPlanta from
 * the route.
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
    public class PlantaTemasController : ApiControllerBase
    {

        [HttpGet]
        [Route("api/planta-temas")]
        public object Search([FromUri] PlantaTemasSearchRequest request)
        {
            try
            {
                var jwt = this.auth();
                if (jwt == null)
                {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }

                // IsEmpty treats both null and "" as missing, so either case gives 400 before the
                // service is called.
                if (request == null || request.IDPlanta.IsEmpty())
                {
                    return ResponseHelper.error("Missing parameters 'IDPlanta'", null, HttpStatusCode.BadRequest);
                }

                // The result is returned as produced by the service, with no wrapping.
                return PlantaTemasService.Search(request, jwt.Subject);
            }
            catch (Exception ex)
            {
                return ResponseHelper.error(ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        [HttpGet]
        [Route("api/plantas/{idPlanta}/temas")]
        public object SearchByPlanta([FromUri] PlantaTemasSearchRequest request, string idPlanta)
        {
            // Model binding can leave request null when the query string has no fields.
            if (request == null)
            {
                request = new PlantaTemasSearchRequest();
            }
            // The route value overrides any IDPlanta in the query string, for example GET
            // api/plantas/7/temas?IDPlanta=3 searches planta 7.
            request.IDPlanta = idPlanta;
            // Authentication and the IDPlanta check happen inside Search, so this action needs no
            // try or auth of its own.
            return this.Search(request);
            
        }

        [HttpPost]
        [Route("api/planta-temas")]
        public object Post([FromBody] PlantaTemasPostRequest request)
        {
            try
            {
                var jwt = this.auth();
                if (jwt == null)
                {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
                if (request == null)
                {
                    // An empty body is replaced by a default request, so the service decides
                    // whether the fields are acceptable.
                    request = new PlantaTemasPostRequest();
                }
                var create = PlantaTemasService.Create(request, jwt.Subject);

                // A false result from Create is answered with a 404 built from the
                // ERROR_DELETE_RESOURCE template.
                if (!create)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_DELETE_RESOURCE, "PlantaTema", ""), null, HttpStatusCode.NotFound);
                }
                return ResponseHelper.success("OK", HttpStatusCode.OK, "application/json");
            }
            catch (Exception ex)
            {
                return ResponseHelper.error(ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }
        [HttpGet]
        [Route("api/planta-temas/{idPlantaTema}")]
        public object Get(string idPlantaTema)
        {
            try
            {
                var jwt = this.auth();
                if (jwt == null)
                {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
                // The lookup is made for the caller's subject, so a record the user cannot reach
                // also comes back null and gives 404 with the requested id.
                var plantatema = PlantaTemasService.FindOne(idPlantaTema, jwt.Subject);
                if (plantatema == null)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "PlantaTema", idPlantaTema), null, HttpStatusCode.NotFound);
                }
                // The parent planta must also be found for the same user; its 404 message uses
                // "hidden" in place of an id, so the planta id is not included.
                var planta = PlantaService.FindOne(plantatema.IDPlanta, jwt.Subject);
                if (planta == null)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", "hidden"), null, HttpStatusCode.NotFound);
                }

                // On success the record object itself is returned, not a ResponseHelper wrapper.
                return plantatema;
            }
            catch (Exception ex)
            {
                return ResponseHelper.error(ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }

        [HttpDelete]
        [Route("api/planta-temas/{idPlantaTema}")]
        public object Delete(string idPlantaTema)
        {
            try
            {
                var jwt = this.auth();
                if (jwt == null)
                {
                    return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
                }
                var plantatema = PlantaTemasService.FindOne(idPlantaTema, jwt.Subject);
                if (plantatema == null)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "PlantaTema", idPlantaTema), null, HttpStatusCode.NotFound);
                }
                // Both lookups must succeed before Delete runs, so the record and its planta are
                // both resolved for this user first.
                var planta = PlantaService.FindOne(plantatema.IDPlanta, jwt.Subject);
                if (planta == null)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", "hidden"), null, HttpStatusCode.NotFound);
                }

                var delete = PlantaTemasService.Delete(idPlantaTema, jwt.Subject);

                // A false result from Delete is answered with 404 and the requested id.
                if (!delete)
                {
                    return ResponseHelper.error(string.Format(MessageHelper.ERROR_DELETE_RESOURCE, "PlantaTema", idPlantaTema), null, HttpStatusCode.NotFound);
                }
                return ResponseHelper.success("OK", HttpStatusCode.OK, "application/json");
            }
            catch (Exception ex)
            {
                return ResponseHelper.error(ex.Message, null, HttpStatusCode.InternalServerError);
            }
        }
    }
}
