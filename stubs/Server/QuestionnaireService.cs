// Stands in for the questionnaire (research) web service: keeps each signed-in user's answers in memory and reports whether the user answered.
using System.Text.Json.Nodes;

namespace Server
{
    public class QuestionnaireService
    {
        private readonly object mLock = new object();
        private readonly AccountService mAccounts;
        /// <summary>
        /// "user_id slug" → the answers posted.
        /// </summary>
        private readonly Dictionary<string, JsonNode> mAnswers = new Dictionary<string, JsonNode>();

        public QuestionnaireService(AccountService accounts)
        {
            mAccounts = accounts;
        }

        public void Map(WebApplication app)
        {
            app.MapGet("/api/research", (HttpRequest request, string slug) => Status(request, slug));
            app.MapPost("/api/research", async (HttpRequest request) => Answer(request, await ServerRequest.ReadJson(request)));
        }

        private IResult Status(HttpRequest request, string slug)
        {
            if (string.IsNullOrEmpty(slug))
            {
                return ServerRequest.Json(400, new JsonObject { ["message"] = "slug missing" });
            }
            string userId = mAccounts.UserOfToken(request.Headers["Token"]);
            if (userId == null)
            {
                return ServerRequest.Json(401, new JsonObject { ["message"] = "log in first" });
            }
            lock (mLock)
            {
                return Research(slug, mAnswers.ContainsKey(userId + " " + slug));
            }
        }

        /// <summary>
        /// The answers are the body's object beside the slug (rm_questionnaire).
        /// </summary>
        private IResult Answer(HttpRequest request, JsonObject body)
        {
            string userId = mAccounts.UserOfToken(request.Headers["Token"]);
            if (userId == null)
            {
                return ServerRequest.Json(401, new JsonObject { ["message"] = "log in first" });
            }
            string slug = (string)body?["slug"];
            JsonNode answers = body?.FirstOrDefault(p => p.Key != "slug" && p.Value is JsonObject).Value;
            if (answers == null)
            {
                return ServerRequest.Json(400, new JsonObject { ["message"] = "slug or answers missing" });
            }
            lock (mLock)
            {
                mAnswers[userId + " " + slug] = answers.DeepClone();
            }
            return Research(slug, true);
        }

        private static IResult Research(string slug, bool answered)
        {
            return ServerRequest.Json(200, new JsonObject { ["research"] = new JsonObject { ["slug"] = slug, ["answered_status"] = answered } });
        }
    }
}
