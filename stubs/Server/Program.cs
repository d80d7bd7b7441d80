// Replacement for the servers the app talks to (event API, sign-in service, service pages, about page,
// social feed, images, material downloads), all on one address bound to 127.0.0.1.
//
// Usage: dotnet run --project stubs/Server [--urls http://127.0.0.1:5080]   (or PORT=5080)
// The app's settings then are: BASE_API_URL = {url}/api, BASE_IMAGE_URL = BASE_LOGIN_API_URL =
// Constants.URL_BASE = {url}, FEED_GRAPH_URL = {url}/graph.
//
// Data: seed.json next to the binary (embedded copy as fallback). Dates in it are real dates around its
// "referenceDate"; on load every date (BeginDate, EndDate, Date, Created, created_time, scheduleDate) is
// shifted by (today - referenceDate) days, so the seed's reference day is always today. Activity dates
// also go out 3 h later than written, as the old server sent them (RestActivityMapper subtracts 3 h), so
// the seed holds the times the app shows. What clients post is kept in memory until the process ends.
using Norvezo.Stubs.Server;

var url = Environment.GetEnvironmentVariable("PORT") is string port && port.Length > 0
    ? "http://127.0.0.1:" + port
    : "http://127.0.0.1:5080";
for (int i = 0; i < args.Length; i++)
{
    if ((args[i] == "--urls" || args[i] == "--url") && i + 1 < args.Length)
    {
        url = args[i + 1];
    }
    else if (args[i].StartsWith("--urls="))
    {
        url = args[i].Substring("--urls=".Length);
    }
}

var app = StubServer.Build(url);
await app.StartAsync();
Console.WriteLine("Stub server listening on " + string.Join(", ", app.Urls));
await app.WaitForShutdownAsync();
