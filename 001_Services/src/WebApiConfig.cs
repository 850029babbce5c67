/*
 * Configures Web API at start-up. It enables CORS, sets up a Serilog file logger, and registers
 * attribute routes plus two conventional routes, one under the api/ prefix and one without it.
 */
using Serilog;
using Serilog.Events;
using Serilog.Sinks.File;
using System.Web.Http;

namespace PelsaNex
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.EnableCors();

            // Logs go to FilesLogs/Log.txt under the application base directory, with the doubled
            // slashes passed as written.
            var conf = System.AppDomain.CurrentDomain.BaseDirectory + "//FilesLogs//Log.txt";
            ConfigLog(conf);

            // Web API configuration and services

            // Web API routes
            config.MapHttpAttributeRoutes();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );

            // This route is registered after DefaultApi, so paths starting with api/ match the
            // first route. Other paths take the controller name from their first segment.
            config.Routes.MapHttpRoute(
                name: "AlternativeApi",
                routeTemplate: "{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }

        private static void ConfigLog(string path)
        {
            // Every level from Verbose up is written. Files roll over daily, and each file is
            // capped at 1073741824 bytes, which is 1 GiB.
            Log.Logger = new LoggerConfiguration()
                .WriteTo
                .File
                (
                    path,
                    LogEventLevel.Verbose,
                    "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 1073741824,
                    rollingInterval: RollingInterval.Day
                )
                .CreateLogger();
        }
    }
}
