/*
 * Tests the norms imported into a matrix, their obligations and their attachments. xUnit builds a
 * new instance for every test, so each test runs the constructor and gets its own user, plant and
 * matrix. An import needs the plant's municipalities set first: SetMunicipalities does this, and
 * Imported wraps it by setting them, importing one norm under Residuos and returning the single
 * row's IDNormaMatriz. Norms and obligations are soft-deleted and stay listed with Eliminado=1,
 * and obligation attachments are stored under the run folder by user subject.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Xunit;

namespace PelsaNex.Tests
{
    // NormasController, run by an active user with a plant in La Plata and Rosario and an environment matrix with
    // the topics Residuos (1) and Efluentes líquidos (2).
    public class NormasTests
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the user exists by the time the
        /// constructor bills it.
        /// </summary>
        private readonly User user = User.Active("Argentina");
        private readonly string plant;
        private readonly string matrix;

        public NormasTests()
        {
            // One extra municipality on the base of 1 makes room for the 2 that SetMunicipalities
            // sets.
            user.Bill(("Argentina", "Active", 0, 1));
            plant = CompanyTests.NewPlant(user, CompanyTests.NewCompany(user));
            matrix = (string)MatrixTests.PostMatrix(user, plant, "1").Json()["IDMatriz"];
            // Topics 1 and 2 are chosen here because each import names a topic of this matrix.
            user.Send(HttpMethod.Post, "api/planta-temas", new { IDPlanta = plant, IDMatriz = matrix, IDTema = new[] { "1", "2" } }).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Posts a base norm and a topic into this matrix, or into another one when into is given,
        /// and returns the reply unchecked so that failures can be asserted.
        /// </summary>
        private HttpResponseMessage Import(string norma, string tema, string into = null) =>
            user.Send(HttpMethod.Post, "api/matrices/" + (into ?? matrix) + "/normas", new { IDNormaBase = norma, IDTema = tema });

        private void SetMunicipalities()
        {
            // La Plata (1) and Rosario (7); EnsureSuccessStatusCode stops the test if either is
            // refused.
            foreach (var municipio in new[] { "1", "7" })
                user.Send(HttpMethod.Post, "api/plantas/" + plant + "/alcance", new { IDMunicipio = municipio, IDPais = "1" }).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Page=1 is always sent, so any extra query must begin with &amp;.
        /// </summary>
        private Newtonsoft.Json.Linq.JToken Normas(string query = "") => user.Send(HttpMethod.Get, "api/matrices/" + matrix + "/normas?Page=1" + query).Json();

        private string Imported(string norma)
        {
            SetMunicipalities();
            Import(norma, "1").EnsureSuccessStatusCode();
            // Single throws unless exactly one norm is listed, so callers must start from an empty
            // matrix.
            return (string)Normas()["Data"].Single()["IDNormaMatriz"];
        }

        [Fact]
        public void ImportTakesTheScopesOfThePlantsMunicipalities()
        {
            // With no municipalities on the plant, the import fails with 400.
            var failed = Import("1", "1");
            Assert.Equal(HttpStatusCode.BadRequest, failed.StatusCode);
            Assert.StartsWith("Import failed", (string)failed.Json()["Message"]);

            SetMunicipalities();
            // Norm 4 is imported under topic 2 and the others under topic 1.
            foreach (var norma in new[] { "1", "3", "4" }) Assert.Equal("OK", (string)Import(norma, norma == "4" ? "2" : "1").Json());
            // Importing norm 1 again answers OK but adds no second row, as the three expected
            // names show.
            Assert.Equal("OK", (string)Import("1", "1").Json());
            // Norm 6 is accepted, yet it does not appear in the list below.
            Assert.Equal("OK", (string)Import("6", "1").Json());

            // National law once; the Buenos Aires law for La Plata's province; the Rosario ordinance; nothing of Spain.
            var normas = Normas()["Data"];
            // Five OK imports give three rows, ordered national, provincial and then municipal.
            Assert.Equal(new[] { "Ley 24.051", "Ley 11.720", "Ordenanza 7.969" }, normas.Select(x => (string)x["Norma"]));
            Assert.Equal(new[] { "Nacional", "Provincial", "Municipal" }, normas.Select(x => (string)x["Alcance"]));
            // The national law carries 2 obligations, the same count that
            // ObligationsKeepWhatIsNotSent reads.
            Assert.Equal(2, (int)normas[0]["ObligacionesCant"]);

            var other = User.Active("Argentina");
            // Another user cannot import into this matrix (400), and listing its norms fails with
            // 500.
            Assert.Equal(HttpStatusCode.BadRequest, other.Send(HttpMethod.Post, "api/matrices/" + matrix + "/normas", new { IDNormaBase = "2", IDTema = "2" }).StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, other.Send(HttpMethod.Get, "api/matrices/" + matrix + "/normas?Page=1").StatusCode);
        }

        [Fact]
        public void NormasAreFilteredPagedAndGrouped()
        {
            SetMunicipalities();
            // Norm 2 goes under topic 2, and norms 1 and 3 under topic 1.
            foreach (var norma in new[] { "1", "2", "3" }) Import(norma, norma == "2" ? "2" : "1").EnsureSuccessStatusCode();

            var buenosAires = Api.Send(HttpMethod.Post, "api/level2", body: new { Pais = "Argentina" }).Json().First(x => (string)x["Nombre"] == "Buenos Aires");
            // The province filter takes the opaque level-2 id, escaped, and keeps only the Buenos
            // Aires law.
            Assert.Equal("Ley 11.720", (string)Normas("&IDProvincia=" + Uri.EscapeDataString((string)buenosAires["Id"]))["Data"].Single()["Norma"]);
            // Topic 2 holds only norm 2, Ley 25.675.
            Assert.Equal("Ley 25.675", (string)Normas("&IDTema=2")["Data"].Single()["Norma"]);
            // Three results at 2 per page give a PageTotal of 2 with 1 row on page 2; page 3, past
            // the end, fails with 500.
            var page = user.Send(HttpMethod.Get, "api/matrices/" + matrix + "/normas?Page=2&PageSize=2").Json();
            Assert.Equal(3, (int)page["TotalResults"]);
            Assert.Equal(2, (int)page["PageTotal"]);
            Assert.Single(page["Data"]);
            Assert.Equal(HttpStatusCode.InternalServerError, user.Send(HttpMethod.Get, "api/matrices/" + matrix + "/normas?Page=3&PageSize=2").StatusCode);

            // There is one group per pair of scope and topic, in the asserted order, and the
            // provincial group carries its province.
            var groups = user.Send(HttpMethod.Get, "api/matrices/" + matrix + "/normas/grupos?Page=1").Json()["Data"];
            Assert.Equal(new[] { "Nacional/Efluentes líquidos", "Nacional/Residuos", "Provincial/Residuos" },
                groups.Select(x => (string)x["Alcance"] + "/" + (string)x["Tema"]));
            Assert.Equal("Buenos Aires", (string)groups[2]["Provincia"]);
        }

        [Fact]
        public void ANormLeavesTheMatrix()
        {
            var id = Imported("1");
            // Delete answers OK and hides the norm from the default list, while Eliminado=1 still
            // lists it under the same id.
            Assert.Equal("OK", (string)user.Send(HttpMethod.Delete, "api/norma-matriz/" + id).Json());
            Assert.Empty(Normas()["Data"]);
            Assert.Equal(id, (string)Normas("&Eliminado=1")["Data"].Single()["IDNormaMatriz"]);
        }

        [Fact]
        public void ObligationsKeepWhatIsNotSent()
        {
            var id = Imported("1");
            var obligations = user.Send(HttpMethod.Get, "api/norma-matriz/" + id + "/obligaciones?Page=1").Json();
            // Norm 1 brings 2 obligations.
            Assert.Equal(2, (int)obligations["TotalResults"]);
            var first = (string)obligations["Data"][0]["IDObligacion"];
            var path = "api/norma-matriz/" + id + "/obligaciones/" + first;

            // The two PATCH calls send different fields, and the second reply still holds the
            // Observaciones and Archivo from the first.
            user.Send(new HttpMethod("PATCH"), path, new { Observaciones = "Inscripta", Archivo = true }).EnsureSuccessStatusCode();
            var patched = user.Send(new HttpMethod("PATCH"), path, new { Verificaciones = "Anual" }).Json();
            Assert.Equal("Inscripta", (string)patched["Observaciones"]);
            Assert.Equal("Anual", (string)patched["Verificaciones"]);
            Assert.True((bool)patched["Archivo"]);
            // Another user patching this obligation gets 400.
            Assert.Equal(HttpStatusCode.BadRequest, User.Active("Argentina").Send(new HttpMethod("PATCH"), path, new { Verificaciones = "x" }).StatusCode);

            Assert.Equal("OK", (string)user.Send(HttpMethod.Delete, path).Json());
            // Deleting leaves 1 active obligation, and the deleted one is listed with Eliminado=1.
            Assert.Equal(1, (int)user.Send(HttpMethod.Get, "api/norma-matriz/" + id + "/obligaciones?Page=1").Json()["TotalResults"]);
            Assert.Equal(first, (string)user.Send(HttpMethod.Get, "api/norma-matriz/" + id + "/obligaciones?Eliminado=1").Json()["Data"].Single()["IDObligacion"]);
        }

        [Fact]
        public void AttachmentsOfNormsAndObligations()
        {
            var id = Imported("1");
            // The norm's own attachment is read from adjuntos-normas under the run folder, and the
            // test expects the file named after base norm 1.
            Directory.CreateDirectory(Path.Combine(Api.RunFolder, "adjuntos-normas"));
            File.WriteAllText(Path.Combine(Api.RunFolder, "adjuntos-normas", "1.pdf"), "%PDF-1.4 Ley 24.051");
            Assert.Equal("%PDF-1.4 Ley 24.051", user.Send(HttpMethod.Get, "api/norma-matriz/" + id + "/adjunto").Text());
            // The token is accepted as a query parameter when no Authorization header is sent.
            Assert.Equal("%PDF-1.4 Ley 24.051", Api.Send(HttpMethod.Get, "api/norma-matriz/" + id + "/adjunto?token=" + user.Token).Text());

            var obligation = (string)user.Send(HttpMethod.Get, "api/norma-matriz/" + id + "/obligaciones?Page=1").Json()["Data"][0]["IDObligacion"];
            var path = "api/norma-matriz/" + id + "/obligaciones/" + obligation + "/adjunto";
            string Message(HttpResponseMessage r) => (string)r.Json()["Message"];
            // An empty multipart form lacks the file part.
            Assert.Equal("Missing parameter 'file'", Message(user.Send(HttpMethod.Post, path, new MultipartFormDataContent())));
            // The .txt extension is refused.
            Assert.StartsWith("Invalid file extension '.txt'", Message(user.Send(HttpMethod.Post, path, Api.File("acta.txt", Encoding.UTF8.GetBytes("x")))));
            // 5 * 1024 * 1024 + 1 is 5,242,881 bytes, one byte past 5 MiB, and it is refused as
            // too large.
            Assert.StartsWith("File size is too large", Message(user.Send(HttpMethod.Post, path, Api.File("acta.pdf", new byte[5 * 1024 * 1024 + 1]))));
            var other = User.Active("Argentina");
            // Another user's upload to this obligation gets 400.
            Assert.Equal(HttpStatusCode.BadRequest, other.Send(HttpMethod.Post, path, Api.File("acta.pdf", Encoding.UTF8.GetBytes("%PDF other"))).StatusCode);

            Assert.Equal("OK", (string)user.Send(HttpMethod.Post, path, Api.File("acta.pdf", Encoding.UTF8.GetBytes("%PDF-1.4 acta"))).Json());
            // The upload is saved under the run folder as
            // adjuntos/subject/normId-obligationId.pdf.
            Assert.True(File.Exists(Path.Combine(Api.RunFolder, "adjuntos", user.Subject, id + "-" + obligation + ".pdf")));
            Assert.Equal("%PDF-1.4 acta", user.Send(HttpMethod.Get, path).Text());
            Assert.Equal("OK", (string)user.Send(HttpMethod.Delete, path).Json());
            // After the delete, reading the attachment answers with a message instead of the file.
            Assert.Equal("Unable to get file", Message(user.Send(HttpMethod.Get, path)));
        }
    }
}
