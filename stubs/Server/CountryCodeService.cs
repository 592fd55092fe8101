// Stands in for the geo-IP web service: the country of the request's address (loopback → the country set in Data/geoip.json); also the app's internet probe.
using System.Net;
using System.Text.Json.Nodes;

namespace Server
{
    public class CountryCodeService
    {
        private readonly JsonObject mLoopbackCountry;

        public CountryCodeService(string dataPath)
        {
            mLoopbackCountry = JsonNode.Parse(File.ReadAllText(Path.Combine(dataPath, "geoip.json")))["loopback"].AsObject();
        }

        public void Map(WebApplication app)
        {
            app.MapGet("/api/v2/geocoder_service/geoip", (HttpContext context) => Lookup(context.Connection.RemoteIpAddress));
        }

        /// <summary>
        /// The server holds no address table, so any other address has no country (status 1, no result).
        /// </summary>
        private IResult Lookup(IPAddress address)
        {
            if (address == null || !IPAddress.IsLoopback(address.IsIPv4MappedToIPv6 ? address.MapToIPv4() : address))
            {
                return ServerRequest.Json(200, new JsonObject { ["status"] = 1, ["msg"] = "no country for " + address, ["extra_msg"] = new JsonArray() });
            }
            JsonObject result = new JsonObject
            {
                ["country_code"] = (string)mLoopbackCountry["country_code"],
                ["country_name"] = (string)mLoopbackCountry["country_name"]
            };
            return ServerRequest.Json(200, new JsonObject { ["status"] = 0, ["msg"] = "success", ["extra_msg"] = new JsonArray(), ["result"] = result });
        }
    }
}
