/*
 * Application start-up: it registers Web API routing and logging first, then the global MVC
 * filters.
 */
using PelsaNex.Helpers;
using System.Web;
using System.Web.Http;
namespace PelsaNex
{
    public class BuscadorGlobal : HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            FilterConfig.RegisterGlobalFilters(System.Web.Mvc.GlobalFilters.Filters);
        }
    }
}
