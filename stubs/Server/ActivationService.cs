// Stands in for the robot and gamepad activation web services (a licence-like check): every request is refused.
using System.Text.Json.Nodes;

namespace Server
{
    public class ActivationService
    {
        public void Map(WebApplication app)
        {
            app.MapPost("/api/v3/security/activation", () => Refuse());
            app.MapPost("/verify", () => Refuse());
        }

        /// <summary>
        /// A flat string map whose status is not "200" (1105: the device may not be activated), sent with HTTP 200 as the
        /// service answers a request it read, so the app takes the refusal from the status.
        /// </summary>
        private static IResult Refuse()
        {
            return ServerRequest.Json(200, new JsonObject { ["status"] = "1105", ["message"] = "Activation refused: this device may not be activated." });
        }
    }
}
