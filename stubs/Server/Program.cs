// Stands in for the app's web services: one server on 127.0.0.1 answering the path part of each URL in the app's table.
using Server;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
}
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
WebApplication app = builder.Build();

string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
AccountService accounts = new AccountService(dataPath);
accounts.Map(app);
new FirmwareService(dataPath, accounts).Map(app);
new CountryCodeService(dataPath).Map(app);
new BulletinService(dataPath).Map(app);
new QuestionnaireService(accounts).Map(app);
new ScoreService(accounts).Map(app);
new ActivationService().Map(app);
new FeedbackService(Path.Combine(AppContext.BaseDirectory, "Uploads")).Map(app);

app.Run();
