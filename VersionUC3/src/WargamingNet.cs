/*
 * Reports the Wargaming.net Game Center version and one game's client version as LocalSteam
 * objects. GetPlatformVer finds the launcher folder through GetInstallPathGameCenter and reads its
 * version.xml. GetGamesVer gets a game_info.xml path from GetGamesPath, reads the "client" part
 * and compares its installed and available versions after VerCorrect has normalized both. Game
 * folders are always looked up under def_path, never under the registry-derived install folder.
 * Failures in the game lookup are logged and produce an id-only result.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UtilityUC;
using ClassLibraryUC3;
using Microsoft.Win32;
using System.Xml.Serialization;

namespace VersionUC3
{
    /// <summary>
    /// Reads the Wargaming.net Game Center version and each game's client version from its XML
    /// files.
    /// </summary>
    public class WargamingNet
    {
        static public RegistryKey RegKey = Registry.CurrentUser;
        /// <summary>
        /// Serves both as the fallback launcher folder and as the root of the per-game "apps"
        /// folders.
        /// </summary>
        static public string def_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Wargaming.net", @"GameCenter");
        public const string PLATFORM = "wargaming";
        public const string RegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Wargaming.net Game Center";
        public const string RegName = "DisplayIcon";
        public const string exe = @"wgc.exe";

        /// <summary>
        /// state_flags stays false when version.xml is absent.
        /// </summary>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            LocalSteam ls = new LocalSteam() { id = PLATFORM };
            // When neither the registry folder nor def_path passes the exe check, def_path is
            // still returned, so the version.xml test below decides.
            string path_version_xml = Path.Combine(await GetInstallPathGameCenter(), "version.xml");
            if (File.Exists(path_version_xml))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Protocol));
                using StreamReader reader_game_center = new StreamReader(path_version_xml);
                Protocol version_game_center = (Protocol)serializer.Deserialize(reader_game_center);
                reader_game_center.Close();

                // An exception from a malformed version.xml reaches the caller, since this method
                // has no catch.
                ls.buildid = version_game_center.AgentUpdater.AppVersion;

                ls.state_flags = true;
            }

            return await Task.FromResult(ls);
        }

        public static async Task<string> GetInstallPathGameCenter(bool check = true)
        {
            string install_path = def_path;
            string path_reg = RegManager.Reg_Read(RegKey, RegPath, RegName, "");
            string source = def_path;
            if (!string.IsNullOrEmpty(path_reg))
            {
                // DisplayIcon points at the exe itself, so its folder is the install folder.
                source = Path.GetDirectoryName(path_reg);
            }
            // With check true, a registry value whose folder lacks wgc.exe is ignored and def_path
            // is kept.
            if (File.Exists(Path.Combine(source, exe)) || !check)
            {
                install_path = source;
            }
            return await Task.FromResult(install_path);
        }

        /// <summary>
        /// The known ids try the ".eu.production" folder first, then ".ww.production". Example:
        /// "wot" gives apps\wot.eu.production, then apps\wot.ww.production.
        /// </summary>
        public static async Task<string> GetGamesPath(string id_game)
        {
            string result = "";
            string path_name = "";
            // Only the four listed ids get a folder; any other id leaves path_name empty.
            switch (id_game)
            {
                case "wot":
                    path_name = Path.Combine(def_path, "apps", id_game + ".eu.production");
                    break;
                case "wowp":
                    path_name = Path.Combine(def_path, "apps", id_game + ".eu.production");
                    break;
                case "wows":
                    path_name = Path.Combine(def_path, "apps", id_game + ".eu.production");
                    break;
                case "wotb":
                    path_name = Path.Combine(def_path, "apps", id_game + ".eu.production");
                    break;
                default:
                    break;
            }

            // Directory.Exists("") is false, so an unknown id also reaches the second switch,
            // which leaves it empty as well.
            if (!Directory.Exists(path_name))
            {
                switch (id_game)
                {
                    case "wot":
                        // These ids contain no dot, so Split('.')[0] returns the id unchanged,
                        // e.g. "wot" stays "wot".
                        path_name = Path.Combine(def_path, "apps", id_game.Split('.')[0] + ".ww.production");
                        break;
                    case "wowp":
                        path_name = Path.Combine(def_path, "apps", id_game.Split('.')[0] + ".ww.production");
                        break;
                    case "wows":
                        path_name = Path.Combine(def_path, "apps", id_game.Split('.')[0] + ".ww.production");
                        break;
                    case "wotb":
                        path_name = Path.Combine(def_path, "apps", id_game.Split('.')[0] + ".ww.production");
                        break;
                    default:
                        break;
                }
            }

            // Each file under the app folder holds a path as text. The first one that is an
            // existing folder is where game_info.xml is looked for; with none, the result is "".
            foreach (string filename in Directory.GetFiles(path_name))
            {
                // If the ".ww.production" folder is also missing, or path_name is empty,
                // Directory.GetFiles throws and GetGamesVer logs it.
                result = File.ReadAllText(filename);
                if (Directory.Exists(result))
                {
                    result = Path.Combine(result, @"game_info.xml");
                    break;
                }
                // Clearing the text keeps a final file that is not a folder from becoming the
                // result.
                result = "";
            }

            return await Task.FromResult(result);
        }

        public static async Task<LocalSteam> GetGamesVer(string id_game)
        {
            LocalSteam ls = new LocalSteam() { id = id_game };
            try
            {

                // An empty path from GetGamesPath makes the StreamReader constructor throw, which
                // ends up in the catch below.
                string path_version_xml = await GetGamesPath(id_game);
                // читаем манифест
                using StreamReader reader = new StreamReader(path_version_xml);
                // The default namespace "client" must match the file for deserialization to
                // succeed.
                XmlSerializer serializer = new XmlSerializer(typeof(protocol), "client");
                protocol gameversions = (protocol)serializer.Deserialize(reader);
                reader.Close();

                // First throws if there is no "client" part; the error is logged and an id-only
                // result is returned.
                protocolGameVersion version_installed = gameversions.game.part_versions.First(x => x.name == "client");
                // buildid stores the normalized form, not the raw "installed" string.
                ls.buildid = await VerCorrect(version_installed.installed);
                string version_available = await VerCorrect(version_installed.available);
                // Reported as current only when the installed and available versions compare equal
                // after both are normalized.
                if (await MyVersion.ComparisonVer(ls.buildid, version_available)==0)
                {
                    ls.state_flags = true;
                }
                else
                {
                    ls.state_flags = false;
                }
            }
            catch (Exception e) { await MyLog.AddLog.InsertAsync("Wargaming GetGamesVer error: " + e.Message, nameof(GetGamesVer)); }

            return await Task.FromResult(ls);
        }
        static async private Task<string> VerCorrect(string ver)
        {
            MyVersion ver_correct = await MyVersion.ConvertVer(ver);
            // Versions with three or fewer components are only rejoined with dots.
            if (ver_correct.version.Count > 3)
            {
                string ver3 = ver_correct.version.ElementAtOrDefault(3).ToString();
                // A fourth part that already has five or more digits is left unchanged, and any
                // parts after the fourth are never touched.
                if (ver3.Length < 5)
                {
                    do
                    {
                        ver3 += "0";
                    } while (ver3.Length < 5);
                    long _ver3;
                    long.TryParse(ver3, out _ver3);
                    ver_correct.version[3] = _ver3;
                }
            }
            // The components are joined back with dots, so the result is a dotted string like the
            // input.
            return await Task.FromResult(string.Join(".", ver_correct.version.ToArray()));
        }
    }
}
