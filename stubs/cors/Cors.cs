// Stand-in for System.Web.Http.Cors (Microsoft.AspNet.WebApi.Cors), which no package registry here serves.
// Only what the API calls: [EnableCors(origins, headers, methods)] on controllers and HttpConfiguration.EnableCors().
// A request with an Origin header to a controller that carries the attribute gets the CORS headers; a preflight
// (OPTIONS with Access-Control-Request-Method) is answered here with the allowed origin, methods and headers.
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Controllers;
using System.Web.Http.Cors;
using System.Web.Http.Dispatcher;

namespace System.Web.Http.Cors
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class EnableCorsAttribute : Attribute
    {
        /// <summary>
        /// The library's attribute also has a constructor taking exposed headers and properties
        /// such as SupportsCredentials and PreflightMaxAge; this stub keeps only the three strings,
        /// so no response from it carries Access-Control-Allow-Credentials, Access-Control-Max-Age
        /// or Access-Control-Expose-Headers.
        /// </summary>
        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            Origins = origins;
            Headers = headers;
            Methods = methods;
        }

        public string Origins { get; }
        public string Headers { get; }
        public string Methods { get; }

        public string AllowedOrigin(string origin)
        {
            if (Origins == "*") return "*";
            return Origins.Split(',').Select(o => o.Trim()).FirstOrDefault(o => string.Equals(o, origin, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal class CorsMessageHandler : DelegatingHandler
    {
        private readonly HttpConfiguration configuration;

        public CorsMessageHandler(HttpConfiguration configuration)
        {
            this.configuration = configuration;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!request.Headers.Contains("Origin"))
            {
                return await base.SendAsync(request, cancellationToken);
            }
            var origin = request.Headers.GetValues("Origin").First();
            var preflight = request.Method == HttpMethod.Options && request.Headers.Contains("Access-Control-Request-Method");
            var method = preflight ? new HttpMethod(request.Headers.GetValues("Access-Control-Request-Method").First()) : request.Method;
            var policy = FindPolicy(request, method);
            var allowed = policy?.AllowedOrigin(origin);

            if (preflight)
            {
                var answer = request.CreateResponse(allowed == null ? HttpStatusCode.BadRequest : HttpStatusCode.OK);
                if (allowed != null)
                {
                    answer.Headers.Add("Access-Control-Allow-Origin", allowed);
                    answer.Headers.Add("Access-Control-Allow-Methods", policy.Methods == "*" ? method.Method : policy.Methods);
                    if (request.Headers.Contains("Access-Control-Request-Headers"))
                    {
                        answer.Headers.Add("Access-Control-Allow-Headers", policy.Headers == "*" ? string.Join(",", request.Headers.GetValues("Access-Control-Request-Headers")) : policy.Headers);
                    }
                }
                return answer;
            }

            var response = await base.SendAsync(request, cancellationToken);
            if (allowed != null)
            {
                response.Headers.Add("Access-Control-Allow-Origin", allowed);
            }
            return response;
        }

        // The attribute of the action, else of the controller, that the request (with the given method) reaches.
        private EnableCorsAttribute FindPolicy(HttpRequestMessage request, HttpMethod method)
        {
            try
            {
                var probe = new HttpRequestMessage(method, request.RequestUri);
                foreach (var property in request.Properties)
                {
                    probe.Properties[property.Key] = property.Value;
                }
                var routeData = configuration.Routes.GetRouteData(probe);
                if (routeData == null) return null;
                probe.SetRouteData(routeData);
                var controller = configuration.Services.GetHttpControllerSelector().SelectController(probe);
                var context = new HttpControllerContext(configuration, routeData, probe) { ControllerDescriptor = controller };
                var action = configuration.Services.GetActionSelector().SelectAction(context);
                return action.GetCustomAttributes<EnableCorsAttribute>().FirstOrDefault()
                    ?? controller.ControllerType.GetCustomAttribute<EnableCorsAttribute>(true);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

namespace System.Web.Http
{
    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration httpConfiguration)
        {
            httpConfiguration.MessageHandlers.Add(new CorsMessageHandler(httpConfiguration));
        }
    }
}
