/*
 * Reads local install data for a game client and its games. A per-game product settings YAML under
 * the common application data folder gives the install directory. From there the version comes
 * either from a content-metadata JSON file or from certificate-checked executables, and any
 * *.db-journal file there clears state_flags. The client's own version is read from the executable
 * that an installs JSON file points to. A separate client settings YAML lists user data paths; the
 * one that matches the current Windows user is chosen, and its private settings file is rewritten
 * with every value blanked.
 */
using ClassLibraryUC3;
using MyLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UtilityUC;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;
namespace VersionUC3
{
    #region Версия игры
    public class RiotGames
    {
        /// <summary>
        /// GetRiottVer and GetPlatformVer both pass this list to Utility.CheckCertificate, so an
        /// entry added here is accepted by both.
        /// </summary>
        public static List<string> certificate = new List<string>() { "DCC7EC946ECDF44D122B146977156BB363BFCEB4", "7FEEA8A5B55F34023287495F77CE55B0887CAA05", "241E5BA859F5377E2B43DE88DD9C23968DB520B9" };
        // зарегистрированные сертификаты riot games
        public async static Task<ClassLibraryUC3.LocalSteam> GetRiottVer(string id_game)
        {
            // state_flags starts true and only the journal check below clears it; buildid stays
            // unassigned when neither version source yields one.
            var result = new ClassLibraryUC3.LocalSteam()
            {
                id = id_game,
                state_flags = true,
            };
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // For id "x" this resolves to
            // <CommonApplicationData>\...\Metadata\x.live\x.live.product_settings.yaml;
            // File.ReadAllText below throws if the file is absent, and nothing in this method
            // catches that.
            var info = Path.Combine(path, @"Riot Games\Metadata\" + id_game + ".live", string.Concat(id_game, ".live.product_settings.yaml"));

            // Deserializing into an ExpandoObject behind dynamic lets keys be read as members, so
            // product_install_full_path is resolved at run time and a missing key fails only when
            // it is accessed.
            dynamic productConfig = new DeserializerBuilder()
                    .WithNamingConvention(CamelCaseNamingConvention.Instance)
                    .Build()
                    .Deserialize<System.Dynamic.ExpandoObject>(File.ReadAllText(info));

            //проверка для LM
            var contentMetadataPath = Path.Combine(productConfig.product_install_full_path, "Game", "content-metadata.json");
            // The metadata file takes precedence; executables are examined only when it is absent.
            if (File.Exists(contentMetadataPath))
            {
                RiotContent content = JsonConvert.DeserializeObject<RiotContent>(File.ReadAllText(contentMetadataPath));
                result.buildid = await MyVersion.VersionReplase(content.version);
            }
            else
            {
                // Fallback to executable if metadata not available
                string[] files = Directory.GetFiles(productConfig.product_install_full_path, "*.exe");
                if (files.Length > 0)
                {
                    // Every executable that passes the certificate check overwrites buildid, so
                    // with several matching files the last one returned by Directory.GetFiles
                    // decides the version.
                    foreach (string file in files)
                    {
                        // A failure on one file is logged and the loop moves on to the next one.
                        try
                        {
                            if (await Utility.CheckCertificate(file, certificate, false))
                            {
                                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(file);
                                result.buildid = await MyVersion.VersionReplase(versionInfo.ProductMajorPart + "." + versionInfo.ProductMinorPart + "." + versionInfo.ProductBuildPart + "." + versionInfo.ProductPrivatePart);
                            }
                        }
                        catch (Exception ex)
                        {
                            await MyLog.AddLog.InsertAsync(ex.Message, "GetRiottVer");
                        }
                    }
                }
            }

            //проверка для Апдейтов низ;
            foreach (var f in Directory.GetFiles(productConfig.product_install_full_path, "*.db-journal"))
            {
                // One *.db-journal file in the install root is enough to set state_flags false,
                // and break stops at the first one; subdirectories are not searched.
                if (File.Exists(f))
                {
                    result.state_flags = false;
                    break;
                }
            }
            return result;
        }

        public async static Task<ClassLibraryUC3.InstallGame> GetInstallGame(string id_game)
        {
            // PathGame is then replaced unconditionally from the YAML, so a missing settings file
            // throws rather than leaving it empty.
            InstallGame install_game = new ClassLibraryUC3.InstallGame { PathGame = "" };
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var info = Path.Combine(path, @"Riot Games\Metadata\" + id_game + ".live", string.Concat(id_game, ".live.product_settings.yaml"));

            dynamic productConfig = new DeserializerBuilder()
                .WithNamingConvention(CamelCaseNamingConvention.Instance)
                .Build()
                .Deserialize<System.Dynamic.ExpandoObject>(File.ReadAllText(info));

            // Reads product_install_root, which is a different key from the
            // product_install_full_path that GetRiottVer uses.
            install_game.PathGame = productConfig.product_install_root;
            return await Task.FromResult(install_game);
        }

        /// <summary>
        /// Follows the executable branch of GetRiottVer for the client itself: state_flags is
        /// always true here, and buildid is set only when the executable exists and passes the
        /// certificate check.
        /// </summary>
        public async static Task<ClassLibraryUC3.LocalSteam> GetPlatformVer()
        {
            var result = new ClassLibraryUC3.LocalSteam()
            {
                id = PLATFORM,
                state_flags = true,
            };
            string path_exe = Path.Combine(await GetInstallPathGameCenter(), exe);
            if (File.Exists(path_exe))
            {
                if (await Utility.CheckCertificate(path_exe, certificate, false))
                {
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(path_exe);
                    result.buildid = await MyVersion.VersionReplase(versionInfo.ProductMajorPart + "." + versionInfo.ProductMinorPart + "." + versionInfo.ProductBuildPart);
                }
            }
            return result;
        }

        public const string PLATFORM = "riotgames";
        public const string exe = "RiotClientServices.exe";

        #region инсталл путь аккаунт и клеары
        /// <summary>
        /// Returns an empty string when the installs JSON is missing, when rc_live is empty, or
        /// when the file it names does not exist; otherwise it returns that file's folder, e.g.
        /// C:\X\Client for rc_live C:\X\Client\App.exe.
        /// </summary>
        public async static Task<string> GetInstallPathGameCenter()
        {
            string ret = "";
            var fileFull = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Riot Games\\RiotClientInstalls.json");
            if (File.Exists(fileFull))
            {
                RiotInstall riotInstall = JsonConvert.DeserializeObject<RiotInstall>(File.ReadAllText(fileFull));
                if (!string.IsNullOrEmpty(riotInstall.rc_live))
                {
                    if (File.Exists(riotInstall.rc_live))
                    {
                        ret = Path.GetDirectoryName(riotInstall.rc_live);
                    }
                }
            }
            return await Task.FromResult<string>(ret);
        }

        /// <summary>
        /// Returns "" only when the settings file is missing. Otherwise it returns the first user
        /// data path that has a segment equal to the current user name, or throws when none
        /// matches, quoting all paths joined without separators.
        /// </summary>
        public async static Task<string> GetRiotClientSettings()
        {
            string result = "";
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var filepath = Path.Combine(path, @"Riot Games\Metadata\Riot Client\Riot Client.settings.yaml");
            if (File.Exists(filepath))
            {
                string yamlContent = File.ReadAllText(filepath);
                dynamic yamlObject = new DeserializerBuilder()
                    .WithNamingConvention(CamelCaseNamingConvention.Instance)
                    .Build()
                    .Deserialize<System.Dynamic.ExpandoObject>(yamlContent);
                string allpath = "";
                foreach (string path_data in yamlObject.user_data_paths)
                {
                    // Splitting on '/' covers only forward-slash paths; a backslash path stays one
                    // segment and matches only if the whole string equals the user name.
                    string[] paths = path_data.Split('/');
                    foreach (string user_name in paths)
                    {
                        // Example: "C:/Users/player/AppData/Local" matches the Windows user Player
                        // because both sides are lowercased.
                        if (user_name.ToLower() == Environment.UserName.ToLower())
                        {
                            return path_data;
                        }
                    }
                    allpath += path_data;
                }
                throw new Exception("Текущий пользователь:" + Environment.UserName.ToLower() + " не указан в " + filepath + " Указаный путь в настройках:" + allpath);
            }
            return await Task.FromResult<string>(result);
        }

        public async static Task ClearDataRiot()
        {
            try
            {
                // Any exception, including the one GetRiotClientSettings throws when no path
                // matches the user, is caught below and only logged, so callers never see a
                // failure.
                string filepath = Path.Combine(await GetRiotClientSettings(), "Data", "RiotGamesPrivateSettings.yaml");
                if (File.Exists(filepath))
                {
                    string[] file_text = File.ReadAllLines(filepath);
                    for (int i = 0; i < file_text.Length; i++)
                    {
                        // Every line containing "value:" keeps what stands before it, such as its
                        // indentation, and gets an empty value.
                        if (file_text[i].IndexOf("value:") != -1)
                        {
                            // Example: a line reading    value: "abc" becomes    value: ""; only
                            // the first occurrence counts and any text after it on the line is
                            // dropped.
                            file_text[i] = file_text[i].Substring(0, file_text[i].IndexOf("value:")) + "value: \"\"";
                        }
                    }
                    // Writes the same number of lines back in place; lines without value: are left
                    // unchanged.
                    File.WriteAllLines(filepath, file_text);
                }
            }
            catch (Exception ex)
            {
                await MyLog.AddLog.InsertAsync("Clear_RiorGames - ERROR:" + ex.Message, "ClearDataRiot");
            }
            //очищает аккаунт
            await Task.CompletedTask;
        }
        #endregion
    }

    #region для версий riotgames
    /// <summary>
    /// Matches the content-metadata.json layout; only version is read.
    /// </summary>
    public class RiotContent
    {
        public string version { get; set; }
    }

    /// <summary>
    /// Matches the installs JSON layout; of its members, only rc_live is read in this file.
    /// </summary>
    public class RiotInstall
    {
        public Patchlines patchlines { get; set; }

        public string rc_default { get; set; }

        public string rc_live { get; set; }

        public Associated_Client associated_client { get; set; }
    }


    public class Associated_Client
    {
        public string IGamesRiotGamesLeagueofLegends { get; set; }
    }

    public class Patchlines
    {
        public string KeystoneFoundationLiveWin { get; set; }
    }

    #endregion
    #endregion
}
