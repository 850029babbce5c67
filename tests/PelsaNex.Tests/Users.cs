using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace PelsaNex.Tests
{
    // A user as the front end makes one: billing client (through the billing stand-in's own call), activation,
    // then the status sync that gives access to the paid countries.
    public class User
    {
        /// <summary>
        /// The first user gets ClientId 101; Interlocked keeps ids distinct when facts run in
        /// parallel.
        /// </summary>
        private static int next = 100;
        private static readonly HttpClient billing = new HttpClient();

        public long ClientId { get; } = Interlocked.Increment(ref next);
        public string Subject => "user-" + ClientId;
        public string Email => Subject + "@example.com";
        public string Token => Api.Token(Subject, ClientId.ToString());

        // Products of "Matrices Pro" by country: (country, status, Matriz addon qty, Municipio addon qty).
        public User Bill(params (string pais, string status, int matrices, int municipios)[] products)
        {
            // Order ids are ClientId * 10 + index, so client 101 has products 1010, 1011 and so
            // on.
            var client = new
            {
                id = ClientId,
                email = Email,
                products = products.Select((p, i) => new
                {
                    name = "Matrices Pro", status = p.status, pais = p.pais, orderid = ClientId * 10 + i,
                    addons = new[] { new { name = "Matriz", qty = p.matrices }, new { name = "Municipio", qty = p.municipios } }
                })
            };
            var content = new StringContent(JsonConvert.SerializeObject(client), Encoding.UTF8, "application/json");
            billing.PostAsync("http://127.0.0.1:8091/stand-in/clients", content).Result.EnsureSuccessStatusCode();
            return this;
        }

        public HttpResponseMessage Sync() => Api.Send(HttpMethod.Post, "api/user-status", Token, new { Email });

        public HttpResponseMessage Send(HttpMethod method, string path, object body = null) => Api.Send(method, path, Token, body, Email);

        // An active user of these countries (each paid with no addons).
        public static User Active(params string[] countries)
        {
            var user = new User().Bill(countries.Select(c => (c, "Active", 0, 0)).ToArray());
            // Activation must come before Sync; the status sync only grants countries to an
            // activated user.
            Api.Send(HttpMethod.Post, "api/user-activation", user.Token,
                new { user_id = "", email = user.Email, first_name = "Ana", last_name = "Gil", uuid = user.Subject }).EnsureSuccessStatusCode();
            user.Sync().EnsureSuccessStatusCode();
            return user;
        }
    }
}
