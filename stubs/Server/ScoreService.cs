// Stands in for the learner score and rank web service: scores kept in memory per signed-in user (update, get, delete, own rank, top ranks).
using System.Text.Json.Nodes;

namespace Server
{
    public class ScoreService
    {
        private const int kTopCount = 10;

        private readonly object mLock = new object();
        private readonly AccountService mAccounts;
        /// <summary>
        /// user_id → scoreType → score.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, long>> mScores = new Dictionary<string, Dictionary<string, long>>();

        public ScoreService(AccountService accounts)
        {
            mAccounts = accounts;
        }

        /// <summary>
        /// Update, get and delete share one path and differ by method (PUT, GET, DELETE), as the app sends them.
        /// </summary>
        public void Map(WebApplication app)
        {
            app.MapPut("/api/v2/user/score", async (HttpRequest request) => Update(request, await ServerRequest.ReadJson(request)));
            app.MapGet("/api/v2/user/score", (HttpRequest request) => Run(request, userId => Reply(0, "success", ScoresOf(userId))));
            app.MapDelete("/api/v2/user/score", (HttpRequest request) => Run(request, userId =>
            {
                mScores.Remove(userId);
                return Reply(0, "success", null);
            }));
            app.MapGet("/api/v2/rank/user", (HttpRequest request, string scoreType) => RunForType(request, scoreType, userId => Rank(userId, scoreType)));
            app.MapGet("/api/v2/rank/top_rank", (HttpRequest request, string scoreType) => RunForType(request, scoreType, userId => TopRank(scoreType)));
        }

        /// <summary>
        /// cover true replaces the score, false adds to it; the reply holds all the user's scores.
        /// </summary>
        private IResult Update(HttpRequest request, JsonObject body)
        {
            JsonArray items = body?["items"] as JsonArray;
            if (items == null)
            {
                return ServerRequest.Json(400, Reply(400, "items missing", null));
            }
            return Run(request, userId =>
            {
                Dictionary<string, long> scores;
                if (!mScores.TryGetValue(userId, out scores))
                {
                    scores = new Dictionary<string, long>();
                    mScores[userId] = scores;
                }
                foreach (JsonNode item in items)
                {
                    string scoreType = (string)item["scoreType"];
                    long score = (long)item["score"];
                    scores[scoreType] = (bool)item["cover"] ? score : scores.GetValueOrDefault(scoreType) + score;
                }
                return Reply(0, "success", ScoresOf(userId));
            });
        }

        /// <summary>
        /// Rank 1 is the highest score; a user without a score of that type counts as 0.
        /// </summary>
        private JsonObject Rank(string userId, string scoreType)
        {
            long score = ScoreOf(userId, scoreType);
            int rank = 1 + mScores.Count(user => user.Key != userId && user.Value.GetValueOrDefault(scoreType) > score);
            return Reply(0, "success", new JsonObject { ["scoreType"] = scoreType, ["rank"] = rank, ["score"] = score });
        }

        private JsonObject TopRank(string scoreType)
        {
            JsonArray list = new JsonArray();
            foreach (KeyValuePair<string, Dictionary<string, long>> user in mScores.Where(u => u.Value.ContainsKey(scoreType)).OrderByDescending(u => u.Value[scoreType]).Take(kTopCount))
            {
                list.Add(new JsonObject { ["rank"] = list.Count + 1, ["user_id"] = user.Key, ["nick_name"] = mAccounts.NickNameOf(user.Key), ["score"] = user.Value[scoreType] });
            }
            return Reply(0, "success", new JsonObject { ["scoreType"] = scoreType, ["list"] = list });
        }

        private IResult RunForType(HttpRequest request, string scoreType, Func<string, JsonObject> call)
        {
            if (string.IsNullOrEmpty(scoreType))
            {
                return ServerRequest.Json(400, Reply(400, "scoreType missing", null));
            }
            return Run(request, call);
        }

        private IResult Run(HttpRequest request, Func<string, JsonObject> call)
        {
            string userId = mAccounts.UserOfToken(request.Headers["token"]);
            if (userId == null)
            {
                return ServerRequest.Json(401, Reply(401, "log in first", null));
            }
            lock (mLock)
            {
                return ServerRequest.Json(200, call(userId));
            }
        }

        private JsonArray ScoresOf(string userId)
        {
            JsonArray data = new JsonArray();
            if (mScores.ContainsKey(userId))
            {
                foreach (KeyValuePair<string, long> score in mScores[userId])
                {
                    data.Add(new JsonObject { ["scoreType"] = score.Key, ["score"] = score.Value });
                }
            }
            return data;
        }

        private long ScoreOf(string userId, string scoreType)
        {
            return mScores.ContainsKey(userId) ? mScores[userId].GetValueOrDefault(scoreType) : 0;
        }

        private static JsonObject Reply(int code, string message, JsonNode data)
        {
            return new JsonObject { ["result"] = new JsonObject { ["code"] = code, ["message"] = message }, ["data"] = data };
        }
    }
}
