using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace BlackHole.Tests
{
    /// <summary>Plays the game through the host, as a player would: one host process per run, commands on its input.</summary>
    public sealed class Game : IDisposable
    {
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "blackhole-" + Guid.NewGuid().ToString("N"));

        private string SavePath => Path.Combine(DataPath, "HoleData.txt");

        /// <summary>Writes the save the game starts from: UserData's JSON, in Base64 as HoleDataMgr keeps it.
        /// The game dates every save it writes; one whose JSON names no LoignTime was written today (a first login day unless it says otherwise), so its per-day counters stand.</summary>
        public Game Save(string json)
        {
            Directory.CreateDirectory(DataPath);
            JsonNode save = JsonNode.Parse(json);
            if (save["LoignTime"] == null)
            {
                save["LoignTime"] = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
                save["LoignCount"] ??= 1;
            }
            File.WriteAllText(SavePath, Convert.ToBase64String(Encoding.UTF8.GetBytes(save.ToJsonString())));
            return this;
        }

        /// <summary>The save as the game left it.</summary>
        public JsonNode Saved()
        {
            return JsonNode.Parse(Convert.FromBase64String(File.ReadAllText(SavePath)));
        }

        /// <summary>Boots the game in the test's own process on this save folder (tests of the "in-process" collection).</summary>
        public void Boot()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
            BlackHole.Host.Host.Boot();
        }

        /// <summary>Starts the host on this game's save folder, runs the commands and returns what it printed.</summary>
        public string Play(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["PERSISTENT_DATA_PATH"] = DataPath;
            using (Process host = Process.Start(start))
            {
                host.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                host.StandardInput.Close();
                host.ErrorDataReceived += (s, e) => { };
                host.BeginErrorReadLine();
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                if (host.ExitCode != 0 || output.Contains("\nerror: ")) throw new Exception("the game failed:\n" + output);
                return output;
            }
        }

        /// <summary>What the host printed from the last time it was given this command on.</summary>
        public static string After(string output, string command)
        {
            return output.Substring(output.LastIndexOf("> " + command));
        }

        /// <summary>The score of a hole in a `world` dump.</summary>
        public static int Score(string world, string hole)
        {
            return int.Parse(Regex.Match(world, "hole " + hole + " .* score (\\d+)").Groups[1].Value);
        }

        public void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
