/*
 * Covers matrix types, matrices, topics and the topics chosen for a matrix, all as active users.
 * PostMatrix builds the create body used here and in NormasTests, with dates in month-day-year
 * form. The matrix test walks the plan limit: this user takes 2 matrices, a third is refused, and
 * deleting one frees room again. Chosen topics are soft-deleted, so they stay listed with
 * Eliminado=1 and can be chosen again.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace PelsaNex.Tests
{
    // MatrizController, TemasController and PlantaTemasController, run by an active user.
    public class MatrixTests
    {
        /// <summary>
        /// IDTipoMatriz and IDPais go as strings; the assertion below reads FechaInicio
        /// "01-15-2026" as 15 January 2026.
        /// </summary>
        public static HttpResponseMessage PostMatrix(User user, string plant, string type, string country = "1") =>
            user.Send(HttpMethod.Post, "api/matrices", new { IDPlanta = plant, IDTipoMatriz = type, IDPais = country, FechaInicio = "01-15-2026", FechaCierre = "12-31-2026" });

        [Fact]
        public void MatrixTypesArePaged()
        {
            var page = User.Active("Argentina").Send(HttpMethod.Get, "api/tipo-matrices?PaginaResultados=2").Json();
            // A page size of 2 gives 2 pages, so there are 3 or 4 types; the first page holds
            // Ambiente and Seguridad e Higiene.
            Assert.Equal(2, (int)page["PaginasTotal"]);
            Assert.Equal(new[] { "Ambiente", "Seguridad e Higiene" }, page["Data"].Select(x => (string)x["TipoMatriz"]));
        }

        [Fact]
        public void MatricesOfThePlantsFollowThePlan()
        {
            var user = User.Active("Argentina");
            var plant = CompanyTests.NewPlant(user, CompanyTests.NewCompany(user));
            var created = PostMatrix(user, plant, "1").Json();
            var id = (string)created["IDMatriz"];
            Assert.Equal(new DateTime(2026, 1, 15), (DateTime)created["FechaInicio"]);

            // A second matrix of the same type on the same plant is refused with a message.
            Assert.Equal("This 'matriz' already exists", (string)PostMatrix(user, plant, "1").Json()["Message"]);
            // Without IDTipoMatriz the body fails validation under Errors.IDTipoMatriz; with no
            // body at all the answer is also 400.
            var missing = user.Send(HttpMethod.Post, "api/matrices", new { IDPlanta = plant, IDPais = "1", FechaInicio = "01-15-2026" });
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            Assert.NotNull(missing.Json()["Errors"]["IDTipoMatriz"]);
            Assert.Equal(HttpStatusCode.BadRequest, user.Send(HttpMethod.Post, "api/matrices").StatusCode);
            var other = User.Active("Argentina");
            // Another user may not add a matrix to this plant, even of a type not used on it yet.
            Assert.Equal(HttpStatusCode.BadRequest, PostMatrix(other, plant, "2").StatusCode);

            PostMatrix(user, plant, "2").EnsureSuccessStatusCode();
            // Two matrices fill this user's plan, so type 3 is refused with 401.
            var limit = PostMatrix(user, plant, "3");
            Assert.Equal(HttpStatusCode.Unauthorized, limit.StatusCode);
            Assert.Equal("Your plan has reached its limit", (string)limit.Json()["Message"]);

            var list = user.Send(HttpMethod.Get, "api/matrices?IDTipoMatriz=2").Json()["Data"];
            // The type filter keeps only the type-2 matrix.
            Assert.Equal("2", (string)list.Single()["IDTipoMatriz"]);
            Assert.Equal(2, user.Send(HttpMethod.Get, "api/matrices").Json()["Data"].Count());
            Assert.Empty(other.Send(HttpMethod.Get, "api/matrices").Json()["Data"]);

            // PATCH accepts an ISO date and leaves FechaInicio unchanged.
            var patched = user.Send(new HttpMethod("PATCH"), "api/matrices/" + id, new { FechaCierre = "2027-06-30" }).Json();
            Assert.Equal(new DateTime(2027, 6, 30), (DateTime)patched["FechaCierre"]);
            Assert.Equal(new DateTime(2026, 1, 15), (DateTime)user.Send(HttpMethod.Get, "api/matrices/" + id).Json()["FechaInicio"]);

            Assert.Equal(HttpStatusCode.NoContent, user.Send(HttpMethod.Delete, "api/matrices/" + id).StatusCode);
            var gone = user.Send(HttpMethod.Get, "api/matrices/" + id);
            Assert.Equal(HttpStatusCode.NotFound, gone.StatusCode);
            // A second delete of the same matrix gives 404.
            Assert.Equal(HttpStatusCode.NotFound, user.Send(HttpMethod.Delete, "api/matrices/" + id).StatusCode);
            Assert.StartsWith("Unable to find the resource Matriz", (string)gone.Json()["Message"]);
            // Type 3 now succeeds, so a deleted matrix no longer counts against the limit.
            PostMatrix(user, plant, "3").EnsureSuccessStatusCode();
        }

        [Fact]
        public void TopicsNeedTheCountryAndMatrixType()
        {
            var user = User.Active("España");
            var topics = user.Send(HttpMethod.Get, "api/temas?IDPais=2&IDTipoMatriz=1").Json()["Data"];
            // Spain's environment topics, in this order.
            Assert.Equal(new[] { "Residuos", "Aguas", "Atmósfera" }, topics.Select(x => (string)x["Tema"]));
            var missing = user.Send(HttpMethod.Get, "api/temas?IDPais=2");
            Assert.Equal(HttpStatusCode.BadRequest, missing.StatusCode);
            // The message names both parameters even when only IDTipoMatriz is missing.
            Assert.Equal("Missing parameters 'IDPais' and 'IDTipoMatriz'", (string)missing.Json()["Message"]);
        }

        [Fact]
        public void TopicsChosenForAMatrix()
        {
            var user = User.Active("Argentina");
            var plant = CompanyTests.NewPlant(user, CompanyTests.NewCompany(user));
            var matrix = (string)PostMatrix(user, plant, "1").Json()["IDMatriz"];

            // IDTema may be an array or a single string; both answer the bare JSON string OK.
            Assert.Equal("OK", (string)user.Send(HttpMethod.Post, "api/planta-temas", new { IDPlanta = plant, IDMatriz = matrix, IDTema = new[] { "1", "2" } }).Json());
            Assert.Equal("OK", (string)user.Send(HttpMethod.Post, "api/planta-temas", new { IDPlanta = plant, IDMatriz = matrix, IDTema = "3" }).Json());
            // Topic 4 fails with a 500 for this matrix.
            Assert.Equal(HttpStatusCode.InternalServerError, user.Send(HttpMethod.Post, "api/planta-temas", new { IDPlanta = plant, IDMatriz = matrix, IDTema = "4" }).StatusCode);

            var chosen = user.Send(HttpMethod.Get, "api/planta-temas?IDPlanta=" + plant + "&IDMatriz=" + matrix).Json()["Data"];
            // For Argentina, topics 1 to 3 are Residuos, Efluentes líquidos and Emisiones
            // gaseosas, so the same ids name different topics than in Spain.
            Assert.Equal(new[] { "Residuos", "Efluentes líquidos", "Emisiones gaseosas" }, chosen.Select(x => (string)x["Tema"]));
            // Three chosen topics at 2 per page make 2 pages, and TemasActivos counts the same
            // three.
            Assert.Equal(2, (int)user.Send(HttpMethod.Get, "api/plantas/" + plant + "/temas?PaginaResultados=2").Json()["PaginasTotal"]);
            Assert.Equal(3, (int)user.Send(HttpMethod.Get, "api/matrices").Json()["Data"].Single()["TemasActivos"]);
            // Without IDPlanta the list route answers with a message instead of data.
            Assert.Equal("Missing parameters 'IDPlanta'", (string)user.Send(HttpMethod.Get, "api/planta-temas").Json()["Message"]);

            var first = (string)chosen[0]["IDPlantaTema"];
            // Each choice has its own IDPlantaTema, separate from its IDTema.
            Assert.Equal("1", (string)user.Send(HttpMethod.Get, "api/planta-temas/" + first).Json()["IDTema"]);
            // Another user gets 404 for the same choice.
            Assert.Equal(HttpStatusCode.NotFound, User.Active("Argentina").Send(HttpMethod.Get, "api/planta-temas/" + first).StatusCode);
            Assert.Equal("OK", (string)user.Send(HttpMethod.Delete, "api/planta-temas/" + first).Json());
            Assert.Equal(HttpStatusCode.NotFound, user.Send(HttpMethod.Get, "api/planta-temas/" + first).StatusCode);
            foreach (var method in new[] { HttpMethod.Get, HttpMethod.Delete })
                Assert.Equal("Input string was not in a correct format.", (string)user.Send(method, "api/planta-temas/x").Json()["Message"]);
            // Deleting drops the active count to 2, and the deleted choice is listed only with
            // Eliminado=1.
            Assert.Equal(2, (int)user.Send(HttpMethod.Get, "api/matrices").Json()["Data"].Single()["TemasActivos"]);
            Assert.Equal("Residuos", (string)user.Send(HttpMethod.Get, "api/planta-temas?Eliminado=1&IDPlanta=" + plant).Json()["Data"].Single()["Tema"]);
            // A deleted topic can be chosen again, and here IDTema is sent as a JSON number
            // instead of a string.
            Assert.Equal("OK", (string)user.Send(HttpMethod.Post, "api/planta-temas", new { IDPlanta = plant, IDMatriz = matrix, IDTema = 1 }).Json());
        }
    }
}
