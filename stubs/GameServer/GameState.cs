// Stand-in for the Mivarel game server's database: one manager, leagues, achievements and squad
// players, seeded from a JSON data file (data/state.json beside the server) and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public class ServerManager
    {
        public string Id { get; set; }
        public string Token { get; set; }
        public int Coins { get; set; }
        public int Money { get; set; }
        public int Treatment { get; set; }
        public int Morale { get; set; }
        public int Rest { get; set; }
    }

    public class ServerLeague
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int Price { get; set; }
        public bool Locked { get; set; }
    }

    public class ServerAchievement
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CodeName { get; set; }
        public string Image { get; set; }
        public int Reward { get; set; }
        public int CurrentPoints { get; set; }
        public int RequiredPoints { get; set; }
        public bool Unlocked { get; set; }
        public bool Redeemed { get; set; }
    }

    public class ServerPlayer
    {
        public string Id { get; set; }
        public string PlayerId { get; set; }
        public string Position { get; set; }
        public bool IsPlaying { get; set; }
        public int Rating { get; set; }
        public int Treatment { get; set; }
        public int Morale { get; set; }
        public int Condition { get; set; }

        /// <summary>Endurance is the average of treatment, morale and condition.</summary>
        public int Endurance => (int)Math.Round((Treatment + Morale + Condition) / 3.0);

        public string TreatmentMessage => Treatment < 40 ? "Player is injured." : Treatment < 80 ? "Player has a minor knock." : "Player is fit.";
        public string ConditionMessage => Condition < 40 ? "Player is exhausted." : Condition < 80 ? "Player needs some rest." : "Player is fresh.";
        public string MoraleMessage => Morale < 40 ? "Player is unhappy." : Morale < 80 ? "Player is content." : "Player is delighted.";
    }

    public class GameState
    {
        public ServerManager Manager { get; set; } = new ServerManager();
        public List<ServerLeague> Leagues { get; set; } = new List<ServerLeague>();
        public List<ServerAchievement> Achievements { get; set; } = new List<ServerAchievement>();
        public List<ServerPlayer> Players { get; set; } = new List<ServerPlayer>();

        /// <summary>Held while a request reads or changes the state.</summary>
        public readonly object Sync = new object();

        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "data", "state.json");

        public static GameState Load(string dataFile = null)
        {
            string json = File.ReadAllText(dataFile ?? DefaultDataFile);
            var state = JsonSerializer.Deserialize<GameState>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            if (state?.Manager == null || string.IsNullOrEmpty(state.Manager.Token))
                throw new InvalidDataException("game server data file has no manager token: " + (dataFile ?? DefaultDataFile));
            return state;
        }

        public ServerLeague League(string id) => Leagues.FirstOrDefault(l => l.Id == id);
        public ServerAchievement Achievement(string id) => Achievements.FirstOrDefault(a => a.Id == id);
        public ServerPlayer Player(string id) => Players.FirstOrDefault(p => p.Id == id);
    }
}
