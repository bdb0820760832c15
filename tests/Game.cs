using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Facebook.Unity;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using ZombDrive.Start;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZombDrive.Tests
{
    /// <summary>
    /// One player's game for a test: a new save folder, the game started through the start's scenes,
    /// and, when asked, the game server stand-in on a free loopback port. Verbs go through the start.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly string Data = Directory.CreateTempSubdirectory("zombdrive").FullName;
        public readonly GameServer.Server Server;
        public readonly int Port = FreePort();

        public Game(bool withServer = false)
        {
            if (withServer) Server = GameServer.Server.Start(Port);
            Environment.SetEnvironmentVariable("ZOMBDRIVE_DATA", Data);
            Environment.SetEnvironmentVariable("ZOMBDRIVE_SERVER", "http://127.0.0.1:" + Port);
            Start();
        }

        /// <summary>Starts the program, over the same save folder and server: the intro's first frame.</summary>
        public void Start()
        {
            Engine.Reset();
            GameController.instance = null;
            foreach (Type type in new[] { typeof(ChangedPlayerDataForDisk), typeof(ChangedPlayerDataForServer) })
            {
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Static)) p.SetValue(null, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
            }
            AccessToken.CurrentAccessToken = null;
            UnityPurchasing.approveNextPurchase = false;
            EventSystem.current = null;
            UnityEngine.Random.InitState(7);
            Scenes.Register();
            Engine.LoadScene("Intro");
            Engine.Frame();
        }

        public GameController Controller { get { return GameController.instance; } }

        /// <summary>A player past the first chapter's tutorial, brought to the main menu by the intro.</summary>
        public void ToMenu(int zombBucks = 0, bool freeMode = false)
        {
            Controller.firstTimeChapterPlay = false;
            Controller.adrenalineTutorialShown = true;
            Controller.zombBucks = zombBucks;
            if (freeMode) Controller.ChangeChaptersUnlockedFields("ZombRunFreeMode1", "completed", false);
            Do("wait 4");
            Assert.Equal("MainMenu", Engine.ActiveScene);
        }

        /// <summary>From the menu, the garage of a chapter, then Play.</summary>
        public void ToDrive(string chapterItem)
        {
            Do("tap " + chapterItem, "tap PlayButton", "wait 0.5");
            Assert.StartsWith("ZombRun", Engine.ActiveScene);
        }

        /// <summary>A player with free mode open, a second and a half into its drive.</summary>
        public static Game FreeModeDrive(int zombBucks = 0)
        {
            Game game = new Game();
            game.ToMenu(zombBucks, freeMode: true);
            game.ToDrive("FreeModeItem");
            game.Do("wait 1.5");
            return game;
        }

        /// <summary>Runs the player's verbs; a verb the game can't take (such as a tap on a hidden object) fails the test.</summary>
        public void Do(params string[] lines)
        {
            foreach (string line in lines)
            {
                List<string> output = Commands.Run(line);
                Assert.True(output.Count == 0, line + ": " + string.Join("; ", output));
            }
        }

        /// <summary>Drives on, closing each new obstacle's window as a player would.</summary>
        public void Drive(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.5f)
            {
                Engine.Run(0.5f);
                if (Find("NewObstacleCanvas") != null) Do("tap " + (Find("ContinueButton") != null ? "ContinueButton" : "CollectButton"));
            }
        }

        public ZDGGameController Level { get { return Find("LevelController").GetComponent<ZDGGameController>(); } }
        public ZDGPlayer Player { get { return Level.playerObject; } }

        /// <summary>Puts one of the road's obstacle or pickup prefabs on the road ahead of the car.</summary>
        public GameObject Place(string prefab, float ahead)
        {
            RandomObstacleGenerator generator = Level.GetComponent<RandomObstacleGenerator>();
            GameObject original = generator.pickups[0].spawnObject;
            foreach (Obstacle obstacle in generator.obstacles)
            {
                foreach (SpawnObject spawn in obstacle.spawnObjects) if (spawn.spawnObject.name == prefab) original = spawn.spawnObject;
                foreach (SpawnObject spawn in obstacle.spawningObjects) if (spawn.spawnObject.name == prefab) original = spawn.spawnObject;
            }
            Vector3 at = Player.transform.position;
            return UnityEngine.Object.Instantiate(original, new Vector3(at.x, 0f, at.z + ahead), Quaternion.identity);
        }

        public GameObject Find(string path) { return Engine.Find(path); }
        public string Text(string path) { return Find(path).GetComponent<Text>().text; }

        public Dictionary<string, object> SaveFile()
        {
            return (Dictionary<string, object>)MiniJSON.Json.Deserialize(Cipher.Decrypt(File.ReadAllText(Path.Combine(Data, "playerData.dat"))));
        }

        public void Dispose()
        {
            Server?.Stop();
            Directory.Delete(Data, true);
        }

        static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
