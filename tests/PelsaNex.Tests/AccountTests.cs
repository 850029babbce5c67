/*
 * Drives the account routes through Api, with users whose billing is set by User.Bill and reported
 * back by the billing server. The tests follow one order: bill the user, call Sync, and only then
 * expect the protected routes to open, because a billing change reaches the API's view of the user
 * on the next sync or plan request. The later tests read the plan numbers, the products of the
 * token's client, and the country and level catalogue as an active user sees them.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace PelsaNex.Tests
{
    // WHMCSController and ApiControllerBase.auth, with the billing stand-in.
    public class AccountTests
    {
        [Fact]
        public void ActivationRegistersTheUserAndNeedsEveryField()
        {
            var user = new User();
            var body = new { user_id = "", email = user.Email, first_name = "Ana", last_name = "Gil", uuid = user.Subject };
            // user_id is sent empty and the call still answers 200 with the plain text OK, so the
            // checks below fall on the name fields.
            var ok = Api.Send(HttpMethod.Post, "api/user-activation", user.Token, body);
            Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
            Assert.Equal("OK", ok.Text());

            // Only first_name is blanked here, so the 404 and its message come from that one field
            // being empty once invalid characters are removed.
            var empty = Api.Send(HttpMethod.Post, "api/user-activation", user.Token, new { user_id = "", email = user.Email, first_name = "", last_name = "Gil", uuid = user.Subject });
            Assert.Equal(HttpStatusCode.NotFound, empty.StatusCode);
            Assert.Equal("No value has been detected after deletion of invalid characters.", (string)empty.Json()["Message"]);

            // The same valid body sent without a token is refused with 401.
            Assert.Equal(HttpStatusCode.Unauthorized, Api.Send(HttpMethod.Post, "api/user-activation", null, body).StatusCode);
        }

        [Fact]
        public void StatusFollowsTheBilledProductsAndOpensTheApi()
        {
            var user = new User().Bill(("Argentina", "Active", 0, 0), ("España", "Active", 0, 0));
            // Billing alone does not open the API: until Sync runs, api/pais still answers 401.
            Assert.Equal(HttpStatusCode.Unauthorized, user.Send(HttpMethod.Get, "api/pais").StatusCode);

            var status = user.Sync().Json();
            Assert.Equal("active", (string)status["Status"]);
            // Each Active product adds one country, so both billed countries are listed.
            Assert.Equal(new[] { "Argentina", "España" }, status["Countries"].Select(x => (string)x["Country"]));
            Assert.Equal(HttpStatusCode.OK, user.Send(HttpMethod.Get, "api/pais").StatusCode);

            // España no longer paid: still active through Argentina; then nothing paid: inactive, and locked out.
            user.Bill(("Argentina", "Active", 0, 0), ("España", "Cancelled", 0, 0));
            // The expected list holds only if each Bill replaces what billing held before, so the
            // Cancelled España product drops out.
            Assert.Equal(new[] { "Argentina" }, user.Sync().Json()["Countries"].Select(x => (string)x["Country"]));
            user.Bill(("Argentina", "Suspended", 0, 0));
            // Suspended counts as unpaid, like Cancelled, so with no Active product left the
            // status turns inactive and the same token is refused.
            Assert.Equal("inactive", (string)user.Sync().Json()["Status"]);
            Assert.Equal(HttpStatusCode.Unauthorized, user.Send(HttpMethod.Get, "api/pais").StatusCode);
        }

        [Fact]
        public void PlanAddsTheAddonsToTheMinimum()
        {
            var user = User.Active("Argentina");
            // The assertions read the third tuple value as extra matrices and the fourth as extra
            // municipalities, added to a base of 2 and 1. Argentina's two Active products give 2 +
            // 3 + 1 = 6 matrices and 1 + 2 + 0 = 3 municipalities. The Cancelled España product,
            // with 9 and 9, adds nothing and yields no service.
            user.Bill(("Argentina", "Active", 3, 2), ("Argentina", "Active", 1, 0), ("España", "Cancelled", 9, 9));
            var plan = user.Send(HttpMethod.Post, "api/user-plan").Json();
            Assert.Equal("active", (string)plan["Status"]);
            var argentina = plan["Services"].Single();
            Assert.Equal("Argentina", (string)argentina["Pais"]);
            Assert.Equal(2 + 3 + 1, (int)argentina["MatricesContratadas"]);
            Assert.Equal(1 + 2, (int)argentina["MunicipiosContratado"]);
            // Nothing is used yet, so the available counts equal the contracted ones.
            Assert.Equal(6, (int)argentina["MatricesDisponibles"]);
            Assert.Equal(3, (int)argentina["MunicipiosDisponibles"]);

            // Billing holds no products any more: the plan is empty and the next sync locks the user out.
            user.Bill();
            // Both the plan request and the sync read the emptied billing and report inactive, and
            // api/pais is refused after the sync.
            Assert.Equal("inactive", (string)user.Send(HttpMethod.Post, "api/user-plan").Json()["Status"]);
            Assert.Equal("inactive", (string)user.Sync().Json()["Status"]);
            Assert.Equal(HttpStatusCode.Unauthorized, user.Send(HttpMethod.Get, "api/pais").StatusCode);
        }

        [Fact]
        public void ProductsAreThoseOfTheTokensClientId()
        {
            var user = User.Active("España");
            var products = user.Send(HttpMethod.Get, "api/user-products").Json();
            // The billing server echoes the clientid query value back as a string, so this match
            // shows that the API asked for the token's own client.
            Assert.Equal(user.ClientId.ToString(), (string)products["clientid"]);
            // The country reaches the client as the value of the first configuration option.
            Assert.Equal("España", (string)products["products"]["product"].Single()["configoptions"]["configoption"][0]["value"]);
        }

        [Fact]
        public void CountriesArePagedAndFoundById()
        {
            var user = User.Active("Argentina");
            // With one result per page over two countries, there are 2 pages and page 2 holds
            // España.
            var page = user.Send(HttpMethod.Get, "api/pais?Pagina=2&PaginaResultados=1").Json();
            Assert.Equal(2, (int)page["PaginasTotal"]);
            Assert.Equal("España", (string)page["Data"].Single()["Pais"]);

            // Spain, id 2, has 4 levels, while Argentina has the 3 checked in the next test.
            Assert.Equal(4, (int)user.Send(HttpMethod.Get, "api/pais/2").Json()["Data"]["Niveles"]);
            var unknown = user.Send(HttpMethod.Get, "api/pais/99");
            // An unknown country id gives 400, not 404, and the message names the resource and the
            // id.
            Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
            Assert.Equal("Unable to find the resource Pais with id 99", (string)unknown.Json()["Message"]);
        }

        [Fact]
        public void LevelsGoDownToLevelFourWhereTheCountryHasIt()
        {
            var user = User.Active("Argentina");
            string[] Names(string path) => user.Send(HttpMethod.Get, path).Json().Select(x => (string)x["Nombre"]).ToArray();

            Assert.Equal(new[] { "Andalucía", "Cataluña", "Comunidad de Madrid" }, Names("api/pais/2/niveles2"));
            // The nested route and the query-string route return the same list for a country.
            Assert.Equal(Names("api/pais/2/niveles2"), Names("api/niveles2?idPais=2"));
            // On these authenticated routes, level ids are plain numbers given together with
            // idPais: level-2 id 1 in Spain is Cataluña.
            Assert.Equal("Cataluña", (string)user.Send(HttpMethod.Get, "api/niveles2/1?idPais=2").Json()["Data"]["Nombre"]);
            Assert.Equal(new[] { "Barcelona", "Girona" }, Names("api/niveles2/1/niveles3?idPais=2"));
            Assert.Equal(new[] { "Barcelona", "Girona" }, Names("api/niveles3?idPais=2&idNivel2=1"));
            Assert.Equal("Girona", (string)user.Send(HttpMethod.Get, "api/niveles3/5?idPais=2").Json()["Data"]["Nombre"]);
            Assert.Equal(new[] { "Figueres", "Girona" }, Names("api/niveles3/5/niveles4?idPais=2"));
            Assert.Equal(new[] { "Figueres", "Girona" }, Names("api/niveles4?idPais=2&idNivel3=5"));

            // The public level4 route returns opaque ids, so Figueres' Id is escaped to keep any
            // reserved characters intact in the path.
            var figueres = Api.Send(HttpMethod.Post, "api/level4", body: new { Pais = "España", Level2 = "Cataluña", Level3 = "Girona" }).Json()
                .First(x => (string)x["Nombre"] == "Figueres");
            var found = user.Send(HttpMethod.Get, "api/niveles4/" + Uri.EscapeDataString((string)figueres["Id"]) + "?idPais=2").Json();
            // Looking a level up by its opaque id answers with the plain id 13.
            Assert.Equal("13", (string)found["Data"]["Id"]);

            // Argentina has 3 levels: its level 3 are municipalities, and level 4 is refused.
            Assert.Equal("Río Cuarto", (string)user.Send(HttpMethod.Get, "api/niveles3/5?idPais=1").Json()["Data"]["Nombre"]);
            var level4 = user.Send(HttpMethod.Get, "api/niveles3/2/niveles4?idPais=1");
            Assert.Equal(HttpStatusCode.BadRequest, level4.StatusCode);
            Assert.Equal("This country has level 4 disabled", (string)level4.Json()["Message"]);
            // An unknown idPais is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, user.Send(HttpMethod.Get, "api/niveles2?idPais=99").StatusCode);
        }
    }
}
