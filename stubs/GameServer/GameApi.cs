// Stand-in for the game's HTTP API server (which cannot be had here): plain HTTP on loopback,
// all state in memory and lost when the process ends.
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Web;

namespace GameServer
{
    public class GameApi : IDisposable
    {
        private class Player
        {
            public string Uid;
            public string Token;
            public string Name;
            public int Rename;
            public string CountryCode = "";
            public long Energy;
        }

        private record Reply(int HttpCode, bool Ok, string Message, object Data);

        private readonly HttpListener listener = new HttpListener();
        private readonly object gate = new object();
        private readonly Dictionary<string, Player> byOauth = new Dictionary<string, Player>();
        private readonly Dictionary<string, Player> byUid = new Dictionary<string, Player>();
        private readonly long goalEnergy;
        private readonly bool update;
        private readonly string uploadUrl;
        private readonly string version;
        private int nextUid = 1001;

        public Action<string, string, int> Log { get; set; }

        public GameApi(string prefix, long goalEnergy = 1000000, bool update = false, string uploadUrl = "", string version = "1.0.0")
        {
            listener.Prefixes.Add(prefix.EndsWith('/') ? prefix : prefix + "/");
            this.goalEnergy = goalEnergy;
            this.update = update;
            this.uploadUrl = uploadUrl ?? "";
            this.version = version ?? "";
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Loop);
        }

        public void Dispose()
        {
            if (listener.IsListening)
            {
                listener.Stop();
            }
            listener.Close();
        }

        private async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            Reply reply;
            try
            {
                NameValueCollection args = HttpUtility.ParseQueryString(request.Url.Query);
                if (request.HttpMethod == "POST")
                {
                    using StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8);
                    args.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
                lock (gate)
                {
                    reply = Route(request.HttpMethod, path, args);
                }
            }
            catch (Exception e)
            {
                reply = new Reply(500, false, "server error: " + e.Message, null);
            }
            var body = new { status = reply.Ok, code = reply.Ok ? "1" : "0", message = reply.Message, data = reply.Data };
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes<object>(body);
            try
            {
                context.Response.StatusCode = reply.HttpCode;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to tell it.
            }
            Log?.Invoke(request.HttpMethod, path, reply.HttpCode);
        }

        private Reply Route(string method, string path, NameValueCollection args)
        {
            (string want, Func<NameValueCollection, Reply> handler) = path switch
            {
                "/api/sign-oauth.api" => ("POST", SignOauth),
                "/api/service-gameInfo.api" => ("GET", GameInfo),
                "/api/service-updates.api" => ("GET", Updates),
                "/api/user-upload.api" => ("POST", Authed(Upload)),
                "/api/user-rename.api" => ("POST", Authed(Rename)),
                "/api/ranking-individual.api" => ("GET", Authed(PersonRanking)),
                "/api/ranking-country.api" => ("GET", Authed(CountryRanking)),
                _ => ((string)null, (Func<NameValueCollection, Reply>)null),
            };
            if (handler == null)
            {
                return new Reply(404, false, "no such endpoint: " + path, null);
            }
            if (method != want)
            {
                return new Reply(405, false, path + " takes " + want, null);
            }
            return handler(args);
        }

        private static Reply Ok(object data) => new Reply(200, true, "ok", data);

        private static Reply Fail(string message) => new Reply(200, false, message, null);

        private Func<NameValueCollection, Reply> Authed(Func<Player, NameValueCollection, Reply> handler)
        {
            return args =>
            {
                if (!byUid.TryGetValue(args["uid"] ?? "", out Player player) || player.Token != args["token"])
                {
                    return Fail("unknown uid or wrong token");
                }
                return handler(player, args);
            };
        }

        private Reply SignOauth(NameValueCollection args)
        {
            string oauthId = args["oauthId"];
            if (string.IsNullOrEmpty(oauthId))
            {
                return Fail("oauthId is required");
            }
            if (!byOauth.TryGetValue(oauthId, out Player player))
            {
                player = new Player { Uid = (nextUid++).ToString(), Token = RandomNumberGenerator.GetHexString(32, true) };
                player.Name = string.IsNullOrEmpty(args["displayName"]) ? "Player" + player.Uid : args["displayName"];
                byOauth[oauthId] = player;
                byUid[player.Uid] = player;
            }
            if (!string.IsNullOrEmpty(args["countryCode"]))
            {
                player.CountryCode = args["countryCode"].ToUpperInvariant();
            }
            return Ok(new
            {
                uid = player.Uid,
                username = player.Name,
                token = player.Token,
                rename = player.Rename,
                countryCode = player.CountryCode,
                energy = player.Energy.ToString(CultureInfo.InvariantCulture),
            });
        }

        private long TotalEnergy() => byUid.Values.Sum(p => p.Energy);

        private Reply GameInfo(NameValueCollection args)
        {
            return Ok(new
            {
                update,
                uploadTip = uploadUrl != "",
                uploadUrl,
                goalEnergy = goalEnergy.ToString(CultureInfo.InvariantCulture),
                currentEnergy = TotalEnergy().ToString(CultureInfo.InvariantCulture),
            });
        }

        private Reply Updates(NameValueCollection args) => Ok(new { gameVr = version });

        private static int Clamp(long value) => (int)Math.Clamp(value, int.MinValue, int.MaxValue);

        private Reply Upload(Player player, NameValueCollection args)
        {
            string data = args["data"];
            long added = 0;
            if (!string.IsNullOrWhiteSpace(data))
            {
                try
                {
                    using JsonDocument doc = JsonDocument.Parse(data);
                    if (doc.RootElement.ValueKind != JsonValueKind.Array)
                    {
                        return Fail("data must be a JSON array of {energy, position}");
                    }
                    foreach (JsonElement item in doc.RootElement.EnumerateArray())
                    {
                        if (item.ValueKind != JsonValueKind.Object || !item.TryGetProperty("energy", out JsonElement e)
                            || !e.TryGetInt64(out long energy) || energy < 0)
                        {
                            return Fail("each item of data needs a whole energy of 0 or more");
                        }
                        added += energy;
                    }
                }
                catch (JsonException)
                {
                    return Fail("data is not valid JSON");
                }
            }
            player.Energy += added;
            return Ok(new { energy = Clamp(player.Energy), totalEnergy = Clamp(TotalEnergy()) });
        }

        private Reply Rename(Player player, NameValueCollection args)
        {
            string name = (args["name"] ?? "").Trim();
            if (name.Length == 0)
            {
                return Fail("name is empty");
            }
            if (new StringInfo(name).LengthInTextElements > 12)
            {
                return Fail("name is longer than 12 characters");
            }
            if (byUid.Values.Any(p => p != player && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                return Fail("name is taken");
            }
            player.Name = name;
            player.Rename = 1;
            return new Reply(200, true, "renamed", new { });
        }

        private record Row(int sort, string countryCode, string energy, float percent, int uid, string name);

        private static Reply Page(List<Row> rows, Row own, NameValueCollection args)
        {
            int page = int.TryParse(args["page"], out int p) && p >= 1 ? p : 1;
            int size = int.TryParse(args["pageSize"], out int s) && s >= 1 ? s : 20;
            int totalPages = Math.Max(1, (rows.Count + size - 1) / size);
            List<Row> list = rows.Skip((int)Math.Min((long)(page - 1) * size, int.MaxValue)).Take(size).ToList();
            return Ok(new { totalPages, page, user = own, list });
        }

        private Reply PersonRanking(Player player, NameValueCollection args)
        {
            List<Row> rows = byUid.Values
                .OrderByDescending(p => p.Energy).ThenBy(p => int.Parse(p.Uid))
                .Select((p, i) => new Row(i + 1, p.CountryCode, p.Energy.ToString(CultureInfo.InvariantCulture), 0f, int.Parse(p.Uid), p.Name))
                .ToList();
            return Page(rows, rows.First(r => r.uid == int.Parse(player.Uid)), args);
        }

        private Reply CountryRanking(Player player, NameValueCollection args)
        {
            long total = TotalEnergy();
            List<Row> rows = byUid.Values
                .Where(p => p.CountryCode != "")
                .GroupBy(p => p.CountryCode)
                .Select(g => (code: g.Key, energy: g.Sum(p => p.Energy)))
                .OrderByDescending(c => c.energy).ThenBy(c => c.code, StringComparer.Ordinal)
                .Select((c, i) => new Row(i + 1, c.code, c.energy.ToString(CultureInfo.InvariantCulture),
                    total == 0 ? 0f : (float)Math.Round(c.energy * 100.0 / total, 2), 0, c.code))
                .ToList();
            Row own = rows.FirstOrDefault(r => r.countryCode == player.CountryCode && player.CountryCode != "")
                ?? new Row(0, "", "0", 0f, 0, "");
            return Page(rows, own, args);
        }
    }
}
