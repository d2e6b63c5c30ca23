using System;
using System.IO;
using UnityEngine;

namespace Mivarel
{
    /// <summary>
    /// Plays a match of the squad in data/my_team.xml (the server's my_team answer) against the AI team and prints
    /// each change of the match state and of the ball's owner, with the game time.
    /// </summary>
    public static class Program
    {
        const float MatchLength = 180f; // simulated seconds

        public static void Main()
        {
            string xml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "my_team.xml"));
            Globals.squadPlayerDetails = (SquadPlayerDetails)XMLUtility.ObjectFromXML(xml, typeof(SquadPlayerDetails));
            UnityEngine.Random.InitState(14); // a repeatable match

            MatchScene scene = MatchScene.Build();
            MatchManager manager = scene.manager;
            MatchManager.GamePlayState state = manager.state;
            GameObject owner = null;
            Console.WriteLine(Stamp() + "state " + state);

            // the pre-match countdown: the squads are set (after 0.5 s) and the kick-off pair placed
            EngineHost.RunFor(2f);
            Messenger.Broadcast(Events.GAME_STARTED);

            int freeKicks = 0, corners = 0, keeperBalls = 0;
            while (Time.time < MatchLength)
            {
                EngineHost.Step();
                if (manager.state != state)
                {
                    state = manager.state;
                    bool kick = state == MatchManager.GamePlayState.TAKE_FREE_KICK_POSITION || state == MatchManager.GamePlayState.CORNER_POSITIONING;
                    Console.WriteLine(Stamp() + "state " + state + (kick ? ", taken by " + Describe(manager.candidateToTakeKick.GetComponent<FootballPlayer>()) : ""));
                    if (state == MatchManager.GamePlayState.TAKE_FREE_KICK_POSITION) freeKicks++;
                    if (state == MatchManager.GamePlayState.CORNER_POSITIONING) corners++;
                    if (state == MatchManager.GamePlayState.KEEPER_WAIT_TO_COLLECT) keeperBalls++;
                }
                if (scene.ball.owner != owner)
                {
                    owner = scene.ball.owner;
                    Console.WriteLine(Stamp() + "ball " + (owner == null ? "free" : Describe(owner.GetComponent<FootballPlayer>())));
                }
            }

            Messenger.Broadcast(Events.GAME_TIME_UP);
            EngineHost.Step();
            Console.WriteLine(Stamp() + "state " + manager.state);
            Console.WriteLine("End of the match. Free kicks: " + freeKicks + ", corners: " + corners + ", keeper's balls: " + keeperBalls);
        }

        static string Stamp() => string.Format("{0,7:0.00}s  ", Time.time);

        static string Describe(FootballPlayer player) => player.playerName + " #" + player.jersyNumber.text + " (" + player.tag + ")";
    }
}
