// Stand-in for the game's HTTP API server (which cannot be had here): plain HTTP on loopback,
// all state in memory and lost when the process ends.
using GameServer;

string Env(string name, string fallback)
{
    string value = Environment.GetEnvironmentVariable(name);
    return string.IsNullOrEmpty(value) ? fallback : value;
}

string prefix = Env("GAME_SERVER_URL", "http://127.0.0.1:5080/");
long goal = long.TryParse(Env("GAME_GOAL_ENERGY", "1000000"), out long g) ? g : 1000000;
bool update = Env("GAME_UPDATE", "false").Equals("true", StringComparison.OrdinalIgnoreCase);

using GameApi api = new GameApi(prefix, goal, update, Env("GAME_UPLOAD_URL", ""), Env("GAME_VERSION", "1.0.0"));
api.Log = (method, path, code) => Console.WriteLine($"{method} {path} {code}");
api.Start();
Console.WriteLine($"game server stand-in listening on {prefix}");
Thread.Sleep(Timeout.Infinite);
