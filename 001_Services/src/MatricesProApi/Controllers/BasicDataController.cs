using PelsaNex.Controllers.ControllerBase;
using PelsaNex.Models;
using PelsaNex.Services;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace PelsaNex.Controllers
{
    /// <summary>
    /// Lookup endpoints for countries, norm types, scopes, administrative levels and issuing
    /// authorities. None of these actions calls auth(), unlike the other controllers here.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class BasicDataController : ApiControllerBase
    {
        public static readonly string CONTROLLER_NAME = "basicData";
        /// <summary>
        /// Permite consultar lista de países
        /// </summary>
        [HttpGet]
        [Route("api/countries")]
        public List<ResponseModel> GetCountries()
        {
            LogInformation("GetCountries");

            List<ResponseModel> result = PaisService.GetCountries();

            return result;
        }

        /// <summary>
        /// Permite consultar lista de tipos de normas asociados a un país
        /// </summary>
        [HttpPost]
        [Route("api/types")]
        public GenericSearchResponse GetTipoNormas(RequestModel request)
        {
            LogInformation("GetTipoNorma");

            List<Entities.TipoNorma.TipoNormaEntity> ListaTipoNormas = NormasService.GetTipoNormas(request.Pais);
            // The total passed is the size of the whole list, so the reported total always equals
            // the number of norm types found for the country.
            return Repositories.GenericSearchService.MakeResponse(request, new List<object>(ListaTipoNormas), ListaTipoNormas.Count);
        }

        /// <summary>
        /// Consulta una lista de Alcances por ID de País
        /// </summary>
        [HttpGet]
        [Route("api/alcances")]
        public HttpResponseMessage GetListaAlcances([FromUri]Models.TipoAlcance.AlcanceSearchRequest request)
        {
            LogInformation("GetListaAlcances");

            // The null-conditional turns a null request into a null id, so a missing request and
            // an empty id both end in the 400 below.
            string idPais = request?.IDPais;
            if (string.IsNullOrEmpty(idPais)) { return Request.CreateResponse<string>(HttpStatusCode.BadRequest, "Faltan el dato Nombre Pais"); }
            var alcances = AlcanceService.GetListaAlcances(idPais);
            return Request.CreateResponse(HttpStatusCode.OK, alcances);

        }

        /// <summary>
        /// Permite consultar lista de provincias asociadas a un país
        /// </summary>
        [HttpPost]
        [Route("api/level2")]
        public List<ResponseModel> GetLevel2(RequestModel request)
        {
            LogInformation("GetProvinciaNombre");
            return ProvinciasService.GetLevel2(request.Pais);
        }

        /// <summary>
        /// Permite consultar lista de municipios asociadas a un país
        /// </summary>
        [HttpPost]
        [Route("api/level3")]
        public List<ResponseModel> GetLevel3(RequestModel request)
        {
            LogInformation("GetLevel3");

            // Level 3 is filtered by country and level 2; level 4 below is filtered by country,
            // level 2 and level 3.
            return MunicipioService.GetLevel3(request.Pais, request.Level2);
        }

        /// <summary>
        /// Permite consultar lista de municipios asociadas a un país
        /// </summary>
        [HttpPost]
        [Route("api/level4")]
        public List<ResponseModel> GetLevel4(RequestModel request)
        {
            LogInformation("GetLevel4");

            return MunicipioService.GetLevel4(request.Pais, request.Level2, request.Level3);
        }



        /// <summary>
        /// Permite consultar lista de autoridad/organismos de un país
        /// </summary>
        [HttpGet]
        [Route("api/autoridad-aplicacion")]
        public List<OrganismoResponseModel> GetIssuer([FromUri]OrganismoRequestModel request)
        {
            LogInformation("GetIssuer");
            // The whole request object is passed through, so any filtering is done by the service.
            return OrganismoService.GetIssuer(request);
        }
    }
}
