/*
 * Reports the installed launcher and game versions for this platform as LocalSteam records. The
 * launcher folder comes from a LocalMachine uninstall value. Its launcher.exe product version is
 * joined as four dot-separated parts and passed through VersionReplase. state_flags is then set
 * when a subfolder of the launcher directory is named with that same version, as judged by
 * ComparisonVer. The game version is the game_version entry of the [General] section in
 * config.ini, inside the path stored under a per-game CurrentUser key.
 */
using UtilityUC;
using static ClassLibraryUC3.MyVersion;
using MyLog;
using static UtilityUC.RegManager;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using ClassLibraryUC3;
using Newtonsoft.Json;
using System.Threading.Tasks;
using INIFile;
using Microsoft.Win32;

namespace VersionUC3
{
    public class GenshinImpact
    {



        public const string PLATFORM = "genshinimpact";
        public const string exe = "launcher.exe";
        public const string exe_game = "GenshinImpact.exe";
        public const string descen = "-";
        
        public static RegistryHive RegKey = RegistryHive.LocalMachine; 
        public static RegistryHive RegKeyGame = RegistryHive.CurrentUser;
        public static string RegPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\HYP_1_0_global";
        public static string RegName = "InstallPath";

        public static List<string> exe_list = new List<string> { "GenshinImpact" };

        public static async Task<string> GetInstallPlatrorm()
        {
            return await Reg_Read64_Task(RegKey, RegPath, RegName);
        }


        public static async Task<string> GetInstallGame(string id_game)
        {

            return await Reg_Read64_Task(RegKeyGame, $"SOFTWARE\\Cognosphere\\HYP\\1_0\\{id_game}", "GameInstallPath");

        }



        public static async Task<LocalSteam> GetGamesVer(string id_game)
        {
            // state_flags starts true and nothing here clears it, so a missing config.ini returns
            // a flagged record with buildid left unset.
            LocalSteam app = new() { id = id_game, state_flags = true };

            var game_path = await GetInstallGame(id_game);

            string configFile = Path.Combine(game_path, "config.ini");
            if (File.Exists(configFile))
            {
                INIManager manager = new INIManager(configFile);
                var install_ver = manager.IniReadValue("General", "game_version");
                app.buildid = install_ver;


            }


            return app;
        }

        public static async Task<LocalSteam> GetPlatformVer()
        {

            // state_flags starts false and only the folder scan below can set it.
            LocalSteam app = new() { id = PLATFORM, state_flags = false };

            try
            {
                var dir_platform = await GetInstallPlatrorm();
                string exe_path = Path.Combine(dir_platform, exe);
               

                if (File.Exists(exe_path))
                {

                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(exe_path);



                    
                    string version = fvi.ProductMajorPart.ToString() + "." + fvi.ProductMinorPart.ToString() + "." + fvi.ProductBuildPart.ToString() + "." + fvi.ProductPrivatePart.ToString();

                   version = await VersionReplase(version);

                    app.buildid = version;

                }





                // The scan runs even when launcher.exe is missing, comparing against buildid as
                // initialised. It stops at the first matching folder; otherwise each miss leaves
                // state_flags false.
                string[] dirs = Directory.GetDirectories(dir_platform); 
                foreach (string dir in dirs)
                {
                    string name = Path.GetFileName(dir);
                    if (await ComparisonVer(app.buildid, name) == 0)
                    {
                        app.state_flags = true;
                        break;

                    }
                    else
                    {
                        app.state_flags = false;
                    }

                }


                


               
            }
            catch (System.Exception ex)
            {

                // Any failure, such as GetDirectories on a missing launcher folder, is logged and
                // the partly filled record is still returned.
                await AddLog.InsertAsync(ex.Message, "GetPlatformVer");
            }

            return app;
        }



    }
}
