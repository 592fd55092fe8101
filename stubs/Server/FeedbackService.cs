// Stands in for the feedback web service: keeps each uploaded log file under Uploads/<orderId>/ with the form's fields beside it.
using System.Text.Json.Nodes;

namespace Server
{
    public class FeedbackService
    {
        private readonly string mFolder;

        public FeedbackService(string folder)
        {
            mFolder = folder;
        }

        public void Map(WebApplication app)
        {
            app.MapPost("/feedback/upload/order", async (HttpRequest request) => await Upload(request));
        }

        /// <summary>
        /// The form holds dataSource, paramsData ({"token","orderId"}) and the file orderFiles; the reply tells what was kept.
        /// </summary>
        private async Task<IResult> Upload(HttpRequest request)
        {
            if (!request.HasFormContentType)
            {
                return Failure("a form is expected");
            }
            IFormCollection form = await request.ReadFormAsync();
            IFormFile file = form.Files.GetFile("orderFiles");
            string orderId = null;
            try
            {
                orderId = (string)JsonNode.Parse(form["paramsData"].ToString())?["orderId"];
            }
            catch (System.Text.Json.JsonException)
            {
            }
            if (file == null || string.IsNullOrEmpty(orderId) || Path.GetFileName(orderId) != orderId)
            {
                return Failure("orderId or orderFiles missing");
            }
            string folder = Path.Combine(mFolder, orderId);
            Directory.CreateDirectory(folder);
            string fileName = Path.GetFileName(file.FileName);
            using (FileStream stored = File.Create(Path.Combine(folder, fileName)))
            {
                await file.CopyToAsync(stored);
            }
            await File.WriteAllTextAsync(Path.Combine(folder, fileName + ".form.json"),
                new JsonObject { ["dataSource"] = form["dataSource"].ToString(), ["paramsData"] = form["paramsData"].ToString() }.ToJsonString());
            return ServerRequest.Json(200, new JsonObject { ["success"] = true, ["orderId"] = orderId, ["fileName"] = fileName, ["size"] = file.Length });
        }

        private static IResult Failure(string message)
        {
            return ServerRequest.Json(400, new JsonObject { ["success"] = false, ["message"] = message });
        }
    }
}
