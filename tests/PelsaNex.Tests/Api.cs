using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

// One front end at a time: the tests share the hosted API and its database.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PelsaNex.Tests
{
    // Calls the API that run.sh serves, as its front end does.
    public static class Api
    {
        /// <summary>
        /// NormasTests writes files here for the API to serve and checks files the API writes here,
        /// so this must be the API's run folder.
        /// </summary>
        public const string RunFolder = "/tmp/matricespro";
        /// <summary>
        /// One client shared by all tests; paths are relative to this base.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };

        // A bearer token is any JWT whose subject is the user (the API does not check signatures).
        public static string Token(string subject, string id = null)
        {
            // Base64url with the padding stripped, the way JWT segments are written.
            string Part(object o) => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // Header alg none and an empty signature segment. jti falls back to the subject when
            // no id is given.
            return Part(new { alg = "none", typ = "JWT" }) + "." + Part(new { sub = subject, jti = id ?? subject }) + ".";
        }

        /// <summary>
        /// Blocks until the response arrives. A null token sends no Authorization header, which the
        /// 401 checks rely on.
        /// </summary>
        public static HttpResponseMessage Send(HttpMethod method, string path, string token = null, object body = null, string subEmail = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (token != null) request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (subEmail != null) request.Headers.Add("Sub-Email", subEmail);
            // Ready-made HttpContent, such as a multipart form, is sent as is. Anything else is
            // serialised as JSON.
            if (body != null) request.Content = body as HttpContent ?? new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return client.SendAsync(request).Result;
        }

        // A multipart form with one file, as a browser uploads it.
        public static HttpContent File(string name, byte[] bytes) =>
            new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", name } };

        public static string Text(this HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

        /// <summary>
        /// Throws when the body is not JSON, so file downloads use Text.
        /// </summary>
        public static JToken Json(this HttpResponseMessage response) => JToken.Parse(response.Text());
    }
}
