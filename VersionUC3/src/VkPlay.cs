/*
 * Reads version data for the VK Play game launcher and its games from the local machine. The
 * launcher folder comes from the registry with a fallback under LocalApplicationData, and its
 * GameCenter.ini gives both the launcher's own version and the folder where games are installed. A
 * game's version comes from the last.xml manifest in its "-gup-" subfolder, deserialized into
 * Manifest and matched to the requested id through Misc.GAMEID. GetGamesVer runs the chain
 * GetGamesPathReg, GetGamesPath, ReadManifest and turns any exception from it into a log entry.
 */
using ClassLibraryUC3;
using INIFile;
using Microsoft.Win32;
using MyLog;
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UtilityUC;

namespace VersionUC3
{
    public class VkPlay
    {
        static public int tic_wait = 10;
        static public RegistryKey RegKey = Registry.CurrentUser;
        /// <summary>
        /// Uninstall entry of the launcher under HKCU; its InstallLocation value, named by RegName,
        /// is the launcher folder, and RegName is reused for the per-game uninstall keys in
        /// GetGamesPathReg.
        /// </summary>
        static public string RegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\GameCenter";
        static public string RegName = @"InstallLocation";
        static public string def_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GameCenter");
        public const string PLATFORM = "vkplay";
        public const string exe = @"GameCenter.exe";
        /// <summary>
        /// JavaScript expressions, each selecting the first page element carrying the listed class
        /// names.
        /// </summary>
        public const string passwordInputField = @"document.getElementsByClassName('input-0-2-84 withIcon-0-2-85')[0]";
        public const string authorisationButton = @"document.getElementsByClassName('base-0-2-94 primary-0-2-108 fluid-0-2-101 touch-0-2-119')[0]";

        /// <summary>
        /// Prefers the registry folder over def_path, but with check set accepts it only when
        /// GameCenter.exe exists there; otherwise def_path is returned even without an exe in it.
        /// Example: the registry gives D:\VK with no exe inside, so check true yields def_path
        /// while check false yields D:\VK.
        /// </summary>
        public static string GetInstallPathGameCenter(bool check = true)
        {
            string install_path = def_path;
            string path_reg = RegManager.Reg_Read(RegKey, RegPath, RegName, "");
            string source = def_path;
            if (!string.IsNullOrEmpty(path_reg))
            {
                source = path_reg;
            }
            if (File.Exists(Path.Combine(source, exe)) || !check)
            {
                install_path = source;
            }
            return install_path;
        }

        /// <summary>
        /// Sets buildid and state_flags only when the file exists and its GAMEID equals id_game;
        /// otherwise the fresh LocalSteam comes back untouched. state_flags is true only for a Pure
        /// value of exactly "1".
        /// </summary>
        static async Task<LocalSteam> ReadManifest(string path_xml, string id_game)
        {
            LocalSteam ls = new LocalSteam();

            if (File.Exists(path_xml))
            {
                using var reader = new StreamReader(path_xml);
                var serializer = new XmlSerializer(typeof(Manifest));
                Manifest manifest = (Manifest)serializer.Deserialize(reader);
                reader.Close();

                // A manifest without a Misc element makes this line throw; GetGamesVer catches
                // that, GetGamesPath does not.
                if (manifest.Misc.GAMEID == id_game)
                {
                    ls.buildid = manifest.Build;
                    if (manifest.Pure == "1")
                    {
                        ls.state_flags = true;
                    }
                    else
                    {
                        ls.state_flags = false;
                    }
                }
            }
            return await Task.FromResult(ls);
        }

        public static async Task<LocalSteam> GetGamesVer(string id_game)
        {
            // Prefilled with the id so the caller still gets it back when the lookup throws.
            LocalSteam ls = new LocalSteam { id = id_game };
            try
            {
                // When no game folder is found the combined path is the relative "-gup-\last.xml",
                // resolved against the working directory, so ReadManifest usually finds nothing
                // and returns an empty result.
                string path_xml = Path.Combine(await GetGamesPathReg(id_game), "-gup-", "last.xml");
                ls = await ReadManifest(path_xml, id_game);
                // ReadManifest builds a new object without an id, so the id is set again here.
                ls.id = id_game;
            }
            catch (Exception e) {
                await AddLog.InsertAsync("VKPlay GetGamesVer error: " + e.Message, nameof(GetGamesVer));
            }
            return await Task.FromResult(ls);
        }

        /// <summary>
        /// Scans each subfolder of the ini's GamesInstallPath and returns the first whose manifest
        /// matches id_game, or an empty string when none matches or the ini is missing.
        /// Directory.GetDirectories throws if that setting is empty or the folder is gone, and the
        /// exception reaches the caller.
        /// </summary>
        public static async Task<string> GetGamesPath(string id_game)
        {
            string install_path = GetInstallPathGameCenter();
            string game_path = "";
            string inifile = Path.Combine(install_path, "GameCenter.ini");
            if (File.Exists(inifile))
            {
                INIFile.INIManager ini = new INIFile.INIManager(inifile);
                string games_install_path = ini.IniReadValue("Main", "GamesInstallPath");
                string[] game_dirs = Directory.GetDirectories(games_install_path);
                foreach (string game_dir in game_dirs)
                {
                    string path_last_xml = Path.Combine(game_dir, "-gup-", "last.xml");
                    if (File.Exists(path_last_xml))
                    {
                        LocalSteam ls = await ReadManifest(path_last_xml, id_game);
                        if (!string.IsNullOrEmpty(ls.buildid))
                        {
                            game_path = game_dir;
                            break;
                        }
                    }
                }
            }
            else
            {
                await AddLog.InsertAsync("no file " + inifile, nameof(GetGamesPath));
            }
            return game_path;
        }

        /// <summary>
        /// The folder from the per-game uninstall key gcgame_&lt;id&gt; wins over the scanned
        /// folder, but only if it holds a last.xml; the scan in GetGamesPath runs first in every
        /// case.
        /// </summary>
        public static async Task<string> GetGamesPathReg(string id_game)
        {
            string game_path = await GetGamesPath(id_game);
            string reg_path_game = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\gcgame_" + id_game;
            string id_reg_path = RegManager.Reg_Read(RegKey, reg_path_game, RegName, "");
            if (!string.IsNullOrEmpty(id_reg_path))
            {
                if (System.IO.File.Exists(Path.Combine(id_reg_path, "-gup-", "last.xml")))
                {
                    game_path = id_reg_path;
                }
            }
            return await Task.FromResult(game_path);
        }

        /// <summary>
        /// Reads the launcher version from the gamecenter4 key of the UMS section; state_flags
        /// becomes true whenever the ini exists, regardless of the value read.
        /// </summary>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            LocalSteam ls = new LocalSteam() { id = PLATFORM, state_flags = false };

            string inifile = Path.Combine(GetInstallPathGameCenter(), "GameCenter.ini");
            if (File.Exists(inifile))
            {
                INIManager ini = new INIManager(inifile);

                ls.buildid = ini.IniReadValue("UMS", "gamecenter4");
                ls.state_flags = true;
            }
            else
            {
                await AddLog.InsertAsync("no file " + inifile, nameof(GetPlatformVer));
            }
            return await Task.FromResult(ls);
        }
    }
}
