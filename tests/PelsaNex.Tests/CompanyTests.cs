/*
 * Exercises companies, plants and plant municipalities with users from User.Active, checking that
 * each user reaches only their own records. NewCompany and NewPlant post a record and return the
 * id the API sends back; MatrixTests and NormasTests reuse them to build their plants. Ownership
 * shows as 404 when reading or deleting another user's ids, and as a validation error when another
 * user's company is named in a new plant. The plan caps how many municipalities a plant may take.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace PelsaNex.Tests
{
    // EmpresaController, PlantaController and AlcanceController, run by an active user.
    public class CompanyTests
    {
        private static readonly HttpMethod Patch = new HttpMethod("PATCH");

        /// <summary>
        /// Returns the new company's IDEmpresa as a string, or null if the reply lacks it.
        /// </summary>
        public static string NewCompany(User user, string name = "Acme") =>
            (string)user.Send(HttpMethod.Post, "api/empresas", new { Empresa = name, Logo = "logo.png" }).Json()["IDEmpresa"];

        /// <summary>
        /// Posts a plant under the given company with a fixed address and returns its IDPlanta.
        /// </summary>
        public static string NewPlant(User user, string company, string name = "Planta Norte") =>
            (string)user.Send(HttpMethod.Post, "api/plantas", new { IDEmpresa = company, Planta = name, Direccion = "Calle 1" }).Json()["IDPlanta"];

        [Fact]
        public void CompaniesAreTheUsersOwn()
        {
            var user = User.Active("España");
            var id = NewCompany(user);
            NewCompany(user, "Beta");
            var company = user.Send(HttpMethod.Get, "api/empresas/" + id).Json()["Data"];
            Assert.Equal("Acme", (string)company["Empresa"]);
            Assert.Equal("logo.png", (string)company["Logo"]);

            // The Empresa filter matches "bet" against "Beta" regardless of case.
            var page = user.Send(HttpMethod.Get, "api/empresas?Empresa=bet").Json();
            Assert.Equal("Beta", (string)page["Data"].Single()["Empresa"]);
            // Two companies at one per page make 2 pages.
            Assert.Equal(2, (int)user.Send(HttpMethod.Get, "api/empresas?PaginaResultados=1").Json()["PaginasTotal"]);

            // The name is trimmed before it is saved and returned.
            Assert.Equal("Acme SA", (string)user.Send(Patch, "api/empresas/" + id, new { Empresa = " Acme SA " }).Json()["Empresa"]);
            // A name made only of spaces fails validation, reported under Errors.Empresa.
            var blank = user.Send(Patch, "api/empresas/" + id, new { Empresa = "   " });
            Assert.Equal(HttpStatusCode.BadRequest, blank.StatusCode);
            Assert.NotNull(blank.Json()["Errors"]["Empresa"]);

            // A missing name gives a different error from a blank one: a Message naming the
            // parameter instead of an Errors entry.
            var missing = user.Send(HttpMethod.Post, "api/empresas", new { Logo = "x.png" });
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            Assert.StartsWith("Missing parameter 'Empresa'", (string)missing.Json()["Message"]);

            var other = User.Active("España");
            // Another user's company is reported as not found, for reads and deletes alike.
            Assert.Equal(HttpStatusCode.NotFound, other.Send(HttpMethod.Get, "api/empresas/" + id).StatusCode);
            Assert.Empty(other.Send(HttpMethod.Get, "api/empresas").Json()["Data"]);
            Assert.Equal(HttpStatusCode.NotFound, other.Send(HttpMethod.Delete, "api/empresas/" + id).StatusCode);

            // Delete answers 204, after which the company is gone for its owner too.
            Assert.Equal(HttpStatusCode.NoContent, user.Send(HttpMethod.Delete, "api/empresas/" + id).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, user.Send(HttpMethod.Get, "api/empresas/" + id).StatusCode);
        }

        [Fact]
        public void PlantsBelongToTheUsersCompanies()
        {
            var user = User.Active("Argentina");
            var company = NewCompany(user);
            var id = NewPlant(user, company);
            NewPlant(user, NewCompany(user, "Beta"), "Planta Sur");

            Assert.Equal("Planta Norte", (string)user.Send(HttpMethod.Get, "api/plantas/" + id).Json()["Data"]["Planta"]);
            // The list spans all of the user's companies, so both plants show.
            Assert.Equal(2, user.Send(HttpMethod.Get, "api/plantas").Json()["Data"].Count());
            // The company-scoped route lists only that company's plant.
            Assert.Equal(id, (string)user.Send(HttpMethod.Get, "api/empresas/" + company + "/plantas").Json()["Data"].Single()["IDPlanta"]);

            // PATCH changes only the field that is sent; Planta keeps its value.
            var patched = user.Send(Patch, "api/plantas/" + id, new { Direccion = "Calle 2" }).Json();
            Assert.Equal("Calle 2", (string)patched["Direccion"]);
            Assert.Equal("Planta Norte", (string)patched["Planta"]);
            // Each of these write routes checks for a body first and answers with the same message
            // when it is missing.
            foreach (var (method, path) in new[] { (Patch, "api/plantas/" + id), (HttpMethod.Post, "api/plantas"), (HttpMethod.Post, "api/plantas/" + id + "/alcance") })
            {
                var bodiless = user.Send(method, path);
                Assert.Equal(HttpStatusCode.BadRequest, bodiless.StatusCode);
                Assert.Equal("No body has been sent.", (string)bodiless.Json()["Message"]);
            }

            var other = User.Active("Argentina");
            // Another user's company id counts as a validation error and is listed after the two
            // empty fields, in this order.
            var refused = other.Send(HttpMethod.Post, "api/plantas", new { IDEmpresa = company, Planta = "", Direccion = "" });
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            Assert.Equal(new[] { "Planta", "Direccion", "IDEmpresa" }, refused.Json()["Errors"].Cast<Newtonsoft.Json.Linq.JProperty>().Select(x => x.Name));
            Assert.Equal(HttpStatusCode.NotFound, other.Send(HttpMethod.Get, "api/plantas/" + id).StatusCode);

            Assert.Equal(HttpStatusCode.NoContent, user.Send(HttpMethod.Delete, "api/plantas/" + id).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, user.Send(HttpMethod.Get, "api/plantas/" + id).StatusCode);
        }

        [Fact]
        public void PlantMunicipalitiesFollowThePlanAndTheCountry()
        {
            var user = User.Active("Argentina");
            // One extra municipality on the base of 1 lets this plant take 2: La Plata (1) and
            // Rosario (7) fit, and 8 is refused.
            user.Bill(("Argentina", "Active", 0, 1));
            var plant = NewPlant(user, NewCompany(user));
            HttpResponseMessage Set(string municipio) => user.Send(HttpMethod.Post, "api/plantas/" + plant + "/alcance", new { IDMunicipio = municipio, IDPais = "1" });

            var laPlata = Set("1").Json();
            Assert.Equal("La Plata", (string)laPlata["Municipio"]);
            Assert.Equal("Buenos Aires", (string)laPlata["Provincia"]);
            Assert.Equal("Acme", (string)laPlata["Empresa"]);

            // Setting the same municipality again is turned away with a hint to use PATCH.
            Assert.Equal("'Alcance' already set, try to use PATCH instead", (string)Set("1").Json()["Message"]);
            // Municipality 12 belongs to Spain, while the plant's municipalities are Argentine.
            var spanish = Set("12");
            Assert.Equal(HttpStatusCode.BadRequest, spanish.StatusCode);
            Assert.Equal("The 'planta' and 'municipio' are from different countries", (string)spanish.Json()["Message"]);

            Assert.Equal("Rosario", (string)Set("7").Json()["Municipio"]);
            var limit = Set("8");
            // The plan limit answers 401, not 400.
            Assert.Equal(HttpStatusCode.Unauthorized, limit.StatusCode);
            Assert.Equal("Your plan has reached its limit", (string)limit.Json()["Message"]);

            // IDUsuarioPais comes from the sync reply and scopes both municipality lists below.
            var userCountry = (string)user.Sync().Json()["Countries"].Single()["IDUsuarioPais"];
            var byPlant = user.Send(HttpMethod.Get, "api/plantas/" + plant + "/alcances?IDUsuarioPais=" + userCountry).Json()["Alcances"];
            Assert.Equal(new[] { "La Plata", "Rosario" }, byPlant.Select(x => (string)x["Municipio"]));
            var all = user.Send(HttpMethod.Get, "api/user/alcances?IDPlanta=0&IDUsuarioPais=" + userCountry).Json()["Alcances"];
            // With IDPlanta=0 both municipalities come back, compared by province without regard
            // to order; without IDUsuarioPais the list is empty.
            Assert.Equal(new[] { "Santa Fe", "Buenos Aires" }.OrderBy(x => x), all.Select(x => (string)x["Provincia"]).OrderBy(x => x));
            Assert.Empty(user.Send(HttpMethod.Get, "api/user/alcances").Json()["Alcances"]);
        }
    }
}
