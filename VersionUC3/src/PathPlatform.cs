/*
 * Finds the launcher executable and working directory for a named game platform and returns them
 * in a Process whose StartInfo is filled in; nothing here starts that Process. GetPachPlatform2
 * asks a helper class for each platform to locate the install, and returns the Process together
 * with an error text. GetPachPlatform instead builds a list of registry locations in priority
 * order. It reads them through GetPathReg until one gives a path, then passes that path to
 * GetPath, which adds the platform's executable name. Failures come back as an error string or an
 * empty Process rather than as exceptions, and GetPachPlatform also writes them to the shared log.
 */
using ClassLibraryUC3;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using UtilityUC;


namespace VersionUC3
{
    /// <summary>
    /// The helpers keep no static state: every call builds its own Process and registry list, so
    /// calls do not affect each other.
    /// </summary>
    public static class PathPlatform
    {

        /// <summary>
        /// Returns a PlatformInfo whose Error is the empty string when the install folder was found
        /// and, for most platforms, the executable exists there. Otherwise Error holds a message,
        /// and the Process may still carry the file name that was looked for. id_game is used only
        /// by the "lipass" and "gaijin" branches and by the message for an unknown platform.
        /// </summary>
        public static async Task<PlatformInfo> GetPachPlatform2(string platform, string id_game)
        {

            // Error starts as "" rather than null, so callers can test it with
            // string.IsNullOrEmpty, and platforms that need no launcher keep an empty error.
            PlatformInfo platformInfo = new PlatformInfo { Process = new Process(), Error = "" };
            var pach = "";

            // Most branches follow one pattern. Ask the platform helper for an install folder, set
            // WorkingDirectory to it, and combine the launcher executable name onto it. Then
            // report either a missing install record, naming where it was read, or a missing
            // executable.
            switch (platform)
            {
                // Both Steam identifiers resolve to the same client install, so they share one
                // branch.
                case "steam":
                case "steam_betta":
                    pach = Steam.GetInstallPlatrorm();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "steam.exe");
                        // FileName stays assigned even when the file is absent; the missing-file
                        // message is returned alongside it.
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        // The message is built from the helper's own RegKey, RegPath and RegName,
                        // so it shows exactly which key and value the lookup read.
                        platformInfo.Error = "Отсутствует запись в реестре об установленном steam" + Environment.NewLine + "Путь реестра:" + Steam.RegKey.ToString() + "\\" + Steam.RegPath + Environment.NewLine + "Ключ:" + Steam.RegName;
                    }
                    break;
                case "uplay":
                    pach = await Uplay.GetInstallPlatrorm();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "upc.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном uplay" + Environment.NewLine + "Путь реестра:" + Uplay.RegKey.ToString() + "\\" + Uplay.RegPath + Environment.NewLine + "Ключ:" + Uplay.RegName;
                    }
                    break;
                // Under the "origin" identifier this branch resolves the EA Desktop client. The
                // helper's result is treated as a parent folder: the "EA Desktop" subfolder is
                // added, and EAUpdater.exe is looked for inside it.
                case "origin":
                    pach = await EADesktop.GetPlatformInstall(true);
                    if (!string.IsNullOrEmpty(pach))
                    {

                        platformInfo.Process.StartInfo.WorkingDirectory = System.IO.Path.Combine(pach, "EA Desktop");
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "EAUpdater.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        // The registry path and value name are written out literally here, not
                        // taken from helper properties as in most other branches.
                        platformInfo.Error = "Отсутствует запись в реестре об установленном EADesktop" + Environment.NewLine + "Путь реестра:" + EADesktop.RegKey.ToString() + "\\SOFTWARE\\WOW6432Node\\Electronic Arts\\EA Desktop" + Environment.NewLine + "Ключ:InstallLocation";
                    }
                    break;
                case "battlenet":
                    pach = await Battlenet.GetInstallPlatrorm();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "Battle.net.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном battlenet" + Environment.NewLine + "Путь реестра:" + Battlenet.RegKey.ToString() + "\\" + Battlenet.RegPath + Environment.NewLine + "Ключ:" + Battlenet.RegName;
                    }
                    break;
                case "socialclub":
                    pach = SocialClub.GetInstallPlatrorm();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "Launcher.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном socialclub" + Environment.NewLine + "Путь реестра:" + SocialClub.RegKey.ToString() + "\\" + SocialClub.RegPath + Environment.NewLine + "Ключ:" + SocialClub.RegName;
                    }
                    break;
                // Epic uses two lookups. WorkingDirectory comes from GetInstallPlatrorm, while the
                // executable is combined with the folder returned by PachInstall_Task, so the two
                // parts can point at different folders.
                case "epic":
                    pach = await Epic.GetInstallPlatrorm();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(await Epic.PachInstall_Task(), "EpicGamesLauncher.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном epic" + Environment.NewLine + "Путь реестра:" + Epic.RegKey.ToString() + "\\" + Epic.RegPath + Environment.NewLine + "Ключ:" + Epic.RegName;
                    }
                    break;
                case "wargaming":
                    pach = await WargamingNet.GetInstallPathGameCenter(false);
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "wgc.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        // As in the Lesta branch, the message uses a literal uninstall key and the
                        // DisplayIcon value name, with only the base key taken from the helper.
                        platformInfo.Error = "Отсутствует запись в реестре об установленном wargaming" + Environment.NewLine + "Путь реестра:" + WargamingNet.RegKey.ToString() + "\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Wargaming.net Game Center" + Environment.NewLine + "Ключ:DisplayIcon";
                    }
                    break;
                case "lestagames":
                    pach = await LestaGames.GetInstallPathGameCenter(true);
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "lgc.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном lestagames" + Environment.NewLine + "Путь реестра:" + LestaGames.RegKey.ToString() + "\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Lesta Game Center" + Environment.NewLine + "Ключ:DisplayIcon";
                    }
                    break;
                case "battlestate":
                    pach = await Battlestate.GetInstallPlatrorm();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "BsgLauncher.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном battlestate" + Environment.NewLine + "Путь реестра:" + Battlestate.RegKey.ToString() + "\\" + Battlestate.RegPath + Environment.NewLine + "Ключ:" + Battlestate.RegName;
                    }
                    break;
                case "vkplay":
                    pach = VkPlay.GetInstallPathGameCenter(true);
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "GameCenter.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном vkplay" + Environment.NewLine + "Путь реестра:" + VkPlay.RegKey.ToString() + "\\" + VkPlay.RegPath + Environment.NewLine + "Ключ:" + VkPlay.RegName;
                    }
                    break;
                // For Riot, a missing install path only sets Error; the settings check below runs
                // whether or not a path was found.
                case "riotgames":
                    pach = await RiotGames.GetInstallPathGameCenter();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "RiotClientServices.exe");
                        if (!System.IO.File.Exists(platformInfo.Process.StartInfo.FileName))
                        {
                            platformInfo.Error = "Отсутствует фаил:" + platformInfo.Process.StartInfo.FileName;
                        }
                    }
                    else
                    {
                        // The message shows a fixed ProgramData file path as the place the install
                        // record is expected.
                        platformInfo.Error = "Отсутствует фаил об установленном riotgames" + Environment.NewLine + "Путь: C:\\ProgramData\\Riot Games\\RiotClientInstalls.json";
                    }
                    #region Testing
                    // The Riot client settings check runs after the install lookup. When it finds
                    // nothing or throws, it overwrites any Error set above, so the caller sees
                    // only the last problem found.
                    try
                    {
                        var testing = await RiotGames.GetRiotClientSettings();
                        if (string.IsNullOrEmpty(testing))
                        {
                            // The path in this message is built from CommonApplicationData, so it
                            // follows the machine's actual ProgramData location.
                            var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                            var riotClientSettings = System.IO.Path.Combine(path, "Riot Games", "Metadata", "Riot Client", "Riot Client.settings.yaml");
                            platformInfo.Error = "Отсутствует фаил:" + riotClientSettings + " Требуется предварительный запуск Riot Client";
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception from reading the settings becomes the error text instead
                        // of reaching the caller.
                        platformInfo.Error = e.Message;
                    }
                    #endregion
                    break;
                // This branch sets FileName without a File.Exists check, so Error stays empty
                // whenever a folder was found.
                case "genshinimpact":
                    pach = await GenshinImpact.GetInstallPlatrorm();
                    if (!string.IsNullOrEmpty(pach))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = pach;
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.Combine(platformInfo.Process.StartInfo.WorkingDirectory, "launcher.exe");
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленном genshinimpact" + Environment.NewLine + "Путь реестра:" + GenshinImpact.RegKey.ToString() + "\\" + GenshinImpact.RegPath + Environment.NewLine + "Ключ:" + GenshinImpact.RegName;
                    }
                    break;
                // LevelInfinitePass returns two values. PathLiberty becomes the working directory
                // and PathGame is used unchanged as the file name. Only PathLiberty decides
                // whether the lookup counts as found.
                case "lipass":
                    var result_lipass = await LevelInfinitePass.GetInstallPlatrorm(id_game);
                    if (!string.IsNullOrEmpty(result_lipass.PathLiberty))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = result_lipass.PathLiberty;
                        platformInfo.Process.StartInfo.FileName = result_lipass.PathGame;
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленной игре ";
                    }
                    break;
                case "gaijin":
                    // The helper returns one full executable path, which is split in two. For
                    // example, D:\Games\App\launcher.exe gives WorkingDirectory D:\Games\App and
                    // FileName launcher.exe.
                    var pach_gaijin = GaijinEntertainment.GetInstallGame(id_game);
                    if (!string.IsNullOrEmpty(pach_gaijin))
                    {
                        platformInfo.Process.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(pach_gaijin);
                        // FileName holds only the bare name here, unlike other branches, which
                        // store a full path.
                        platformInfo.Process.StartInfo.FileName = System.IO.Path.GetFileName(pach_gaijin);
                    }
                    else
                    {
                        platformInfo.Error = "Отсутствует запись в реестре об установленной игре ";
                    }
                    break;
                // These three identifiers need no launcher path: they return the fresh Process
                // with no file name and Error left as "".
                case "gsc_account":
                    break;
                case "activision":
                    break;
                case "xbox":
                    break;
                // For an unrecognised platform the message names id_game, not the platform string.
                default:
                    platformInfo.Error = "Игра с кодом запуска " + id_game + " отсутствует в нашей базе";
                    break;
            }
            return platformInfo;
        }

        

        /// <summary>
        /// Returns a Process whose StartInfo points at the platform executable. It returns a fresh
        /// Process with empty StartInfo when the platform is unknown, when no registry value is
        /// found, or when support is false for epic or battlestate. support also controls logging:
        /// a not-found result is written to the log only when it is true.
        /// </summary>
        public static async Task<Process> GetPachPlatform(string platform, bool support)
        {
            Process process = new Process();
            string pach = null;
            // Candidate registry locations in priority order; the loop below stops at the first
            // one that yields a non-empty path, so the order matters where two are added.
            System.Collections.Generic.List<RegistSetings> ItemsReg = new System.Collections.Generic.List<RegistSetings>();
            switch (platform)
            {
                case "steam":
                    ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.CurrentUser, "Software\\Valve\\Steam", "SteamPath", false));
                    break;
                case "uplay":
                    ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Uplay", "InstallLocation", false));
                    break;
                // On a 64-bit system the WOW6432Node (32-bit view) keys are read. The first entry
                // is trimmed at its last backslash, and the uninstall entry's InstallLocation is
                // used as read, only if the first gives nothing.
                case "origin":
                    if (Environment.Is64BitOperatingSystem)
                    {
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\WOW6432Node\\Origin", "OriginPath", true));
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Origin", "InstallLocation", false));
                    }
                    else
                    {
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Origin", "ClientPath", true));
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Origin", "InstallLocation", false));
                    }
                    break;
                case "battlenet":
                    if (Environment.Is64BitOperatingSystem)
                    {
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Battle.net", "InstallLocation", false));
                    }
                    else
                    {
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Battle.net", "InstallLocation", false));
                    }
                    break;
                case "socialclub":
                    ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Rockstar Games Launcher", "InstallLocation", false));
                    break;
                case "epic":
                    // With support false, epic returns before any registry read and writes no log
                    // entry.
                    if (!support)
                    {
                        return process;
                    }
                    if (Environment.Is64BitOperatingSystem)
                    {
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\EpicGames\\Unreal Engine", "INSTALLDIR", false));
                    }
                    else
                    {
                        ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\EpicGames\\Unreal Engine", "INSTALLDIR", false));
                    }
                    break;
                case "wargaming":
                    // The base key comes from the helper's RegKey rather than a fixed hive, and
                    // DisplayIcon is trimmed at its last backslash to leave a folder.
                    ItemsReg.Add(SetSettings(WargamingNet.RegKey, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Wargaming.net Game Center", "DisplayIcon", true));
                    break;
                case "lestagames":
                    ItemsReg.Add(SetSettings(LestaGames.RegKey, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Lesta Game Center", "DisplayIcon", true));
                    break;
                // Battlestate is queried only when support is true. Otherwise the list stays empty
                // and the method returns an empty Process; nothing is logged, because the log step
                // below also requires support.
                case "battlestate":
                    try
                    {
                        if (support)
                        {
                            ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{B0FDA062-7581-4D67-B085-C4E7C358037F}_is1", "InstallLocation", false));
                        }
                    }
                    catch (Exception e)
                    {
                        await MyLog.AddLog.InsertAsync("PathPlatform - ERROR:" + e.Message, "GetPachPlatform");
                    }
                    break;
                // "eft" is handled only by this method and GetPath; GetPachPlatform2 sends it to
                // its default branch.
                case "eft":
                    ItemsReg.Add(SetSettings(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\EscapeFromTarkov", "InstallLocation", false));
                    break;
                // Unknown platforms leave the list empty, so pach stays null and the empty-result
                // path below is taken.
                default:
                    break;
            }
            try
            {

                // GetPathReg already turns its own read errors into null, so this catch logs any
                // other failure and falls through with whatever pach holds at that point.
                foreach (RegistSetings item in ItemsReg.ToArray())
                {
                    pach = await GetPathReg(item.registryKey, item.pach, item.value, item.obrez);
                    if (!string.IsNullOrEmpty(pach))
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                await MyLog.AddLog.InsertAsync("Error: " + e.Message + platform + " не установлен или отсутствует запись в реестре.", "GetPachPlatform");
            }
            // An empty result returns the fresh Process. The log line is written only when support
            // is true, so callers passing false get no entry.
            if (string.IsNullOrEmpty(pach))
            {
                if (support)
                {
                    await MyLog.AddLog.InsertAsync(platform + " не установлен или отсутствует запись в реестре.", "GetPachPlatform");
                }
                return process;
            }
            // GetPath decides whether the registry value already names the executable or is its
            // folder.
            process = await GetPath(pach, platform);
            return process;
        }

        /// <summary>
        /// Maps the platform to its launcher executable name and builds StartInfo from a registry
        /// value that may be a folder or a full executable path. For example, pach C:\Games\Steam
        /// for steam gives FileName C:\Games\Steam\steam.exe with WorkingDirectory C:\Games\Steam.
        /// pach C:\Games\WGC\wgc.exe already contains wgc.exe, so it is used as FileName, with
        /// C:\Games\WGC as WorkingDirectory.
        /// </summary>
        private static async Task<Process> GetPath(string pach, string platform)
        {
            Process process = new Process();

            string result = "null";
            switch (platform)
            {
                case "steam":
                    result = "steam.exe";
                    break;
                case "uplay":
                    result = "upc.exe";
                    break;
                case "origin":
                    // The executable names here for origin and socialclub (Origin.exe,
                    // LauncherPatcher.exe) differ from those GetPachPlatform2 uses for the same
                    // identifiers (EAUpdater.exe, Launcher.exe).
                    result = "Origin.exe";
                    break;
                case "battlenet":
                    result = "Battle.net.exe";
                    break;
                case "socialclub":
                    result = "LauncherPatcher.exe";
                    break;
                case "epic":
                    result = "EpicGamesLauncher.exe";
                    break;
                case "wargaming":
                    result = "wgc.exe";
                    break;
                case "lestagames":
                    result = "lgc.exe";
                    break;
                case "battlestate":
                    result = "BsgLauncher.exe";
                    break;
                case "eft":
                    result = "EscapeFromTarkov.exe";
                    break;
                default: break;
            }

            // The test is a plain substring search. Any occurrence of the executable name in pach
            // makes pach the file name; otherwise pach is treated as the folder.
            if (pach.IndexOf(result) != -1)
            {
                process.StartInfo.FileName = pach;
                process.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(pach);
            }
            else
            {
                process.StartInfo.FileName = System.IO.Path.Combine(pach, result);
                process.StartInfo.WorkingDirectory = pach;
            }
            // Nothing in this method waits on anything; Task.FromResult only wraps the Process
            // that was already built.
            return await Task.FromResult(process);
        }

        /// <summary>
        /// Reads one registry value through RegManager.Reg_Read. When obrez is true, it cuts the
        /// value at the last backslash, so C:\App\Launcher\app.exe becomes C:\App\Launcher. Any
        /// exception from the read or the cut yields null. For example, a value with no backslash
        /// makes LastIndexOf return -1, and Substring then throws.
        /// </summary>
        private static async Task<string> GetPathReg(Microsoft.Win32.RegistryKey registryKey, string pach, string value, bool obrez)
        {
            string return_pach = null;
            try
            {
                return_pach = RegManager.Reg_Read(registryKey, pach, value, "");
                if (obrez)
                {
                    int index = return_pach.LastIndexOf('\\');
                    return_pach = return_pach.Substring(0, index);
                }
            }
            catch
            {
                return_pach = null;
            }
            // Awaiting an already completed task only keeps the async signature; the registry read
            // above is synchronous.
            await Task.CompletedTask;
            return return_pach;
        }

        /// <summary>
        /// Packs the four lookup arguments into a RegistSetings, so the switch can build the
        /// candidate list and the loop can read it later in order.
        /// </summary>
        private static RegistSetings SetSettings(Microsoft.Win32.RegistryKey registryKey, string pach, string value, bool obrez)
        {
            return new RegistSetings()
            {
                registryKey = registryKey,
                pach = pach,
                value = value,
                obrez = obrez
            };
        }
    }

    #region Class
    /// <summary>
    /// Result of GetPachPlatform2: the Process to start and an Error that is empty when the path
    /// lookup succeeded, or holds the message built there.
    /// </summary>
    public class PlatformInfo
    {
        public Process Process { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// One candidate registry location: the base key, the subkey path, the value name, and whether
    /// GetPathReg cuts the value at its last backslash.
    /// </summary>
    internal class RegistSetings
    {
        public Microsoft.Win32.RegistryKey registryKey { get; set; }
        public string pach { get; set; }
        public string value { get; set; }
        public bool obrez { get; set; }
    }
    #endregion
}
