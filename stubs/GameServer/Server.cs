// Stand-in for the game's own HTTP server: not that server, a small program on 127.0.0.1 that
// answers the nine paths the game calls, in the shapes the game reads. It keeps players in memory
// by their Facebook user id, ranks them for the leaderboards from what they saved, and serves a
// small fixed list of achievements and sale items. The API key in a path is not checked.
// Run: dotnet run --project stubs/GameServer -- PORT   (the game finds it through ZOMBDRIVE_SERVER)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public class Server
    {
        record Achievement(int id, string type, int trigger_rule, int reward_amount);

        static readonly Achievement[] achievements =
        {
            new Achievement(1, "distance", 5, 500),
            new Achievement(2, "zombies_hit", 10, 750),
            new Achievement(3, "distance", 50, 2000),
            new Achievement(4, "gift", 5, 1000),
        };

        static readonly object[] saleItems =
        {
            new { quantity = 50000, price = "1.99", type = 1 },
            new { quantity = 1, price = "4.99", type = 2 },
        };

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Dictionary<string, object>> players = new Dictionary<string, Dictionary<string, object>>();

        public static Server Start(int port)
        {
            Server server = new Server();
            server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        public void Stop() { listener.Close(); }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string json = context.Request.HttpMethod == "POST" ? WebUtility.UrlDecode(Regex.Match(body, "(?:^|&)json=([^&]*)").Groups[1].Value.Replace('+', ' ')) : null;
                string answer;
                lock (players) answer = Answer(context.Request.Url.AbsolutePath, json);
                context.Response.StatusCode = answer == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        string Answer(string path, string json)
        {
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length < 2 || parts[0] != "api") return null;
            JsonElement request = json == null ? default(JsonElement) : JsonDocument.Parse(json).RootElement;
            string userId = json != null && request.TryGetProperty("fbUserId", out JsonElement id) ? id.GetString() : null;
            switch (parts[1])
            {
                case "get-server-time":
                    return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                case "save-player-data":
                    Dictionary<string, object> player = Player(userId);
                    foreach (JsonProperty p in request.EnumerateObject()) player[SnakeCase(p.Name)] = Stored(p.Value);
                    player["first_time_data_stored"] = 1L;
                    return "saved";
                case "get-player-data":
                    if (!players.TryGetValue(userId, out Dictionary<string, object> found)) return "{\"first_time_data_stored\":0}";
                    found["full_name"] = request.GetProperty("fullName").GetString();
                    return JsonSerializer.Serialize(found);
                case "get-achievements":
                    return JsonSerializer.Serialize(achievements);
                case "get-player-achievements":
                    HashSet<string> ids = new HashSet<string>(request.GetProperty("collectedAchievements").EnumerateArray().Select(e => e.GetString()));
                    return JsonSerializer.Serialize(achievements.Where(a => ids.Contains(a.id.ToString())));
                case "get-leaderboard-distance-driven-items":
                    return Leaderboard("last_distance_driven_in_zrfm1");
                case "get-leaderboard-zombies-killed-items":
                    return Leaderboard("zombies_hit_in_zrfm1");
                case "get-sale-data":
                    return JsonSerializer.Serialize(saleItems);
                case "save-player-name":
                    string name = request.GetProperty("playerName").GetString();
                    if (name.Length > 0 && players.Any(p => p.Key != userId && string.Equals((string)p.Value["player_name"], name, StringComparison.OrdinalIgnoreCase))) return "taken";
                    Player(userId)["player_name"] = name;
                    return "saved";
                default:
                    return null;
            }
        }

        /// <summary>A player's record; a new one holds the values a game that never sent them has.</summary>
        Dictionary<string, object> Player(string userId)
        {
            if (players.TryGetValue(userId, out Dictionary<string, object> player)) return player;
            player = new Dictionary<string, object> { ["fb_user_id"] = userId, ["first_time_data_stored"] = 0L };
            foreach (string key in new[] { "full_name", "player_name", "player_metadata", "cars_unlocked", "chapters_unlocked", "collected_achievements", "next_gift_receive_date", "last_play_date", "last_reward_received_date", "achievements", "shown_upgrade_tips" }) player[key] = string.Empty;
            foreach (string key in new[] { "gifts_received", "total_distance_driven", "zomb_bucks", "zombies_hit", "engine_upgrade_level", "tire_upgrade_level", "adrenaline_time_upgrade_level", "shield_upgrade_level", "fuel_tank_upgrade_level", "first_time_play", "gift_time_multiplier", "first_time_chapter_play", "adrenaline_tutorial_shown", "cars_slider_selected_position", "menu_slider_selected_position", "double_zomb_bucks_on", "last_distance_driven_in_zrfm1", "zombies_hit_in_zrfm1" }) player[key] = 0L;
            players[userId] = player;
            return player;
        }

        /// <summary>Nested data is kept as its JSON text, flags as 0 or 1, figures as whole numbers.</summary>
        static object Stored(JsonElement value)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.Object:
                case JsonValueKind.Array: return value.GetRawText();
                case JsonValueKind.Number: return (long)value.GetDouble();
                case JsonValueKind.True: return 1L;
                case JsonValueKind.False: return 0L;
                case JsonValueKind.String: return value.GetString();
                default: return string.Empty;
            }
        }

        static string SnakeCase(string name) { return Regex.Replace(name, "([a-z0-9])([A-Z])", "$1_$2").ToLowerInvariant(); }

        string Leaderboard(string figure)
        {
            return JsonSerializer.Serialize(players.Values.Where(p => (long)p["first_time_data_stored"] == 1).OrderByDescending(p => (long)p[figure]).Select(p => new Dictionary<string, object>
            {
                ["full_name"] = p["full_name"], ["player_name"] = p["player_name"], ["fb_user_id"] = p["fb_user_id"], [figure] = p[figure],
            }));
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Start(port);
            Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
