/*
 * Reads Ubisoft launcher data from HKLM\SOFTWARE\WOW6432Node\Ubisoft\Launcher and from files in
 * install folders, and reports the launcher's and each game's build and update state. Every
 * registry read goes through RegManager.Reg_Read_Task with "" as its last argument. GetPlatformVer
 * compares the registry Version value with the install folder's version.txt. GetUplayVer takes a
 * build id from uplay_install.state and treats files in uplay_download as a pending update. Game
 * methods use only the part of subkey before its first '/'.
 */
using ClassLibraryUC3;
using System;
using System.IO;
using Microsoft.Win32;
using System.Threading.Tasks;
using System.Linq;
using System.Text.RegularExpressions;
using UtilityUC;

namespace VersionUC3
{
    public class Uplay
    {
        /// <summary>
        /// PLATFORM
        /// </summary>
        public const string PLATFORM = "uplay";

        /// <summary>
        /// EXE
        /// </summary>
        public const string exe = "upc.exe";

        /// <summary>
        /// Only GetInstallPlatrorm reads these fields; the other methods repeat the same key and
        /// path as literals, so changing these fields leaves them unaffected.
        /// </summary>
        public static RegistryKey RegKey = Registry.LocalMachine;
        public static string RegPath = @"SOFTWARE\WOW6432Node\Ubisoft\Launcher";
        public static string RegName = "InstallDir";

        /// <summary>
        /// GetInstallPlatrorm
        /// </summary>
        public static async Task<string> GetInstallPlatrorm()
        {
            string path_in_reg = await UtilityUC.RegManager.Reg_Read_Task(Uplay.RegKey, Uplay.RegPath, Uplay.RegName, "");
            return await Task.FromResult(path_in_reg);
        }

        public static async Task<LocalSteam> GetPlatformVer()
        {
            LocalSteam result = new LocalSteam() { id = Uplay.PLATFORM,};

            string installerVer = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Ubisoft\Launcher", "Version", "");
            // When Version is empty, the result carries only its id, and buildid and state_flags
            // are not assigned.
            if (!string.IsNullOrEmpty(installerVer))
            {
                // If InstallDir reads as empty, Path.Combine yields the relative path
                // "version.txt", which resolves against the current directory.
                string path_version = Path.Combine(await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Ubisoft\Launcher", "InstallDir", ""), "version.txt");

                if (File.Exists(path_version))
                {
                    string installedInstallerVer = File.ReadAllText(path_version);

                    // buildid is always the registry version. state_flags is true only when
                    // version.txt holds exactly the same text, with no extra whitespace or
                    // newline.
                    if (installerVer == installedInstallerVer)
                    {
                        result.buildid = installerVer;
                        result.state_flags = true;
                    }
                    else
                    {
                        result.buildid = installerVer;
                        result.state_flags = false;
                    }
                }
                else
                {
                    result.buildid = installerVer;
                    result.state_flags = false;
                }
            }

            return await Task.FromResult(result);
        }

        public static async Task<InstallGame> GetInstallGame(string subkey)
        {
            InstallGame installGame = new InstallGame() { PathGame = "", PathLiberty = "" };
            // For a subkey "1234/abc", id_game[0] is "1234". A subkey without '/' is used whole.
            // PathLiberty stays "".
            string[] id_game = subkey.Split('/');
            installGame.PathGame = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Ubisoft\Launcher\Installs\" + id_game[0], "InstallDir", "");

            return await Task.FromResult(installGame);
        }
        public static async Task<LocalSteam> GetUplayVer(string subkey)
        {
            // id keeps the full subkey, including anything after '/'.
            LocalSteam result = new LocalSteam() { id = subkey, };
            string[] id_game = subkey.Split('/');
            string installDir = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Ubisoft\Launcher\Installs\" + id_game[0], "InstallDir", "");
            string statePath = Path.Combine(installDir, "uplay_install.state");
            if (File.Exists(statePath))
            {
                string[] stateLines = File.ReadAllLines(statePath);

                foreach(string line in stateLines)
                {
                    // Only lines starting with "(" are candidates. The first one that converts
                    // sets buildid and ends the loop. A line that throws is logged and the next
                    // candidate is tried.
                    if (line.StartsWith("("))
                    {
                        try
                        {
                            // The first '^' negates the class, and the later '^' characters are
                            // literal. The regex therefore removes everything except hex digits
                            // and carets, so a line "(1A)" leaves "1A" to pass to UniversalConver
                            // with 16 and 10.
                            Regex regex = new Regex(@"[^0-9^A-F^a-f]");
                            string buildId = Utility.UniversalConver(regex.Replace(line, ""), 16, 10);
                            result.buildid = buildId;
                            break;
                        }
                        catch (Exception ex)
                        {
                            await MyLog.AddLog.InsertAsync($"GetUplayVer error:{ex.Message}", nameof(GetUplayVer));
                        }

                    }
                }
            }
            // The download folder is named after the game id. GetFiles here searches only the top
            // level, so any file directly inside sets state_flags to false. An empty or absent
            // folder sets it to true.
            string upd_game = Path.Combine(installDir, "uplay_download", id_game[0]);
            if (Directory.Exists(upd_game))
            {
                if (Directory.GetFiles(upd_game, "*.*").Count() != 0)
                {
                    result.state_flags = false;
                }
                else
                {
                    result.state_flags = true;
                }
            }
            else
            {
                result.state_flags = true;
            }

            return result;
        }

    }
}
