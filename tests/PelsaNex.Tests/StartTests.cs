/*
 * Checks the API from outside through Api.Send. It covers the ping and version routes, the PDF
 * route that maps a numeric id onto nested folders under the run folder, and the refusal of calls
 * without a token on each listed route.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Xunit;

namespace PelsaNex.Tests
{
    public class StartTests
    {
        [Fact]
        public void PingAndVersionAnswer()
        {
            var ping = Api.Send(HttpMethod.Get, "api/ping");
            Assert.Equal(HttpStatusCode.OK, ping.StatusCode);
            Assert.StartsWith("Pong: ", (string)ping.Json());

            var version = Api.Send(HttpMethod.Get, "api/version");
            // The version answer is a bare JSON string, compared exactly, so any version bump must
            // change this line.
            Assert.Equal("1.0.0.0", (string)version.Json());
        }

        [Fact]
        public void PdfIsReadFromTheFoldersOfItsId()
        {
            // id 8045: file 8045 % 20 = 5, folders 402 % 20 = 2, 20 % 20 = 0, 1 % 20 = 1 (deepest last)
            var normas = Path.Combine(Api.RunFolder, "normas");
            Directory.CreateDirectory(Path.Combine(normas, "1", "0", "2"));
            File.WriteAllText(Path.Combine(normas, "1", "0", "2", "5.pdf"), "%PDF-1.4 norma 8045");
            // For id 67: 67 % 20 = 7 names the file, 67 / 20 = 3 gives folders 3, 0, 0, written
            // deepest last as 0/0/3.
            Directory.CreateDirectory(Path.Combine(normas, "0", "0", "3"));
            File.WriteAllText(Path.Combine(normas, "0", "0", "3", "7.pdf"), "%PDF-1.4 norma 67");

            var first = Api.Send(HttpMethod.Get, "api/pdf?id=8045");
            Assert.Equal(HttpStatusCode.OK, first.StatusCode);
            // The download name is the file's own name, built from id % 20, not from the whole id.
            Assert.Equal("5.pdf", first.Content.Headers.ContentDisposition.FileName);
            Assert.Equal("%PDF-1.4 norma 8045", first.Text());

            var second = Api.Send(HttpMethod.Get, "api/pdf?id=67");
            Assert.Equal("7.pdf", second.Content.Headers.ContentDisposition.FileName);
            Assert.Equal("%PDF-1.4 norma 67", second.Text());

            // Id 68 maps to 0/0/3/8.pdf, which no step wrote, so the request must fail with a 500.
            var missing = Api.Send(HttpMethod.Get, "api/pdf?id=68");
            Assert.Equal(HttpStatusCode.InternalServerError, missing.StatusCode);
        }

        [Theory]
        [InlineData("GET", "api/empresas")]
        [InlineData("GET", "api/plantas")]
        [InlineData("GET", "api/matrices")]
        [InlineData("GET", "api/tipo-matrices")]
        [InlineData("GET", "api/temas")]
        [InlineData("GET", "api/planta-temas")]
        [InlineData("GET", "api/pais")]
        [InlineData("GET", "api/niveles2?idPais=1")]
        [InlineData("GET", "api/user/alcances")]
        [InlineData("POST", "api/user-plan")]
        [InlineData("GET", "api/user-products")]
        [InlineData("GET", "api/matrices/1/normas")]
        public void WithoutTokenEveryControllerAnswersUnauthorized(string method, string path)
        {
            // No token or email is passed here, unlike User.Send, so authentication has nothing to
            // accept.
            var response = Api.Send(new HttpMethod(method), path);
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            // The error body is a JSON object whose Message field carries the same fixed text for
            // every route.
            Assert.Equal("Authentication failed", (string)response.Json()["Message"]);
        }
    }
}
