/*
 * Reads install folders and versions for the launcher and for one game (id "eft") from the 32-bit
 * uninstall registry view. GetPlatformVer compares the launcher's registry DisplayVersion with the
 * file version of BsgLauncher.exe in the folder from GetInstallPlatrorm. GetEscapeFromTarkovVer
 * takes the game version from the JSON file ConsistencyInfo in the game folder, deserialized into
 * Rootobject.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using ClassLibraryUC3;
using Newtonsoft.Json;
using UtilityUC;

namespace VersionUC3
{
    #region LocalBattlestore
    public class Battlestate
    {
        public static RegistryKey RegKey = Registry.LocalMachine;
        public static string RegPath = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{B0FDA062-7581-4D67-B085-C4E7C358037F}_is1";
        public static string RegName = "InstallLocation";

        public const string PLATFORM = "battlestate";
        public const string exe = "BsgLauncher.exe";
        public const string descen = "b";
        
        /// <summary>
        /// Получить папку установки платформы
        /// </summary>
        /// <returns></returns>
        public static async Task<string> GetInstallPlatrorm()
        {
            return await RegManager.Reg_Read_Task(RegKey, RegPath, RegName);
        }

        /// <summary>
        /// Получить версию платформы
        /// </summary>
        /// <returns></returns>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            // buildid stays at its default when DisplayVersion is empty.
            LocalSteam result = new LocalSteam { id = PLATFORM };
            string ver = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{B0FDA062-7581-4D67-B085-C4E7C358037F}_is1", "DisplayVersion", "");
            if (!string.IsNullOrEmpty(ver))
            {
                string file = Path.Combine(await GetInstallPlatrorm(), exe);
                if (File.Exists(file))
                {
                    string platformVersion = FileVersionInfo.GetVersionInfo(file).FileVersion;
                    if (ver == platformVersion)
                    {
                        result.buildid = ver;
                        result.state_flags = true;
                    } else
                    {
                        result.buildid = ver;
                        result.state_flags = false;
                    }
                }
                else
                {
                    result.buildid = ver;
                    result.state_flags = false;
                }
            }
            return await Task.FromResult(result);
        }

        public static async Task<LocalSteam> GetEscapeFromTarkovVer()
        {
            LocalSteam result = new LocalSteam { id = "eft" };
            // An empty InstallLocation makes Path.Combine yield the bare name ConsistencyInfo,
            // resolved against the current directory.
            string file = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\EscapeFromTarkov", "InstallLocation", "");
            file = Path.Combine(file, @"ConsistencyInfo");
            if (File.Exists(file))
            {
                try
                {
                    string json = File.ReadAllText(file);
                    var game_json = JsonConvert.DeserializeObject<Rootobject>(json);
                    // Only Version is used; Entries is deserialized but not read here.
                    result.buildid = game_json.Version;
                    result.state_flags = true;
                }
                catch (Exception ex)
                {
                    await MyLog.AddLog.InsertAsync("GetBattlestateVer error:" + ex.Message, "GetEscapeFromTarkovVer");
                    // On a read or parse failure buildid becomes "0" and state_flags keeps its
                    // default.
                    result.buildid = "0";
                }
            }
            else
            {
                result.state_flags = false;
            }
            return result;
        }

        /// <summary>
        /// Получить параметры игры установки 
        /// </summary>
        /// <returns></returns>
        public static async Task<InstallGame> GetInstallGame()
        {

            InstallGame result = new InstallGame { PathGame = "", PathLiberty = "" };

            // PathLiberty stays empty; only the game folder is filled.
            result.PathGame = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\EscapeFromTarkov", "InstallLocation", "");

            return await Task.FromResult(result);
        }
    }

    /// <summary>
    /// Shape of the ConsistencyInfo JSON; Newtonsoft matches these property names to the JSON keys.
    /// </summary>
    public class Rootobject
    {
        public string Version { get; set; }
        public Entry[] Entries { get; set; }
    }

    public class Entry
    {
        public string Path { get; set; }
        public string Hash { get; set; }
        public long Size { get; set; }
        public bool IsCritical { get; set; }
    }



    #endregion LocalBattlestore
}
