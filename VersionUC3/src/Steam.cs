using ClassLibraryUC3;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UtilityUC;

namespace VersionUC3
{
    /// <summary>
    /// Reads Steam's libraries (steamapps\libraryfolders.vdf), each game's
    /// steamapps\appmanifest_&lt;id&gt;.acf and the client's package manifest.
    /// </summary>
    public class Steam
    {
        public const string PLATFORM = "steam";
        public const string exe = "steam.exe";

        public static RegistryKey RegKey = Registry.CurrentUser;
        public static string RegPath = @"Software\Valve\Steam";
        public static string RegName = "SteamPath";

        /// <summary>
        /// The Steam folder from the registry, or "" when the value is missing.
        /// </summary>
        public static string GetInstallPlatrorm()
        {
            return RegManager.Reg_Read(RegKey, RegPath, RegName, "");
        }

        /// <summary>
        /// buildid of the game's manifest; state_flags is true only for StateFlags 4 (fully
        /// installed, no update pending). A game with no manifest keeps only its id.
        /// </summary>
        public static async Task<LocalSteam> GetSteamVer(string id_game)
        {
            LocalSteam result = new LocalSteam { id = id_game };
            var manifest = await GetManifest(id_game);
            if (manifest != null)
            {
                result.buildid = ReadValue(manifest.Item2, "buildid");
                result.state_flags = ReadValue(manifest.Item2, "StateFlags") == "4";
            }
            return result;
        }

        /// <summary>
        /// PathGame is the game's folder (library\steamapps\common\installdir), PathLiberty its
        /// library; both "" when no library holds the game.
        /// </summary>
        public static async Task<InstallGame> GetInstallGame(string id_game)
        {
            InstallGame result = new InstallGame { PathGame = "", PathLiberty = "" };
            var manifest = await GetManifest(id_game);
            if (manifest != null)
            {
                result.PathLiberty = manifest.Item1;
                result.PathGame = Path.Combine(manifest.Item1, "steamapps", "common", ReadValue(manifest.Item2, "installdir"));
            }
            return result;
        }

        /// <summary>
        /// The client's version from package\steam_client_win32.manifest; state_flags stays false
        /// when the file is missing.
        /// </summary>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            LocalSteam result = new LocalSteam { id = PLATFORM };
            string path = Path.Combine(GetInstallPlatrorm(), "package", "steam_client_win32.manifest");
            if (File.Exists(path))
            {
                result.buildid = ReadValue(File.ReadAllText(path), "version");
                result.state_flags = true;
            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// The first library, the Steam folder first, that holds appmanifest_id.acf: its folder and
        /// the manifest's text; null when none does.
        /// </summary>
        private static async Task<System.Tuple<string, string>> GetManifest(string id_game)
        {
            string steam = GetInstallPlatrorm();
            if (string.IsNullOrEmpty(steam))
            {
                return null;
            }
            var libraries = new List<string> { steam };
            string folders = Path.Combine(steam, "steamapps", "libraryfolders.vdf");
            if (File.Exists(folders))
            {
                libraries.AddRange(ReadValues(File.ReadAllText(folders), "path"));
            }
            foreach (string library in libraries)
            {
                string acf = Path.Combine(library, "steamapps", "appmanifest_" + id_game + ".acf");
                if (File.Exists(acf))
                {
                    return System.Tuple.Create(library, File.ReadAllText(acf));
                }
            }
            return await Task.FromResult<System.Tuple<string, string>>(null);
        }

        // VDF holds "key" "value" pairs; a backslash in a value is written twice.
        private static IEnumerable<string> ReadValues(string vdf, string key)
        {
            foreach (Match pair in Regex.Matches(vdf, "\"([^\"]+)\"[ \t]+\"((?:[^\"\\\\]|\\\\.)*)\""))
            {
                if (string.Equals(pair.Groups[1].Value, key, System.StringComparison.OrdinalIgnoreCase))
                {
                    yield return pair.Groups[2].Value.Replace(@"\\", @"\");
                }
            }
        }

        private static string ReadValue(string vdf, string key)
        {
            foreach (string value in ReadValues(vdf, key))
            {
                return value;
            }
            return "";
        }
    }
}
