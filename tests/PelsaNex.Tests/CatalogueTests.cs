/*
 * Calls the public catalogue routes without a token and checks countries, norm types, scopes, the
 * level hierarchy and issuing bodies against the seeded data. Level lists come from POST bodies
 * that name each parent level by its text. The ids they return are opaque strings, which other
 * routes take back escaped in a query string.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace PelsaNex.Tests
{
    // BasicDataController: the public catalogue, no token.
    public class CatalogueTests
    {
        /// <summary>
        /// Posts the parent level names to api/level2, level3 or level4 and casts the reply to an
        /// array; a reply that is not an array makes the cast throw.
        /// </summary>
        private static JArray Level(string level, object body) => (JArray)Api.Send(HttpMethod.Post, "api/" + level, body: body).Json();

        private static string[] Names(JToken list) => list.Select(x => (string)x["Nombre"]).ToArray();

        [Fact]
        public void CountriesAreListed()
        {
            var countries = (JArray)Api.Send(HttpMethod.Get, "api/countries").Json();
            Assert.Equal(new[] { "Argentina", "España" }, Names(countries));
            // Countries are listed by name, so España's id "2" sits at index 1.
            Assert.Equal("2", (string)countries[1]["Id"]);
        }

        [Fact]
        public void NormTypesOfACountryArePaged()
        {
            // Pais is sent here as the id string "2", while the level routes take the country
            // name.
            var page = Api.Send(HttpMethod.Post, "api/types", body: new { Pais = "2" }).Json();
            Assert.Equal(1, (int)page["PaginasTotal"]);
            Assert.Contains("Real Decreto", page["Data"].Select(x => (string)x["TipoNorma"]));
            Assert.All(page["Data"], x => Assert.Equal("2", (string)x["IDPais"]));
        }

        [Fact]
        public void ScopesOfACountryNeedItsId()
        {
            var scopes = Api.Send(HttpMethod.Get, "api/alcances?IDPais=1").Json();
            Assert.Equal(new[] { "Nacional", "Regional", "Provincial", "Municipal", "De Otro Tipo", "Corporativo" },
                scopes.Select(x => (string)x["Alcance"]));

            var missing = Api.Send(HttpMethod.Get, "api/alcances");
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            // The reply for a missing country is a bare JSON string, not an object with a Message.
            Assert.Equal("Faltan el dato Nombre Pais", (string)missing.Json());
        }

        [Fact]
        public void LevelsFollowTheNamesAndHideTheirIds()
        {
            var regions = Level("level2", new { Pais = "España" });
            Assert.Equal(new[] { "Andalucía", "Cataluña", "Comunidad de Madrid" }, Names(regions));
            // No level-2 Id parses as an integer, so these differ from the plain numeric ids that
            // the authenticated level routes use.
            Assert.All(regions, x => Assert.False(int.TryParse((string)x["Id"], out _)));
            Assert.Equal(new[] { "Málaga", "Sevilla" }, Names(Level("level3", new { Pais = "España", Level2 = "Andalucía" })));
            Assert.Equal(new[] { "Dos Hermanas", "Sevilla" }, Names(Level("level4", new { Pais = "España", Level2 = "Andalucía", Level3 = "Sevilla" })));

            // A country of 3 levels: provinces, then municipalities, and no level 4.
            Assert.Equal(new[] { "Buenos Aires", "Córdoba", "Santa Fe" }, Names(Level("level2", new { Pais = "Argentina" })));
            Assert.Equal(new[] { "Córdoba", "Río Cuarto", "Villa María" }, Names(Level("level3", new { Pais = "Argentina", Level2 = "Córdoba" })));
            // Córdoba names both a province and a municipality here; level 4 under it comes back
            // as an empty list, not an error.
            Assert.Empty(Level("level4", new { Pais = "Argentina", Level2 = "Córdoba", Level3 = "Córdoba" }));
        }

        [Fact]
        public void IssuingBodiesOfAScopeTakePlainOrEncryptedIds()
        {
            var national = Api.Send(HttpMethod.Get, "api/autoridad-aplicacion?IDAlcance=1&IDPais=1").Json();
            Assert.Equal(new[] { "Ministerio de Ambiente y Desarrollo Sostenible", "Superintendencia de Riesgos del Trabajo" }, Names(national));

            var buenosAires = Level("level2", new { Pais = "Argentina" }).First(x => (string)x["Nombre"] == "Buenos Aires");
            // IDAlcance and IDPais are plain numbers, while IDProvincia is the opaque level-2 id,
            // escaped for the query string; scope 3 is Provincial in the order checked above.
            var provincial = Api.Send(HttpMethod.Get, "api/autoridad-aplicacion?IDAlcance=3&IDPais=1&IDProvincia="
                + Uri.EscapeDataString((string)buenosAires["Id"])).Json();
            Assert.Equal("MAPBA", (string)provincial.Single()["Abreviatura"]);
        }
    }
}
