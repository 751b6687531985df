// Stand-in for the ad platform: answers JSON-RPC 2.0 at /social/api/jsonrpc/v2.03 on 127.0.0.1,
// computing each answer from the request and the ads of its data file. The SDK keeps its fixed
// URLs and reaches it as its http_proxy.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace AdServer
{
    public sealed class AdServer : IAsyncDisposable
    {
        private readonly WebApplication app;
        private readonly JsonObject data;

        private AdServer(WebApplication app, JsonObject data)
        {
            this.app = app;
            this.data = data;
        }

        public string Url { get; private set; }

        public static async Task<AdServer> StartAsync(string dataFile = null, int port = 0)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var server = new AdServer(app, JsonNode.Parse(File.ReadAllText(string.IsNullOrEmpty(dataFile) ? Path.Combine(AppContext.BaseDirectory, "ads.json") : dataFile)).AsObject());
            app.Urls.Add("http://127.0.0.1:" + port);
            app.MapPost("/social/api/jsonrpc/v2.03", server.Handle);
            await app.StartAsync();
            server.Url = app.Urls.First();
            return server;
        }

        public Task WaitForShutdownAsync()
        {
            return app.WaitForShutdownAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await app.DisposeAsync();
        }

        private async Task Handle(HttpContext context)
        {
            // The OAuth header must name the app's consumer key.
            var key = Regex.Match(context.Request.Headers.Authorization.ToString(), "^OAuth .*oauth_consumer_key=\"([^\"]*)\"");
            if (!key.Success || Uri.UnescapeDataString(key.Groups[1].Value) != (string)data["consumerKey"])
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            var request = JsonNode.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync()).AsObject();
            var response = new JsonObject { ["jsonrpc"] = "2.0", ["id"] = request["id"]?.DeepClone() };
            try
            {
                response["result"] = Answer((string)request["method"], request["params"]?.AsObject() ?? new JsonObject());
            }
            catch (ArgumentException e)
            {
                response["error"] = new JsonObject { ["code"] = -32602, ["message"] = e.Message };
            }
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(response.ToJsonString());
        }

        private JsonNode Answer(string method, JsonObject param)
        {
            switch (method)
            {
                case "promotion.get":
                    return new JsonObject { ["entry"] = new JsonArray(Entries(param).ToArray()) };
                case "promotionCount.get":
                    return new JsonObject { ["count"] = Ads("offerWall", (string)param["frameId"]).Count() };
                case "promotion.fireClick":
                    var ad = data["ads"].AsArray().FirstOrDefault(a => (string)a["id"] == (string)param["adId"] && (string)param["adId"] != null);
                    return ad == null ? throw new ArgumentException("Unknown ad: " + param["adId"]) : new JsonObject { ["url"] = (string)ad["url"] };
                default:
                    throw new ArgumentException("Unknown method: " + method);
            }
        }

        // data: for each requested frame slot, the next ad of that frame from startIndex on;
        // textDialog: the frame's first ad.
        private IEnumerable<JsonNode> Entries(JsonObject param)
        {
            switch ((string)param["adType"])
            {
                case "data":
                    int startIndex = (int)param["startIndex"];
                    var taken = new Dictionary<string, int>();
                    foreach (string frame in param["frameId"].AsArray().Select(f => (string)f).Take((int)param["count"]))
                    {
                        taken[frame] = taken.GetValueOrDefault(frame) + 1;
                        var ad = Ads("data", frame).Where(a => (int)a["index"] >= startIndex).Skip(taken[frame] - 1).FirstOrDefault();
                        if (ad != null)
                        {
                            yield return Entry(ad);
                        }
                    }
                    break;
                case "textDialog":
                    foreach (var ad in Ads("textDialog", (string)param["frameId"]).Take(1))
                    {
                        yield return Entry(ad);
                    }
                    break;
                default:
                    throw new ArgumentException("Unknown adType: " + param["adType"]);
            }
        }

        private IEnumerable<JsonNode> Ads(string adType, string frameId)
        {
            return data["ads"].AsArray()
                .Where(a => (string)a["adType"] == adType && (string)a["frameId"] == frameId)
                .OrderBy(a => (int)a["index"]);
        }

        // What the SDK sees of an ad: all but its type and click URL.
        private static JsonObject Entry(JsonNode ad)
        {
            var entry = ad.DeepClone().AsObject();
            entry.Remove("adType");
            entry.Remove("url");
            return entry;
        }
    }
}
