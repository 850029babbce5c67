using System.Net;
using System.Web.Http;
using System.Web.Http.Cors;
using PelsaNex.Entities.Empresa;
using PelsaNex.Helpers;
using PelsaNex.Models.Empresa;
using PelsaNex.Models.Planta;
using PelsaNex.Services;
 
namespace PelsaNex.Controllers
{
    /// <summary>
    ///     Control de Empresa
    /// </summary>
    [EnableCors(origins:"*", headers:"*", methods: "*")]
    public class EmpresaController : Controllers.ControllerBase.ApiControllerBase
    {
        #region Constants

        public static readonly string CONTROLLER_NAME = "empresa";
        #endregion

        #region Public Methods

        /// <summary> 
        ///   Busca y devuelve una lista de Empresa
        /// </summary>        
        /// <param name="request" cref="EmpresaSearchRequest">Modelo EmpresaSearchRequest que contiene los parametros de busqueda.</param> 
        /// <returns>         
        /// Return un objeto de tipo <see cref="EmpresaSearchResponse">EmpresaSearchResponse</see>
        /// </returns>

        [HttpGet, Route("api/empresas")]
        
        public object Search([FromUri] EmpresaSearchRequest request)
        {
            // Every action authenticates first. A null token stops the request with 401 before any
            // service call. The token's Subject is then passed to each service call.
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // The query string may bind no model at all. An empty request then stands for a search
            // with no filters.
            if (request == null)
            {
                request = new EmpresaSearchRequest();
            }

            // Results are fetched for the user in the token's Subject, not for any user named in
            // the request.
            var response = EmpresaService.GetEmpresas(request, decodedToken.Subject);
            return response;
        }

        /// <summary> 
        ///   Crea u devuelve la Empresa creada
        /// </summary>
        /// <returns>
        ///   Return un objeto tipo <see cref="EmpresaEntity">EmpresaEntity</see>
        /// </returns>
        [HttpPost, Route("api/empresas")]
        public object Post([FromBody] EmpresaPostRequest request)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // The body must exist and carry a non-empty Empresa value. A null body, a null Empresa
            // and an empty string all get the same 400.
            if (request == null || request.Empresa == null || request.Empresa.Length == 0)
            {
                return ResponseHelper.error("Missing parameter 'Empresa' on body, please add the missing parameter on the body.", null, HttpStatusCode.BadRequest);
            }

            var company = EmpresaService.CreateEmpresa(request, decodedToken.Subject);

            return company;
        }

        /// <summary> 
        ///   Busca una Empresa
        /// </summary>
        /// <param name="IdEmpresa">Numero que representa el id de la empresa.</param> 
        /// <param name="request">Modelo EmpresaGetRequest.</param> 
        /// <returns>
        ///  Return un objeto tipo <see cref="EmpresaGetResponse">EmpresaGetResponse</see>
        /// </returns>
        [HttpGet, Route("api/empresas/{idEmpresa}")]
        public object Get(string idEmpresa, [FromUri] EmpresaGetRequest request)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            if(request == null)
            {
                request = new EmpresaGetRequest();
            }

            // The not-found test reads company.Data.IDEmpresa, so this relies on GetEmpresa
            // returning a response with Data set even when no company matched. The IDEmpresa field
            // being null is the 404 signal, not a null response.
            var company = EmpresaService.GetEmpresa(idEmpresa, decodedToken.Subject);

            if(company.Data.IDEmpresa == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_FIND_RESOURCE, null, HttpStatusCode.NotFound);
            }
 
            return company;

        }

        /// <summary> 
        ///   Actualiza los updates de una Empresa
        /// </summary>
        /// <param name="IdEmpresa">Numero que representa el id de la empresa.</param> 
        /// <param name="request">Modelo <see cref="EmpresaPatchRequest">EmpresaPatchRequest</see></param>
        /// <returns>
        /// Retorna un objeto tipo <see cref="EmptyResponse">EmptyResponse</see>
        /// </returns>
        [HttpPatch, Route("api/empresas/{idEmpresa}")]

        public object Patch(string idEmpresa, [FromBody]EmpresaPatchRequest request)
        { 
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var company = EmpresaService.UpdateEmpresa(idEmpresa, request, decodedToken.Subject);
            return company;
        }

        /// <summary> 
        ///   Elimina una Empresa
        /// </summary>
        /// <param name="IdEmpresa">Numero que representa el id de la empresa.</param>
        /// <returns>
        ///  Retorna un objeto tipo de <see cref="EmptyResponse">EmptyResponse</see> 
        /// </returns>
        [HttpDelete, Route("api/empresas/{idEmpresa}")]
        public object Delete(string idEmpresa)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            var company = EmpresaService.DeleteEmpresa(idEmpresa, decodedToken.Subject);
            return company;
        }

        

        /// <summary> 
        ///   Busca una planta por Empresa
        /// </summary>
        /// <param name="IdEmpresa">Numero que representa el id de la empresa.</param>
        /// <param name="request" cref="PlantaSearchRequest">Modelo que representa los parametros de busqueda en este caso el id de la empresa</param>
        /// <returns>
        ///  Return un objeto tipo <see cref="PlantaGetResponse">PlantaGetResponse</see>
        /// </returns> 
        [HttpGet, Route("api/empresas/{idEmpresa}/plantas")]

        public object Plantas(string idEmpresa, [FromUri] PlantaSearchRequest request)
        {
            var decodedToken = this.auth();

            if (decodedToken == null)
            {
                return ResponseHelper.error(MessageHelper.ERROR_AUTH_FAILED, null, HttpStatusCode.Unauthorized);
            }

            // The company is looked up first under the caller's Subject. A company that GetEmpresa
            // does not return for this Subject answers 404 instead of an empty plant list.
            var company = EmpresaService.GetEmpresa(idEmpresa, decodedToken.Subject);

            if (company.Data.IDEmpresa == null)
            {
                return ResponseHelper.error(string.Format(MessageHelper.ERROR_FIND_RESOURCE, "empresa", idEmpresa),
                    null, HttpStatusCode.NotFound);
            }

            if (request == null)
            {
                request = new PlantaSearchRequest();
            }


            // The route id overwrites any IDEmpresa sent in the query string. This keeps the
            // listing limited to the company checked above.
            request.IDEmpresa = idEmpresa;

            var response = PlantaService.GetPlantas(request, decodedToken.Subject);
            return response;
        }

        #endregion
    }
}
