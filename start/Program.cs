using System;
using StandIn;

namespace ZombDrive.Start
{
    /// <summary>
    /// Starts the game as the engine's player would: registers the scenes, loads "Intro", then reads
    /// the player's verbs from standard input until the input ends, "quit", or the game quits.
    /// Settings: ZOMBDRIVE_DATA (the save folder), ZOMBDRIVE_SERVER (the game server's address).
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Engine.Reset();
            Scenes.Register();
            Engine.LoadScene("Intro");
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                foreach (string output in Commands.Run(line)) Console.WriteLine(output);
            }
        }
    }
}
