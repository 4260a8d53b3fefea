/*
 * Reads platform and game versions from DisplayVersion values in uninstall entries under
 * HKEY_LOCAL_MACHINE's WOW6432Node view, and derives install folders from the InstallLocation and
 * UninstallString values there. Game versions are chosen by a fixed switch on the id, while the
 * platform check sets state_flags only when a version is found.
 */
using ClassLibraryUC3;
using Microsoft.Win32;
using MyLog;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UtilityUC;
namespace VersionUC3

{
    #region Версия игры
    public class SocialClub
    {
        /// <summary>
        /// Together these three locate the InstallLocation value that GetInstallPlatrorm reads.
        /// </summary>
        public static RegistryKey RegKey = Registry.LocalMachine;
        public static string RegPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Rockstar Games Launcher";
        public static string RegName = "InstallLocation";

        public async static Task<ClassLibraryUC3.LocalSteam> GetGameVer(string id_game)
        {
            var result = new ClassLibraryUC3.LocalSteam()
            {
                id = id_game,
                state_flags = true,
            };
            // Ids other than the three listed leave buildid unassigned while state_flags stays
            // true. The two "sc" ids share one key, and unlike GetPlatformVer these values are
            // stored without VersionReplase.
            switch (id_game)
            {
                case "rdr2":
                    result.buildid = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Red Dead Redemption 2", "DisplayVersion", "");
                    break;
                case "271590sc":
                case "3240220sc":
                    result.buildid = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{5EFC6C07-6B87-43FC-9524-F9E967241741}", "DisplayVersion", "");
                    break;
            }
            return result;
        }

        public async static Task<ClassLibraryUC3.LocalSteam> GetPlatformVer()
        {
            // state_flags starts false, so a missing or empty DisplayVersion leaves it false and
            // buildid unassigned.
            var result = new ClassLibraryUC3.LocalSteam()
            {
                id = SocialClub.PLATFORM,
                state_flags = false,
            };
            string id_version = await RegManager.Reg_Read_Task(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Rockstar Games Launcher", "DisplayVersion", "");
            if (!string.IsNullOrEmpty(id_version))
            {
                result.buildid = await MyVersion.VersionReplase(id_version);
                result.state_flags = true;
            }
            return await Task.FromResult(result);

        }
        public const string PLATFORM = "socialclub";
        public const string descen = "p,div,span";
        public const int length_cod = 6;
        public const string exe = "Launcher.exe";

        public static string GetInstallPlatrorm()
        {
            string dir = RegManager.Reg_Read(RegKey, RegPath, RegName, "");
            string quote = "\"";
            // The character class matches every double quote anywhere in the value, so a quoted
            // "C:\Dir" becomes C:\Dir.
            Regex regex = new Regex(string.Format("[{0}]", Regex.Escape(quote)));
            dir = regex.Replace(dir, "");
            return dir;
        }

        public async static Task<string> GetInstallSocialClub()
        {
            string UninstallString = RegManager.Reg_Read(RegKey, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Rockstar Games Social Club", "UninstallString", "");
            string path_social_club = Path.GetDirectoryName(UninstallString);
            return await Task.FromResult(path_social_club);
        }
    }
    #endregion
}
