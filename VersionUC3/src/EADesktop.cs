/*
 * Finds the EA Desktop install folder and version, and looks up installed game versions through
 * the registry. GetPlatformInstall tries the WOW6432Node key first and then the native key, and
 * GetPlatformVer reads version.properties below that folder. GetOriginVerReg and GetInstallGame
 * share one lookup. Each key named in a comma-separated list is tried under Origin Games until one
 * has a DisplayName, and that name is matched against the DisplayName of every uninstall entry to
 * find the game's folder. GetOriginVerReg then refines the registry version from version files
 * inside that folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ClassLibraryUC3;
using UtilityUC;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VersionUC3
{
    #region Origin
    public class EADesktop
    {
        public static RegistryKey RegKey = Registry.LocalMachine;

        public const string PLATFORM = "origin";
        public const string descen = "b";

        public const string RegPath = @"SOFTWARE\Electronic Arts\EA Desktop";
        public const string RegPath2 = @"SOFTWARE\WOW6432Node\Electronic Arts\EA Desktop";
        public const string RegName = "InstallLocation";
        public const string exe = "EADesktop.exe";
        public const string exe_update = "EAUpdater.exe";
        public const string exeHelper = "EALaunchHelper.exe";
        public const string sufix = "EA Desktop";
        public static async Task<string> GetPlatformInstall(bool check = true)
        {
            

            // Получение пути установки 
            string result = await RegManager.Reg_Read_Task(RegKey, EADesktop.RegPath2, EADesktop.RegName);
            // An empty value from the 32-bit view falls back to the native key; if both are empty,
            // the empty string is returned.
            if (string.IsNullOrEmpty(result))
            {
                result = await RegManager.Reg_Read_Task(RegKey, EADesktop.RegPath, EADesktop.RegName);
            }

            await MyLog.AddLog.InsertAsync("EA path: " + result, "GetPlatformInstall");

            return await Task.FromResult(result);



        }
        /// <summary>
        /// Получить версию платформы
        /// </summary>
        /// <returns></returns>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            // state_flags is fixed to true here; only buildid depends on the file.
            LocalSteam result = new LocalSteam { id = PLATFORM, buildid = "0", state_flags = true };

            // Reads the install folder's EA Desktop\version.properties with no File.Exists check
            // or catch, so a missing file throws to the caller; the whole file text goes to
            // VersionReplase.
            string filename = Path.Combine(Path.Combine(await GetPlatformInstall(), sufix), "version.properties");

            result.buildid = await MyVersion.VersionReplase(File.ReadAllText(filename));
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Получить версию Origin
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static async Task<LocalSteam> GetOriginVerReg(string subkey)
        {
            // buildid starts as "0", so a game with no matching registry entry reports "0".
            LocalSteam result = new LocalSteam { id = subkey, buildid = "0" };
            LocalOrigin localOrigin = new LocalOrigin ();

            // subkey may list several candidate key names separated by commas, e.g. "A,B": A is
            // tried first and B only if A has no DisplayName.
            string[] key = subkey.Split(',');
            string displayName = "";
            foreach (var item in key)
            {
                displayName = await RegManager.Reg_Read_Task(RegKey, @"SOFTWARE\WOW6432Node\Origin Games\" + item, "DisplayName", "");
                if (!String.IsNullOrEmpty(displayName))
                {
                    await MyLog.AddLog.InsertAsync("displayName=" + displayName, "GetOriginVerReg");
                    break;
                }
            }

            if (!String.IsNullOrEmpty(displayName))
            {
                string[] nameKeys = Utility.GetKeyNames(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall");
                bool exit = false;
                foreach (var namekey in nameKeys)
                {
                    var d_name = await RegManager.Reg_Read_Task(RegKey, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + namekey, "DisplayName", "");
                    // A stored name with the trademark sign also matches an uninstall entry
                    // without it, e.g. "Game™" matches "Game".
                    if ((d_name == displayName) || (d_name == displayName.Replace("™", string.Empty)))
                    {
                        var ver = await RegManager.Reg_Read_Task(RegKey, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + namekey, "DisplayVersion", "");
                        // DisplayVersion is only the first guess; a version file found in the
                        // folder overrides it.
                        result.buildid = ver;


                        localOrigin.pathProduct = await RegManager.Reg_Read_Task(RegKey, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + namekey, RegName, "");
                        string jsonpath = Path.Combine(localOrigin.pathProduct, @"version.json");
                        string txtpath = Path.Combine(localOrigin.pathProduct, @"gameversion.txt");
                        string txtpath2 = Path.Combine(localOrigin.pathProduct, @"VERSION.TXT");
                        // state_flags stays true unless the folder has staged files and none of
                        // the version files.
                        result.state_flags = true;
                        // Version sources are tried in order: version.json (its build field),
                        // gameversion.txt, then VERSION.TXT. Exceptions from reading or parsing
                        // them are not caught here.
                        if (File.Exists(jsonpath))
                        {
                            dynamic json = JsonConvert.DeserializeObject(File.ReadAllText(jsonpath));
                            string jsonVer = json["build"];
                            result.buildid = await MyVersion.VersionReplase(jsonVer);
                            
                            exit = true;
                            break;
                        }
                        else //Иначе 
                        {
                            if (File.Exists(txtpath))
                            {
                                result.buildid = await MyVersion.VersionReplase(File.ReadAllText(txtpath));
                                
                                exit = true;
                                break;
                            }
                            else if (File.Exists(txtpath2))
                            {
                                result.buildid = await MyVersion.VersionReplase(File.ReadAllText(txtpath2));
                                exit = true;
                                break;
                            }
                            else
                            {
                                // When none of the version files exists but files matching
                                // *.*_DiP_Staged are present, state_flags becomes false and the
                                // registry DisplayVersion is kept.
                                if (Directory.Exists(localOrigin.pathProduct) && Directory.GetFiles(localOrigin.pathProduct, "*.*_DiP_Staged").Length > 0)
                                {
                                    result.state_flags = false;
                                    break;
                                }

                            }
                        }
                        // Only the first uninstall entry with a matching name is used, whether or
                        // not a version file was found.
                        break;
                       
                    }
                    if (exit) break;
                }
                await MyLog.AddLog.InsertAsync("json: subkey:" + subkey + " ver_local=" + result.buildid.ToString() + "json.buildid=" + @" state_flags=" + result.state_flags.ToString(), "GetOriginVerReg");
            }
            else
            {
                await MyLog.AddLog.InsertAsync("NO displayName", "GetOriginVerReg");
            }


            return result;
        }



        /// <summary>
        /// Получить путь для установки для Origin
        /// </summary>
        /// <param name="subkey"></param>
        /// <returns></returns>
        public static async Task<InstallGame> GetInstallGame(string subkey)
        {

            // pathProduct starts empty, so PathGame is "" when no name or entry matches;
            // PathLiberty is never set here.
            LocalOrigin localOrigin = new LocalOrigin { pathProduct = "" };
            string[] keys = subkey.Split(',');
            string displayName = "";
            foreach (var item in keys)
            {
                displayName = await RegManager.Reg_Read_Task(RegKey, @"SOFTWARE\WOW6432Node\Origin Games\" + item, "DisplayName", "");
                if (!String.IsNullOrEmpty(displayName))
                {
                    await MyLog.AddLog.InsertAsync("displayName=" + displayName, "GetInstallGame");
                    break;
                }
            }

            if (!String.IsNullOrEmpty(displayName))
            {
                string[] nameKeys = Utility.GetKeyNames(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall");

                foreach (var namekey in nameKeys)
                {
                    var d_name = await RegManager.Reg_Read_Task(RegKey, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + namekey, "DisplayName", "");
                    // Uses the same name match as GetOriginVerReg and takes InstallLocation from
                    // the first matching uninstall entry.
                    if ((d_name == displayName) || (d_name == displayName.Replace("™", string.Empty)))
                    {
                        localOrigin.pathProduct = await RegManager.Reg_Read_Task(RegKey, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + namekey, RegName, "");
                        break;
                    }
                }
            }
            return new InstallGame { PathGame = localOrigin.pathProduct };

        }



    }

    
    #endregion
}
