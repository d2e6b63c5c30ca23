// Stand-in for the Mivarel game's HTTP server (https://203.0.113.10): answers, on 127.0.0.1, the
// requests the scripts send (reached through the https_proxy setting, so in a CONNECT tunnel, see
// HttpsTunnel; plain http ones through http_proxy, in proxy form), in the
// <hash> XML or text the scripts parse, computed from the request and the in-memory GameState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class GameServerHost
    {
        public const string InvalidTokenText = "{\"responseCode\":501,\"responseMessage\":\"Invalid token\"}";
        public const int EnduranceStep = 20;

        /// <summary>Starts the server on <paramref name="url"/> (e.g. http://127.0.0.1:0) with the state
        /// seeded from <paramref name="dataFile"/> (default: data/state.json beside the server).
        /// The bound address is <c>Address(app)</c> (also in app.Urls).</summary>
        public static WebApplication Start(string url, string dataFile = null)
        {
            var app = Build(new string[0], dataFile, url);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>The address the started server listens on, e.g. http://127.0.0.1:41234 .</summary>
        public static string Address(WebApplication app) => app.Urls.First();

        /// <summary>The server's live state (lock <c>State(app).Sync</c> while reading it from another thread).</summary>
        public static GameState State(WebApplication app) => app.Services.GetRequiredService<GameState>();

        public static WebApplication Build(string[] args, string dataFile = null, string url = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            url ??= builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
            builder.WebHost.UseUrls(url);
            builder.WebHost.ConfigureKestrel(k => k.ConfigureEndpointDefaults(listen => listen.Use(next => connection => HttpsTunnel.Open(connection, next))));
            builder.Services.AddSingleton(GameState.Load(dataFile ?? builder.Configuration["data"]));
            var app = builder.Build();
            var state = app.Services.GetRequiredService<GameState>();
            app.Run(ctx => Handle(ctx, state));
            return app;
        }

        static async Task Handle(HttpContext ctx, GameState state)
        {
            string path = ctx.Request.Path.Value ?? "";
            string method = ctx.Request.Method;

            if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase) && (HttpMethods.IsGet(method) || HttpMethods.IsHead(method)))
            {
                ctx.Response.ContentType = "image/png";
                await ctx.Response.Body.WriteAsync(BlankPng);
                return;
            }

            Func<Dictionary<string, string>, XElement> action = path switch
            {
                "/managers/purchase_league.json" => f => PurchaseLeague(state, f),
                "/managers/redeem_achievement.json" => f => RedeemAchievement(state, f),
                "/players/update_player_endurance.json" => f => UpdatePlayerEndurance(state, f),
                "/rewards.json" => f => Reward(state, f),
                "/in_app_purchases.json" => f => InAppPurchase(state, f),
                _ => null
            };
            if (action == null) { ctx.Response.StatusCode = 404; await ctx.Response.WriteAsync("Not Found"); return; }
            if (!HttpMethods.IsPost(method)) { ctx.Response.StatusCode = 405; return; }

            string token = ctx.Request.Headers["AUTHTOKEN"];
            XElement answer = null;
            var fields = ReadFields(await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync());
            lock (state.Sync)
            {
                if (token == state.Manager.Token) answer = action(fields);
            }
            if (answer == null)
            {
                ctx.Response.ContentType = "application/json; charset=utf-8";
                await ctx.Response.WriteAsync(InvalidTokenText);
                return;
            }
            ctx.Response.ContentType = "application/xml; charset=utf-8";
            await ctx.Response.WriteAsync("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + answer);
        }

        /// <summary>Body fields from a JSON object ({"reward_coins":5}) or an urlencoded form (a=1&b=2).</summary>
        static Dictionary<string, string> ReadFields(string body)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            body = body.Trim();
            if (body.StartsWith("{"))
            {
                try
                {
                    using var doc = JsonDocument.Parse(body);
                    foreach (var p in doc.RootElement.EnumerateObject())
                        fields[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                }
                catch (JsonException) { }
            }
            else
            {
                foreach (var kv in QueryHelpers.ParseQuery(body)) fields[kv.Key] = kv.Value.ToString();
            }
            return fields;
        }

        static string Field(Dictionary<string, string> f, string name) => f.TryGetValue(name, out var v) ? v : null;

        static XElement Hash(int code, string message, params object[] content) =>
            new XElement("hash", new XElement("responseCode", code), new XElement("responseMessage", message), content);

        static XElement Coin(GameState s) => new XElement("user-details", new XElement("coin", s.Manager.Coins));

        static XElement PurchaseLeague(GameState s, Dictionary<string, string> f)
        {
            string id = Field(f, "league_id");
            if (string.IsNullOrEmpty(id)) return Hash(400, "league_id is required.", Coin(s));
            var league = s.League(id);
            if (league == null) return Hash(404, "League not found.", Coin(s));
            if (!league.Locked) return Hash(409, "You have already bought this league.", Coin(s));
            if (s.Manager.Coins < league.Price) return Hash(402, "You don't have enough coin to buy league.", Coin(s));
            s.Manager.Coins -= league.Price;
            league.Locked = false;
            return Hash(200, "League purchased successfully.", Coin(s));
        }

        static XElement RedeemAchievement(GameState s, Dictionary<string, string> f)
        {
            var a = s.Achievement(Field(f, "id") ?? "");
            (int code, string msg) =
                a == null ? (404, "Achievement not found.") :
                !a.Unlocked ? (403, "This achievement is still locked.") :
                a.Redeemed ? (409, "You have already collected this reward.") :
                (200, "Reward collected successfully.");
            if (code == 200)
            {
                s.Manager.Coins += a.Reward;
                a.Redeemed = true;
            }
            return Hash(code, msg, Coin(s), new XElement("achievements", s.Achievements.Select(x => new XElement("achievement",
                new XElement("id", x.Id), new XElement("name", x.Name), new XElement("description", x.Description),
                new XElement("reward-points", x.Reward), new XElement("code-name", x.CodeName), new XElement("image", x.Image),
                new XElement("unlock", x.Unlocked ? "true" : "false"), new XElement("is-redeemed", x.Redeemed ? "true" : "false"),
                new XElement("current-points", x.CurrentPoints), new XElement("points-required", x.RequiredPoints)))));
        }

        static XElement UpdatePlayerEndurance(GameState s, Dictionary<string, string> f)
        {
            var m = s.Manager;
            var p = s.Player(Field(f, "id") ?? "");
            string type = Field(f, "type");
            XElement Answer(int code, string msg) => Hash(code, msg,
                new XElement("user-details", new XElement("coin", m.Coins), new XElement("money", m.Money), new XElement("morale", m.Morale),
                    new XElement("rest", m.Rest), new XElement("treatment", m.Treatment), new XElement("user-id", m.Id), new XElement("id", m.Id)),
                p == null ? null : new XElement("player", new XElement("_id", p.Id), new XElement("rating", p.Rating),
                    new XElement("treatment", p.Treatment), new XElement("condition", p.Condition), new XElement("morale", p.Morale),
                    new XElement("player-id", p.PlayerId), new XElement("manager-club-id", m.Id), new XElement("position", p.Position),
                    new XElement("is-playing", p.IsPlaying ? "true" : "false"), new XElement("treatment-message", p.TreatmentMessage),
                    new XElement("condition-message", p.ConditionMessage), new XElement("morale-message", p.MoraleMessage),
                    new XElement("endurance", p.Endurance)));

            if (p == null) return Answer(404, "Player not found.");
            switch (type)
            {
                case "treatment":
                    if (m.Treatment <= 0) return Answer(402, "You don't have any treatment left. Please buy treatment first.");
                    if (p.Treatment >= 100) return Answer(409, "You Have full value.");
                    m.Treatment--; p.Treatment = Math.Min(100, p.Treatment + EnduranceStep);
                    break;
                case "morale":
                    if (m.Morale <= 0) return Answer(402, "You don't have any morale left. Please buy morale first.");
                    if (p.Morale >= 100) return Answer(409, "You Have full value.");
                    m.Morale--; p.Morale = Math.Min(100, p.Morale + EnduranceStep);
                    break;
                case "rest":
                    if (m.Rest <= 0) return Answer(402, "You don't have any rest left. Please buy rest first.");
                    if (p.Condition >= 100) return Answer(409, "You Have full value.");
                    m.Rest--; p.Condition = Math.Min(100, p.Condition + EnduranceStep);
                    break;
                default:
                    return Answer(400, "type must be treatment, morale or rest.");
            }
            return Answer(200, "Player updated successfully.");
        }

        static XElement Reward(GameState s, Dictionary<string, string> f)
        {
            if (!int.TryParse(Field(f, "reward_coins"), out int n) || n < 0) return Hash(400, "reward_coins must be a whole number of coins.", Coin(s));
            s.Manager.Coins += n;
            return Hash(200, "Reward added successfully.", Coin(s));
        }

        static XElement InAppPurchase(GameState s, Dictionary<string, string> f)
        {
            if (!int.TryParse(Field(f, "pack") ?? Field(f, "coins"), out int n) || n <= 0) return Hash(400, "pack must be a positive number of coins.", Coin(s));
            s.Manager.Coins += n;
            return Hash(200, "Coins purchased successfully.", Coin(s));
        }

        /// <summary>A 4x4 white PNG, built here (signature, IHDR, zlib IDAT, IEND with CRC-32).</summary>
        public static readonly byte[] BlankPng = MakePng(4, 4);

        static byte[] MakePng(int w, int h)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < h; y++)
            {
                raw.WriteByte(0); // filter: none
                for (int x = 0; x < w * 4; x++) raw.WriteByte(255); // RGBA white
            }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, w); BigEndian(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6; // 8-bit RGBA
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BigEndian(len, 0, data.Length); s.Write(len);
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body);
            var crc = new byte[4]; BigEndian(crc, 0, (int)Crc32(body)); s.Write(crc);
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static uint Crc32(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }
    }
}
