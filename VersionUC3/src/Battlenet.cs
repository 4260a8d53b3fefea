/*
 * Reads the local Battle.net agent data to find where a game is installed and which build it has.
 * ParceBD deserializes the agent's protobuf product.db into Fields. It then picks the entry whose
 * productInstall equals the given id, taking an existing install folder from activeProcesses and a
 * version string from productConfigs. GetBattlenetVer prefers the game folder's .build.info, read
 * by ParceBuildInfo, and falls back to the database values when that file is absent or yields no
 * version. GetFlag turns a .patch.result file into a bool, used both for a game's state_flags and
 * for the agent check in MonitoringResultPlatform.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.IO;
using System.Security.Principal;
using System.Linq;
using ClassLibraryUC3;
using UtilityUC;
using ProtoBuf;

namespace VersionUC3
{
    #region Battle.net
    public class Battlenet
    {
        /// <summary>
        /// Together with RegPath and RegName this locates the uninstall entry whose InstallLocation
        /// value GetInstallPlatrorm returns; all three are public static and not readonly, so a
        /// change affects every later read.
        /// </summary>
        public static RegistryKey RegKey = Registry.LocalMachine;
        public static string RegPath = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Battle.net";
        public static string RegName = "InstallLocation";

        public const string PLATFORM = "battlenet";
        public const string descen = "em";
        public const string exe = "Battle.net.exe";
        public const string battlenet_class = "Qt5151QWindowIcon";
        public const string battlenet_win = "Battle.net";
        public static readonly List<string> battlenet_win_list = new List<string>() { "Вход в учетную запись Battle.net", "Battle.net Login" };

        /// <summary>
        /// Shared agent folder under CommonApplicationData; product.db and the agent's own
        /// .patch.result are read from here.
        /// </summary>
        public static string path_agent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Battle.net\Agent");

        public static async Task<string> GetInstallPlatrorm()
        {
            return await RegManager.Reg_Read_Task(RegKey, RegPath, RegName);
        }

        /// <summary>
        /// Получить параметры игры установки 
        /// </summary>
        /// <returns></returns>
        public static async Task<InstallGame> GetInstallGame(string id_game)
        {

            // Both paths start empty, so a caller gets empty strings rather than null when the
            // game is not found.
            InstallGame result = new InstallGame { PathGame = "", PathLiberty = "" };

            string fileBd = Path.Combine(path_agent, @"product.db");
            // A missing product.db leaves both paths empty.
            LocalBattlenet localBdAgent = File.Exists(fileBd) ? await ParceBD(id_game, fileBd) : new LocalBattlenet();

            // pathProduct is accepted only when the folder still exists; PathLiberty then carries
            // the database file the path came from.
            if (Directory.Exists(localBdAgent.pathProduct))
            {
                result.PathGame = localBdAgent.pathProduct;
                result.PathLiberty = fileBd;
            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Получить версию платформы
        /// </summary>
        /// <returns></returns>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            // The agent itself is looked up in product.db under the id "agent" and goes through
            // the same .build.info logic as a game.
            return await GetBattlenetVer("agent");
        }

        /// <summary>
        /// Аварийный мониторинг обновления партнерской платформы
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> MonitoringResultPlatform()
        {
            // GetFlag is true only when the agent's .patch.result holds exactly "0", and that case
            // returns false; a missing file or any other content returns true.
            if (await GetFlag(Path.Combine(path_agent, @".patch.result")))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Получить версию игры LocalBattlenet
        /// </summary>
        /// <param name="id_game"></param>
        /// <returns></returns>
        public static async Task<LocalSteam> GetBattlenetVer(string id_game)
        {

            // Only id is set up front, so if anything below throws, the caller still gets the id
            // with buildid and state_flags left at their defaults.
            LocalSteam result = new LocalSteam { id = id_game };
            try
            {
                string path_product = Path.Combine(path_agent, @"product.db");
                // There is no File.Exists check here: a missing or unreadable product.db throws
                // and lands in the catch below.
                LocalBattlenet localBdAgent = await ParceBD(id_game, path_product);

                LocalBattlenet localBdProduct = new LocalBattlenet();
                // Without an existing install folder localBdProduct stays empty, so the result
                // carries no build even if the database had one.
                if (Directory.Exists(localBdAgent.pathProduct))
                {
                    path_product = Path.Combine(localBdAgent.pathProduct, @".build.info");
                    if (File.Exists(path_product))
                    {
                        localBdProduct = await ParceBuildInfo(id_game, path_product);
                        // An empty buildid means ParceBuildInfo failed or found no usable version,
                        // so both values are taken from product.db instead.
                        if (string.IsNullOrEmpty(localBdProduct.buildid))
                        {
                            await MyLog.AddLog.InsertAsync("build.info error: ", "GetBattlenetVer");
                            localBdProduct.buildid = localBdAgent.buildid;
                            localBdProduct.state_flags = localBdAgent.state_flags;
                        }
                    }
                    else
                    {
                        localBdProduct.buildid = localBdAgent.buildid;
                        localBdProduct.state_flags = localBdAgent.state_flags;
                    }
                }


                result.buildid = localBdProduct.buildid;
                result.state_flags = localBdProduct.state_flags;

                // A mismatch is only logged; the .build.info values still go into the result.
                if (!string.IsNullOrEmpty(localBdAgent.buildid) && !string.IsNullOrEmpty(localBdProduct.buildid) && !localBdAgent.buildid.Equals(localBdProduct.buildid))
                {
                    await MyLog.AddLog.InsertAsync("GetBattlenetVer: Разные версии " + localBdAgent.buildid.ToString() + " != " + localBdProduct.buildid.ToString(), "GetBattlenetVer");
                }
            }
            catch (Exception ex)
            {
                await MyLog.AddLog.InsertAsync("GetBattlenetVer error:" + ex.Message, "GetBattlenetVer");
            }

            return result;


        }

        /// <summary>
        /// Получить версию по файлу .build.info
        /// </summary>
        /// <param name="id_game"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        private static async Task<LocalBattlenet> ParceBuildInfo(string id_game, string filename)
        {
            // Any parse failure is logged and returns this empty object, which makes
            // GetBattlenetVer fall back to the database values.
            LocalBattlenet result = new LocalBattlenet();
            try
            {
                string[] lines = File.ReadAllLines(filename);
                string[] header = lines[0].Split('|');
                string[] data = lines[1].Split('|');
                Dictionary<string, string> buildInfo = new Dictionary<string, string>();
                for (int i = 0; i < header.Length; i++)
                {
                    // Header cells are read as name!type and only the name is kept. For example, a
                    // header "Active!DEC:1|Version!STRING:0" with data "1|1.2.3" yields Active=1
                    // and Version=1.2.3. A repeated name makes Add throw, and a data row shorter
                    // than the header throws on data[i].
                    var key = header[i].Split('!');
                    buildInfo.Add(key[0], data[i]);
                }
                // A header without Version or Active throws KeyNotFoundException before
                // state_flags is set, leaving the empty result.
                result.buildid = await MyVersion.VersionReplase(buildInfo["Version"]);
                if (buildInfo["Active"] == "1")
                {
                    result.state_flags = true;
                }
                else
                {
                    result.state_flags = false;
                }
                

            }
            catch (Exception ex)
            {
                await MyLog.AddLog.InsertAsync("ParceBuildInfo error:" + ex.Message, "ParceBuildInfo");
            }
            return result;
        }

        /// <summary>
        /// Парсинг файла BD
        /// productInstall 1=WOW, 5=Diablo, 73=HearthStone
        /// </summary>
        /// <param name="id_game"></param>
        /// <param name="pathBD"></param>
        /// <returns></returns>
        public static async Task<LocalBattlenet> ParceBD(string id_game, string pathBD)
        {
            LocalBattlenet result = new LocalBattlenet();
            Fields pb;
            // Unlike the other readers this method catches nothing, so a missing file or a
            // malformed protobuf reaches the caller.
            using (var file = File.OpenRead(pathBD))
            {
                pb = Serializer.Deserialize<Fields>(file);
            }



            foreach (var item in pb.database)
            {
                // Only the first entry whose productInstall equals id_game is read; the break
                // after the config loop stops the outer scan.
                if (item.productInstall == id_game)
                {
                    // activeProcesses is split into lines and each line again on char 0x12. Every
                    // piece is a candidate path, with forward slashes turned into backslashes and
                    // invalid path characters removed.
                    string[] activeProcesses = item.activeProcesses.Split('\n');
                    foreach (var items in activeProcesses)
                    {
                        string[] activeProc = items.Split('\x12');
                        foreach (var proc in activeProc)
                        {
                            string item_path = await ReplaceChar(proc.Replace('/', '\\'));
                            // Text before the drive letter is dropped: for "xxC:\Games\App" the
                            // colon is at index 3, so Substring(2) gives "C:\Games\App". A colon
                            // at index 0 has no drive letter before it, and the piece is skipped.
                            int indexpath = item_path.IndexOf(':');
                            if (indexpath > 0)
                            {
                                item_path = item_path.Substring(indexpath - 1);

                                if (Directory.Exists(item_path))
                                {
                                    result.pathProduct = item_path;
                                    string path_instal = Path.Combine(result.pathProduct, @".patch.result");
                                    result.state_flags = await GetFlag(path_instal);
                                    // This break leaves only the loop over the pieces of one line,
                                    // so a later line with another existing folder replaces
                                    // pathProduct and state_flags.
                                    break;
                                }
                            }
                        }
                    }

                    // productConfigs is split on NUL characters; the first cleaned piece that
                    // begins with a colon is passed to MyVersion.VersionReplase as the build id.
                    string[] productConfigs = item.productConfigs.Split('\0');

                    foreach (var items in productConfigs)
                    {
                        string proc_conf = await ReplaceChar(items);

                        if (proc_conf.StartsWith(":"))
                        {
                            result.buildid = await MyVersion.VersionReplase(proc_conf);
                            break;
                        }
                    }
                    break;
                }

            }
            return result;
        }

        /// <summary>
        /// Прочитать flag - обновление = 0, обновление выполнено
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static async Task<bool> GetFlag(string path)
        {
            bool result = false;

            // The content must equal "0" exactly, with no trimming, so "0" followed by a newline
            // reads as false, as does a missing file.
            if (File.Exists(path))
            {
                var temp = File.ReadAllText(path);
                if (temp.Equals(@"0"))
                {
                    result = true;//Новая
                }
                else
                    result = false;//Старая
            }
            else
            {
                result = false;//Старая
            }
            return await Task.FromResult(result);

        }

        /// <summary>
        /// Очистить от недопустимых символов
        /// </summary>
        /// <param name="input"></param>
        /// <param name="replacement"></param>
        /// <returns></returns>
        private static async Task<string> ReplaceChar(string input, string replacement = "")
        {
            // Builds a regex character class from every character Path.GetInvalidPathChars reports
            // and deletes each occurrence; the regex is rebuilt on every call. On Windows that set
            // includes the control characters 0x00 to 0x1F, so separators left in split pieces are
            // removed too.
            Char[] InvalidPathChars = Path.GetInvalidPathChars();
            string regexPattern = String.Join("", InvalidPathChars);

            regexPattern = @"[" + regexPattern + "]";

            Regex rgx = new Regex(regexPattern);

            return await Task.FromResult(rgx.Replace(input, replacement));

        }

    }
    #endregion Battle.net

}
