using ClassLibraryUC3;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UtilityUC;

namespace VersionUC3
{
    /// <summary>
    /// Reads the Epic Games Launcher's install folder and the Manifests\*.item files of its data
    /// folder.
    /// </summary>
    public class Epic
    {
        public const string PLATFORM = "epic";
        public const string exe = "EpicGamesLauncher.exe";

        public static RegistryKey RegKey = Registry.LocalMachine;
        public static string RegPath = @"SOFTWARE\Wow6432Node\EpicGames\Unreal Engine";
        public static string RegName = "INSTALLDIR";
        public static string RegPathData = @"SOFTWARE\WOW6432Node\Epic Games\EpicGamesLauncher";
        public static string RegNameData = "AppDataPath";

        public static async Task<string> GetInstallPlatrorm()
        {
            return await RegManager.Reg_Read_Task(RegKey, RegPath, RegName, "");
        }

        /// <summary>
        /// The folder that holds the launcher: Launcher\Portal\Binaries\Win64, else Win32.
        /// </summary>
        public static async Task<string> PachInstall_Task()
        {
            string binaries = Path.Combine(await GetInstallPlatrorm(), "Launcher", "Portal", "Binaries");
            string win64 = Path.Combine(binaries, "Win64");
            return File.Exists(Path.Combine(win64, exe)) ? win64 : Path.Combine(binaries, "Win32");
        }

        /// <summary>
        /// AppVersionString of the game's manifest as buildid; state_flags is true for a complete
        /// install.
        /// </summary>
        public static async Task<LocalSteam> GetEpicVer(string id_game)
        {
            LocalSteam result = new LocalSteam { id = id_game };
            JObject item = await GetManifest(id_game);
            if (item != null)
            {
                result.buildid = (string)item["AppVersionString"];
                result.state_flags = !((bool?)item["bIsIncompleteInstall"] ?? false);
            }
            return result;
        }

        public static async Task<InstallGame> GetInstallGame(string id_game)
        {
            JObject item = await GetManifest(id_game);
            return new InstallGame { PathGame = item == null ? "" : (string)item["InstallLocation"], PathLiberty = "" };
        }

        /// <summary>
        /// The launcher executable's file version; state_flags stays false when it is missing.
        /// </summary>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            LocalSteam result = new LocalSteam { id = PLATFORM };
            string file = Path.Combine(await PachInstall_Task(), exe);
            if (File.Exists(file))
            {
                result.buildid = FileVersionInfo.GetVersionInfo(file).FileVersion;
                result.state_flags = true;
            }
            return result;
        }

        /// <summary>
        /// The manifest whose AppName is id_game, or null.
        /// </summary>
        private static async Task<JObject> GetManifest(string id_game)
        {
            string manifests = Path.Combine(await RegManager.Reg_Read_Task(RegKey, RegPathData, RegNameData, ""), "Manifests");
            if (Directory.Exists(manifests))
            {
                foreach (string file in Directory.GetFiles(manifests, "*.item"))
                {
                    JObject item = JObject.Parse(File.ReadAllText(file));
                    if ((string)item["AppName"] == id_game)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
    }
}
