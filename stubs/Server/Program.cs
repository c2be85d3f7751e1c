// Stand-in for the downloader's download and tracking servers, which can't be had: on http://localhost:8080
// it serves the installer file named by the first argument at GET /setup.exe and prints each report posted to /track.
var app = WebApplication.Create();
app.MapGet("/setup.exe", () => Results.File(Path.GetFullPath(args[0]), "application/octet-stream"));
app.MapPost("/track", async (HttpRequest request) => Console.WriteLine(await new StreamReader(request.Body).ReadToEndAsync()));
app.Run("http://localhost:8080");
