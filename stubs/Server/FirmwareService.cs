// Stands in for the firmware web service: the API lookup, version list, release config and module downloads, built at request time from Data/firmware (sizes and MD5 read from the files).
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Server
{
    public class FirmwareService
    {
        private readonly string mFolder;
        private readonly AccountService mAccounts;

        public FirmwareService(string dataPath, AccountService accounts)
        {
            mFolder = Path.Combine(dataPath, "firmware");
            mAccounts = accounts;
        }

        public void Map(WebApplication app)
        {
            app.MapPost("/loadconfig/geturl", (HttpRequest request) => Apis(request));
            app.MapPost("/getfile/getallfile", async (HttpRequest request) => VersionList(await ServerRequest.ReadFields(request)));
            app.MapPost("/getfile/download", async (HttpRequest request) => Config(await ServerRequest.ReadFields(request)));
            app.MapPost("/getfile/firmware", async (HttpContext context, HttpRequest request) => await Module(context, await ServerRequest.ReadFields(request)));
        }

        /// <summary>
        /// The endpoints are on this same server, under the address the request came to.
        /// </summary>
        private IResult Apis(HttpRequest request)
        {
            string host = request.Scheme + "://" + request.Host;
            JsonObject apis = new JsonObject
            {
                ["config"] = host + "/getfile/download",
                ["firm"] = host + "/getfile/firmware",
                ["allfile"] = host + "/getfile/getallfile"
            };
            return ServerRequest.Json(200, new JsonObject { ["apis"] = apis });
        }

        /// <summary>
        /// Each release of the product, with its note in the language asked for (URL-escaped, as the app unescapes it).
        /// </summary>
        private IResult VersionList(Dictionary<string, string> fields)
        {
            if (mAccounts.UserOfToken(ServerRequest.Field(fields, "token")) == null)
            {
                return NotSignedIn();
            }
            string language = ServerRequest.Field(fields, "lan") ?? "en";
            JsonArray list = new JsonArray();
            foreach (JsonNode release in Releases().Where(r => (string)r["product_id"] == ServerRequest.Field(fields, "product_id")))
            {
                JsonObject note = new JsonObject();
                if (release["release_note"]?[language] != null)
                {
                    note[language] = Uri.EscapeDataString((string)release["release_note"][language]);
                }
                list.Add(new JsonObject
                {
                    ["product_version"] = (string)release["product_version"],
                    ["flow"] = (string)release["flow"],
                    ["released_time"] = (string)release["released_time"],
                    ["release_note"] = note
                });
            }
            return ServerRequest.Json(200, list);
        }

        /// <summary>
        /// The release's cfg: an XML declaration, then the brirerel document with one module node per file.
        /// </summary>
        private IResult Config(Dictionary<string, string> fields)
        {
            if (mAccounts.UserOfToken(ServerRequest.Field(fields, "token")) == null)
            {
                return NotSignedIn();
            }
            JsonNode release = FindRelease(fields);
            if (release == null)
            {
                return Results.NotFound("no such release");
            }
            XElement releaseNode = new XElement("release", new XAttribute("version", (string)release["product_version"]));
            foreach (string name in new[] { "antirollback", "antirollback_ext", "enforce_ext", "enforce_time", "from", "expire" })
            {
                releaseNode.Add(new XAttribute(name, (string)release[name] ?? ""));
            }
            foreach (JsonNode module in release["modules"].AsArray())
            {
                string path = ModulePath(release, module);
                releaseNode.Add(new XElement("module",
                    new XAttribute("id", (string)module["id"]),
                    new XAttribute("version", (string)module["version"]),
                    new XAttribute("type", (string)module["type"] ?? ""),
                    new XAttribute("group", (string)module["group"] ?? ""),
                    new XAttribute("size", new FileInfo(path).Length),
                    new XAttribute("md5", Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(path)))),
                    (string)module["file"]));
            }
            XElement root = new XElement("brirerel",
                new XElement("device", new XAttribute("id", (string)release["device_id"]), new XElement("firmware", releaseNode)));
            string text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + root.ToString(SaveOptions.DisableFormatting);
            return Results.Text(text, "text/xml");
        }

        /// <summary>
        /// The module file, from the offset of a "Range: bytes=N-" header when one is sent (resumed download).
        /// </summary>
        private async Task<IResult> Module(HttpContext context, Dictionary<string, string> fields)
        {
            if (mAccounts.UserOfToken(ServerRequest.Field(fields, "token")) == null)
            {
                return NotSignedIn();
            }
            JsonNode release = FindRelease(fields);
            JsonNode module = release?["modules"].AsArray().FirstOrDefault(m => (string)m["id"] == ServerRequest.Field(fields, "module_id")
                && (string)m["version"] == ServerRequest.Field(fields, "module_version") && (string)m["file"] == ServerRequest.Field(fields, "filename"));
            if (module == null)
            {
                return Results.NotFound("no such module");
            }
            byte[] bytes = await File.ReadAllBytesAsync(ModulePath(release, module));
            string range = context.Request.Headers.Range.ToString();
            if (!range.StartsWith("bytes="))
            {
                return Results.Bytes(bytes, "application/octet-stream");
            }
            long start;
            if (!long.TryParse(range.Substring(6).Split('-')[0], out start) || start >= bytes.Length)
            {
                context.Response.Headers.ContentRange = "bytes */" + bytes.Length;
                return Results.StatusCode(416);
            }
            context.Response.StatusCode = 206;
            context.Response.Headers.ContentRange = "bytes " + start + "-" + (bytes.Length - 1) + "/" + bytes.Length;
            context.Response.ContentType = "application/octet-stream";
            context.Response.ContentLength = bytes.Length - start;
            await context.Response.Body.WriteAsync(bytes, (int)start, (int)(bytes.Length - start));
            return Results.Empty;
        }

        private JsonNode FindRelease(Dictionary<string, string> fields)
        {
            return Releases().FirstOrDefault(r => (string)r["product_id"] == ServerRequest.Field(fields, "product_id")
                && (string)r["product_version"] == ServerRequest.Field(fields, "product_version"));
        }

        private JsonArray Releases()
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(mFolder, "releases.json"))).AsArray();
        }

        private string ModulePath(JsonNode release, JsonNode module)
        {
            return Path.Combine(mFolder, (string)release["product_id"], (string)release["product_version"], Path.GetFileName((string)module["file"]));
        }

        private static IResult NotSignedIn()
        {
            return ServerRequest.Json(401, new JsonObject { ["code"] = 504, ["message"] = "The token has expired, log in again." });
        }
    }
}
