// Stand-in for the WHMCS billing API (billing is not rebuilt here). It answers the three actions that the API's
// WHMCSRepository calls: GetClientsDetails (by email), GetClientsProducts (by clientid) and, on the extended URL,
// GetOrderAddons (by orderid), in the JSON shapes of 001_Services/src/PelsaNex/Models, from what it holds.
// It starts holding nothing, so every user is unpaid. Its own call adds (or replaces) a client with its products
// and their order addons; tests and people trying the API by hand use it, nothing else:
//   POST /stand-in/clients {"id": 7, "email": "a@b.c", "products": [{"name": "Matrices Pro", "status": "Active",
//        "pais": "Argentina", "orderid": 70, "addons": [{"name": "Matriz", "qty": 1}]}]}
// A client with no products gets no product list, which WHMCSService.InferStatus reads as inactive.
// Usage: dotnet WhmcsStandIn.dll PORT IDENTIFIER SECRET
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

var port = int.Parse(args[0]);
var identifier = args[1];
var secret = args[2];
var clients = new ConcurrentDictionary<long, JsonNode>();
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"WHMCS stand-in on 127.0.0.1:{port}");

while (true)
{
    var context = await listener.GetContextAsync();
    JsonNode answer;
    try
    {
        answer = Answer(context.Request);
    }
    catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException || e is NullReferenceException)
    {
        answer = Error("Invalid request: " + e.Message);
    }
    var bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
    context.Response.ContentType = "application/json";
    context.Response.ContentLength64 = bytes.Length;
    await context.Response.OutputStream.WriteAsync(bytes);
    context.Response.Close();
}

JsonNode Answer(HttpListenerRequest request)
{
    var path = request.Url.AbsolutePath;
    if (request.HttpMethod == "POST" && path == "/stand-in/clients")
    {
        var client = JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd());
        clients[(long)client["id"]] = client;
        return new JsonObject { ["result"] = "success" };
    }

    var query = request.QueryString;
    if (query["identifier"] != identifier || query["secret"] != secret) return Error("Authentication Failed");
    switch (query["action"])
    {
        case "GetClientsDetails":
            var found = clients.Values.FirstOrDefault(c => string.Equals((string)c["email"], query["email"], StringComparison.OrdinalIgnoreCase));
            if (found == null) return Error("Client Not Found");
            var id = (long)found["id"];
            return new JsonObject
            {
                ["result"] = "success", ["userid"] = id, ["client_id"] = id, ["id"] = id,
                ["uuid"] = $"client-{id}", ["owner_user_id"] = id, ["email"] = (string)found["email"]
            };
        case "GetClientsProducts":
            var products = new JsonArray();
            if (long.TryParse(query["clientid"], out var clientId) && clients.TryGetValue(clientId, out var owner))
            {
                foreach (var product in owner["products"]?.AsArray() ?? new JsonArray())
                {
                    // Each product reuses its order id as service id and order number, with a
                    // fixed registration date and a single Pais option; the WHMCS API returns each
                    // product's own values.
                    products.Add(new JsonObject
                    {
                        ["id"] = (long)product["orderid"], ["clientid"] = clientId, ["orderid"] = (long)product["orderid"],
                        ["ordernumber"] = (long)product["orderid"], ["regdate"] = "2026-01-01",
                        ["name"] = (string)product["name"], ["translated_name"] = (string)product["name"],
                        ["status"] = (string)product["status"],
                        ["configoptions"] = new JsonObject
                        {
                            ["configoption"] = new JsonArray(new JsonObject
                            {
                                ["id"] = 1, ["option"] = "Pais", ["type"] = "dropdown", ["value"] = (string)product["pais"]
                            })
                        }
                    });
                }
            }
            return new JsonObject
            {
                ["result"] = "success", ["clientid"] = query["clientid"], ["totalresults"] = products.Count,
                ["products"] = products.Count == 0 ? new JsonObject() : new JsonObject { ["product"] = products }
            };
        case "GetOrderAddons":
            var addons = new JsonArray();
            foreach (var client in clients.Values)
            {
                foreach (var product in (client["products"]?.AsArray() ?? new JsonArray()).Where(p => p["orderid"].ToString() == query["orderid"]))
                {
                    foreach (var addon in product["addons"]?.AsArray() ?? new JsonArray())
                    {
                        addons.Add(new JsonObject
                        {
                            ["id"] = addons.Count + 1, ["orderid"] = (long)product["orderid"], ["addonid"] = addons.Count + 1,
                            ["userid"] = (long)client["id"], ["qty"] = (int)addon["qty"], ["name"] = (string)addon["name"],
                            ["status"] = "Active"
                        });
                    }
                }
            }
            return new JsonObject { ["result"] = "success", ["status"] = "success", ["message"] = "", ["data"] = addons };
        default:
            return Error("Command Not Found");
    }
}

JsonNode Error(string message) => new JsonObject { ["result"] = "error", ["message"] = message };
