/*
 * Runs the Start program as a child process on a fresh data folder, feeds it the same typed
 * commands the tests use, and checks its printed output. It expects the intro movie to play before
 * any game canvas appears, the first tutorial to follow, and a player data file to be written.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ZombDrive.Tests
{
    public class StartTests
    {
        /// <summary>The start program takes typed lines: a new player's intro leads to chapter 1.</summary>
        [Fact]
        public void StartShowsTheFirstPlayersDrive()
        {
            string data = Directory.CreateTempSubdirectory("zombdrive").FullName;
            ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Start.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.Environment["ZOMBDRIVE_DATA"] = data;
            info.Environment["ZOMBDRIVE_SERVER"] = "http://127.0.0.1:9";
            using (Process start = Process.Start(info))
            {
                // All commands are written before any output is read; quit makes the program end,
                // so ReadToEnd returns.
                start.StandardInput.WriteLine("wait 1");
                start.StandardInput.WriteLine("show");
                start.StandardInput.WriteLine("wait 6");
                start.StandardInput.WriteLine("show");
                start.StandardInput.WriteLine("quit");
                // Standard error is drained asynchronously so a full error pipe cannot stall the
                // child while standard output is read to its end.
                start.ErrorDataReceived += (sender, e) => { };
                start.BeginErrorReadLine();
                string output = start.StandardOutput.ReadToEnd();
                start.WaitForExit();

                // If "Movie:" never printed, IndexOf gives -1 and Substring throws, failing the
                // test.
                Assert.DoesNotContain("GameCanvas", output.Substring(0, output.IndexOf("Movie:")));
                Assert.Contains("Movie: Story-intro-in-game-720p.mp4", output);
                Assert.Contains("GameCanvas/Tutorial1Panel/Content/Text: TAP TO TURN", output);
                Assert.True(File.Exists(Path.Combine(data, "playerData.dat")));
            }
            Directory.Delete(data, true);
        }
    }
}
