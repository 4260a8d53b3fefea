/*
 * Runs one of three demos, chosen by the first argument, and returns an int that becomes the
 * process exit code. An unknown command, or too few arguments for the chosen one, gives 2. The
 * steamid demo gives 1 when the conversion reports failure. Every other completed path gives 0.
 */
using RgAuthWcf.API;
using System;
using System.Threading.Tasks;
using UtilityUC;
using VersionUC3;

namespace Example
{
    /// <summary>
    /// A short look at the libraries at work on this machine:
    ///   version &lt;platform&gt; &lt;game id&gt; [registry subkey]
    ///   steamid &lt;Steam ID in any form&gt;
    ///   tariffs &lt;lan-game host&gt; &lt;key&gt;
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "";
            if (command == "version" && args.Length >= 3)
            {
                // The registry subkey is optional, and without a fourth argument an empty string
                // is passed.
                string subkey = args.Length > 3 ? args[3] : "";
                // The argument order differs here: GetLocalVer takes the game id before the
                // platform, while InstallGames.Get and GetPachPlatform2 below take the platform
                // first.
                var local = await Version_UC3.GetLocalVer(args[2], args[1], subkey);
                Console.WriteLine("GetLocalVer: buildid=" + local.buildid + " state_flags=" + local.state_flags);
                Console.WriteLine("InstallGames.Get: " + await InstallGames.Get(args[1], args[2]));
                var platform = await PathPlatform.GetPachPlatform2(args[1], args[2]);
                Console.WriteLine("GetPachPlatform2: " + platform.Process.StartInfo.FileName + " in " + platform.Process.StartInfo.WorkingDirectory);
                Console.WriteLine("Error: " + platform.Error);
            }
            else if (command == "steamid" && args.Length >= 2)
            {
                var ids = await ConvertSteamID.Converter(args[1]);
                Console.WriteLine(ids.g_sSteamID2 + " " + ids.g_sSteamID32 + " " + ids.g_sSteamID64);
                return ids.result ? 0 : 1;
            }
            else if (command == "tariffs" && args.Length >= 3)
            {
                foreach (var group in await new LanGameAPI(args[1], args[2]).GetAllProducts())
                {
                    Console.WriteLine(group.id + " " + group.name);
                }
            }
            else
            {
                Console.WriteLine("Example version <platform> <game id> [registry subkey] | steamid <id> | tariffs <host> <key>");
                return 2;
            }
            return 0;
        }
    }
}
