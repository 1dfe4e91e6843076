// Stands in for the game's REST server and the site-check service:
// dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080
using Galnoro.Stubs.GameServer;

var url = new ConfigurationBuilder().AddCommandLine(args).Build()["urls"] ?? "http://127.0.0.1:5080";
using var app = GameServerHost.Start(url);
Console.WriteLine($"Servidor de juego en {url}");
app.WaitForShutdown();
