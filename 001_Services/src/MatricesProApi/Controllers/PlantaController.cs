using PelsaNex.Entities.Planta;
using PelsaNex.Entities.User;
using PelsaNex.Helpers;
using PelsaNex.Models.User;
using PelsaNex.Models.Planta;
using PelsaNex.Reposotories;
using PelsaNex.Services;
using System.Net;
using System.Web.Http;
using System.Web.Http.Cors;

namespace PelsaNex.Controllers
{

    /// <summary>
    ///   Control de Plantas
    /// </summary> 
    [EnableCors(origins:"*", headers:"*", methods: "*")]
    public class PlantaController : Controllers.ControllerBase.ApiControllerBase
    {

        public static readonly string CONTROLLER_NAME = "planta";
        /// <summary> 
        ///   Busca y devuelve una lista de plantas
        /// </summary>
        /// <param name="request" cref="PlantaSearchRequest">Modelo PlantaSearchRequest que contiene los parametros de busqueda.</param> 
        /// <returns>
        /// Return un objeto de tipo <see cref="PlantaSearchResponse">PlantaSearchResponse</see>
        /// </returns>
        [HttpGet, Route("api/plantas")]

        public object Search([FromUri] PlantaSearchRequest request)
        {
            // Same rule as every action here: no decoded token means 401, and the Subject passes
            // on to the service.
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // A query string that binds no model becomes an empty request, meaning a search with
            // no filters.
            if (request == null)
            {
                request = new PlantaSearchRequest();
            }
            var response = PlantaService.GetPlantas(request, decodedToken.Subject);
            return response;

        }

        /// <summary> 
        ///   Crea u devuelve la planta creada
        /// </summary>
        /// <returns>
        ///   Return un objeto tipo <see cref="PlantaEntity">PlantaEntity</see>
        /// </returns>
        [HttpPost, Route("api/plantas")]
        public object Post([FromBody] PlantaPostRequest request)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // A missing body is rejected with 400 before the service is called.
            if (request == null)            
                return ResponseHelper.error(MessageHelper.ERROR_NO_BODY, null, HttpStatusCode.BadRequest);
            
            var plant = PlantaService.Create(request, decodedToken.Subject);

            return plant;
        }

        /// <summary> 
        ///   Busca una planta
        /// </summary>
        /// <param name="IdPlanta">Numero que representa el id de la planta.</param> 
        /// <returns>
        ///  Return un objeto tipo <see cref="PlantaGetResponse">PlantaGetResponse</see>
        /// </returns>
        [HttpGet, Route("api/plantas/{idPlanta}")]

        public object Get(string idPlanta)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // FindOne returns null when no plant matches for this Subject, and that null drives
            // the 404. A found entity is wrapped in PlantaGetResponse here rather than by the
            // service.
            var planta = PlantaService.FindOne(idPlanta, decodedToken.Subject);

            if (planta == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", idPlanta),
                    null, HttpStatusCode.NotFound);
            }

            return new PlantaGetResponse { Data = planta };

        }

        /// <summary> 
        ///   Actualiza los datos de una planta
        /// </summary>
        /// <param name="IdPlanta">Numero que representa el id de la planta.</param> 
        /// <param name="request">Modelo <see cref="PlantaPatchRequest">PlantaPatchRequest</see></param>
        /// <returns>
        /// Retorna un objeto tipo <see cref="EmptyResponse">EmptyResponse</see>
        /// </returns>
        [HttpPatch, Route("api/plantas/{idPlanta}")]
        public object Patch(string idPlanta, [FromBody]PlantaPatchRequest request)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var planta = PlantaService.Update(idPlanta, request, decodedToken.Subject);
            return planta;
        }

        /// <summary> 
        ///   Elimina una planta
        /// </summary>
        /// <param name="IdPlanta">Numero que representa el id de la planta.</param> 
        [HttpDelete, Route("api/plantas/{idPlanta}")]
        public object Delete(string idPlanta)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var planta = PlantaService.Delete(idPlanta, decodedToken.Subject);
            return planta;
        }

        /// <summary> 
        ///   Busca el alcance de una planta por id de planta y pais
        /// </summary>
        /// <param name="IdPlanta">Numero que representa el id de la planta.</param> 
        /// <param name="reqest">objeto tipo <see cref="AlcanceGetRequest">AlcanceGetRequest</see> que representa el id del usuario pais</param>
        /// <returns>
        /// Retorna un objeto de tipo <see cref="UserAlcanceResponse">UserAlcanceResponse</see>
        /// </returns>  
        [HttpGet, Route("api/plantas/{idPlanta}/alcances")]

        public object GetAlcance(string idPlanta, [FromUri] AlcanceGetRequest request)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }
            
            // The plant must be found for the caller before its scope is read. An unknown plant is
            // answered through BadRequest, so 400, with the resource message.
            PlantaEntity plant = PlantaService.FindOne(idPlanta, decodedToken.Subject);

            if (plant == null)
            {
                return BadRequest(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", idPlanta));
            }

            // int.Parse throws on a non-numeric id, so this step relies on plant ids being integer
            // strings. The request is echoed back in the response next to the scopes it produced.
            var plantMunicipios = UserService.GetAlcance(request.IDUsuarioPais, int.Parse(idPlanta));
            return new UserAlcanceResponse { Alcances = plantMunicipios, Request = request }; 
        }
        /// <summary> 
        ///   Crea el alcance de una planta
        /// </summary>
        /// <param name="IdPlanta">Numero que representa el id de la planta.</param> 
        /// <param name="request">Modelo <see cref="PlantaMunicipioPostRequest">PlantaMunicipioPostRequest</see></param>
        /// <returns>
        /// Retorna un objeto tipo <see cref="EmptyResponse">EmptyResponse</see>
        /// </returns> 
        [HttpPost, Route("api/plantas/{idPlanta}/alcance")]
        public object PostAlcance(string idPlanta, [FromBody] PlantaMunicipioPostRequest request)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // The plant is checked before the body. An unknown plant therefore gets 400 even when
            // no body was sent.
            PlantaEntity plant = PlantaService.FindOne(idPlanta, decodedToken.Subject);

            if (plant == null)
            {
                return BadRequest(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Planta", idPlanta));
            }

            if (request == null)
                return ResponseHelper.error(MessageHelper.ERROR_NO_BODY, null, HttpStatusCode.BadRequest);

            // IDPais must match one of the countries from GetCountries, or the request ends with
            // 404. The matched country's Nombre is the key used against the plan below.
            var activeCountry = PaisService.GetCountries().Find(x => x.Id == request.IDPais);
            
            if (activeCountry == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "Pais", request.IDPais), null, HttpStatusCode.NotFound);
            }
            
            // The plan is loaded with the caller's token and email. Plan services are matched to
            // the country by comparing Pais with Nombre using ==. A name that differs in any way
            // finds no entry.
            UserPlanResponse plan = WHMCSService.GetUserPlan(GetToken(), GetSubEmail());
           
            UserPlan det = plan.Services.Find(x => x.Pais == activeCountry.Nombre);

            // No plan entry for this country is answered with 401 and the plan-status message.
            if (det == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_LOADING_PLAN_STATUS, null, HttpStatusCode.Unauthorized); 
            }
            
            // Zero or a negative MunicipiosDisponibles blocks the request with 401. Only a
            // positive count lets SetAlcance run. For example, a plan showing 0 available gets the
            // limit-reached error, while 1 proceeds.
            if (det.MunicipiosDisponibles <= 0)
            {
                return ResponseHelper.error(MessageHelper.ERROR_PLAN_LIMIT_REACHED, null, HttpStatusCode.Unauthorized);
            }

                // By this point the plant, the body, the country and the plan entry have all been
                // checked, in that order.
                return PlantaService.SetAlcance(plant, request);
            
        }

    }

   
}
