// Stands in for the cloud-control (bulletin) web service: returns the namespaces the request asks for from Data/bulletins.json.
using System.Text.Json.Nodes;

namespace Server
{
    public class BulletinService
    {
        private readonly string mFile;

        public BulletinService(string dataPath)
        {
            mFile = Path.Combine(dataPath, "bulletins.json");
        }

        public void Map(WebApplication app)
        {
            app.MapPost("/api/cloudcontrol/config", async (HttpRequest request) => Config(await ServerRequest.ReadJson(request)));
        }

        private IResult Config(JsonObject body)
        {
            JsonArray namespaces = body?["namespaces"] as JsonArray;
            if (namespaces == null)
            {
                return ServerRequest.Json(200, new JsonObject { ["result"] = new JsonObject { ["code"] = "400", ["message"] = "namespaces missing" } });
            }
            JsonObject held = JsonNode.Parse(File.ReadAllText(mFile)).AsObject();
            JsonObject data = new JsonObject();
            foreach (JsonNode name in namespaces)
            {
                if (name != null && held[(string)name] != null)
                {
                    data[(string)name] = held[(string)name].DeepClone();
                }
            }
            JsonObject result = new JsonObject { ["code"] = "0", ["message"] = "success" };
            return ServerRequest.Json(200, new JsonObject { ["result"] = result, ["data"] = data });
        }
    }
}
