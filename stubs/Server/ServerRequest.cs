// Stands in for the app's web services: the request and reply helpers that the service stand-ins share.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    public static class ServerRequest
    {
        /// <summary>
        /// Query, form and flat JSON-body fields of a request, as strings.
        /// </summary>
        public static async Task<Dictionary<string, string>> ReadFields(HttpRequest request)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> item in request.Query)
            {
                fields[item.Key] = item.Value.ToString();
            }
            if (request.HasFormContentType)
            {
                IFormCollection form = await request.ReadFormAsync();
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> item in form)
                {
                    fields[item.Key] = item.Value.ToString();
                }
            }
            else
            {
                JsonObject json = await ReadJson(request);
                if (json != null)
                {
                    foreach (KeyValuePair<string, JsonNode> item in json)
                    {
                        fields[item.Key] = item.Value == null ? null : item.Value.GetValueKind() == JsonValueKind.String ? (string)item.Value : item.Value.ToJsonString();
                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// The body as a JSON object; null when it is empty or not a JSON object.
        /// </summary>
        public static async Task<JsonObject> ReadJson(HttpRequest request)
        {
            string text = await new StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
            try
            {
                return JsonNode.Parse(text) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        public static IResult Json(int status, JsonNode body)
        {
            return Results.Content(body.ToJsonString(), "application/json", Encoding.UTF8, status);
        }
    }
}
