/*
 * Locates the Lesta Game Center and its games on disk and reads their versions into LocalSteam
 * records. The center's folder comes from a path file under CommonApplicationData, with a
 * CurrentUser uninstall entry or a default folder as fallback. Its version.xml is deserialized
 * into Protocol to give the platform build. For a game id, a fixed apps subfolder is chosen, with
 * an alternate name if the first is missing, and the first file there whose text names an existing
 * directory points at game_info.xml. GetGamesVer deserializes that file, pads the client versions
 * with VerCorrect, and flags whether installed equals available.
 */
using ClassLibraryUC3;
using Microsoft.Win32;
using MyLog;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UtilityUC;

using static UtilityUC.RegManager;
using static UtilityUC.Utility;
using static VersionUC3.Steam;
using static ClassLibraryUC3.MyVersion;

namespace VersionUC3
{
    public class LestaGames
    {
        public const string PLATFORM = "lestagames";
        public static RegistryKey RegKey = Registry.CurrentUser;
        public const string RegPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Lesta Game Center";
        public const string RegName = "DisplayIcon";
        /// <summary>
        /// Default Game Center folder. GetGamesPath always builds its apps paths from it, whatever
        /// GetInstallPathGameCenter resolves.
        /// </summary>
        public static string def_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lesta", "GameCenter");
        public const string exe = "lgc.exe";
        public static async Task<LocalSteam> GetPlatformVer()
        {
            // state_flags is only set when version.xml exists; otherwise the record carries just
            // the id.
            LocalSteam app = new() { id = PLATFORM };
            string file_ver = Path.Combine(await GetInstallPathGameCenter(), "version.xml");
            if (File.Exists(file_ver))
            {


                XmlSerializer ser = new XmlSerializer(typeof(Protocol));

                using StreamReader fs = new StreamReader(file_ver);

                Protocol version_game_center = (Protocol)ser.Deserialize(fs);
                fs.Close();

                app.buildid = version_game_center.AgentUpdater.AppVersion;
                app.state_flags = true;



            }


            return await Task.FromResult(app);
        }

        public static async Task<string> GetInstallPathGameCenter(bool check = true)
        {
            var result = "";
            // The file's whole text is used as the folder path, untrimmed.
            string configFile = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lesta", "GameCenter", "data"), "lgc_path.dat");

            if (File.Exists(configFile))
            {
                
                result = File.ReadAllText(configFile);
                

            }

            // Also reached when the path file is absent, since an empty string is never an
            // existing directory.
            if (!Directory.Exists(result))
            {

                var pathReg = await Reg_Read_Task(RegKey, RegPath, RegName);

                var path_result = def_path;
                if (!string.IsNullOrEmpty(pathReg))
                {
                    // DisplayIcon names a file, so its containing folder becomes the candidate
                    // instead of def_path.
                    path_result = Path.GetDirectoryName(pathReg);
                }


                // With check true, a candidate folder lacking lgc.exe leaves result empty. With
                // check false, the candidate is returned untested.
                if (File.Exists(Path.Combine(path_result, exe)) || !check)
                {
                    result = path_result;
                }


            }



            return await Task.FromResult(result);
        }


        public static async Task<InstallGame> GetInstallGame(string idgame)
        {
            return new InstallGame { PathGame = await GetGamesPath(idgame) };


        }

        public static async Task<string> GetGamesPath(string id_game)
        {

            string config = "";
            string pathBase = "";
            // Each known id first maps to apps\<id>.production under def_path; for example,
            // "wows.ru" gives apps\wows.ru.production.
            switch (id_game)
            {
                case "wot.ru":
                    pathBase = Path.Combine(def_path, "apps", id_game + ".production");
                    break;
                case "wowp.ru":
                    pathBase = Path.Combine(def_path, "apps", id_game + ".production");
                    break;
                case "wows.ru":
                    pathBase = Path.Combine(def_path, "apps", id_game + ".production");
                    break;
                case "wotb.ru":
                    pathBase = Path.Combine(def_path, "apps", id_game + ".production");
                    break;
            }

            // Fallback names: "wot.ru" uses apps\mt.ru.production, and the others use the id's
            // first segment plus ".ww.production", so "wotb.ru" gives apps\wotb.ww.production.
            // Unknown ids leave pathBase empty.
            if (!Directory.Exists(pathBase))
            {
                switch (id_game)
                {
                    case "wot.ru":
                        pathBase = Path.Combine(def_path, "apps", "mt.ru.production");
                        break;
                    case "wowp.ru":
                        pathBase = Path.Combine(def_path, "apps", id_game.Split('.')[0] + ".ww.production");
                        break;
                    case "wows.ru":
                        pathBase = Path.Combine(def_path, "apps", id_game.Split('.')[0] + ".ww.production");
                        break;
                    case "wotb.ru":
                        pathBase = Path.Combine(def_path, "apps", id_game.Split('.')[0] + ".ww.production");
                        break;
                }



            }

            // GetFiles throws for an empty or missing pathBase. GetGamesVer and InstallGames.Get
            // catch and log that.
            string[] fileNames = Directory.GetFiles(pathBase);
            foreach (string name in fileNames)
            {
                // Each file's text is tried as an install folder, and the first existing one wins.
                // If none matches, config holds the last file's raw text (or stays empty when
                // there are no files), and game_info.xml is never appended.
                config = File.ReadAllText(name);
                if (Directory.Exists(config))
                {
                    config = Path.Combine(config, "game_info.xml");
                    break;
                }
            }




            return await Task.FromResult(config);
        }



        public static async Task<LocalSteam> GetGamesVer(string id_game)
        {
            LocalSteam games = new() { id = id_game };
            try
            {



                using StreamReader fs = new StreamReader(await GetGamesPath(id_game));
                // The root element is read into protocol using "client" as the default XML
                // namespace.
                XmlSerializer ser = new XmlSerializer(typeof(protocol), "client");

                protocol game = (protocol)ser.Deserialize(fs);
                fs.Close();



                string client_available = "";
                string client_installed = "";
                // Only the first part version whose name contains "client" is used. Without one,
                // both version strings stay empty.
                foreach (var ver in game.game.part_versions)
                {
                    if (ver.name.Contains("client"))
                    {
                        client_available = await VerCorrect(ver.available);
                        client_installed = await VerCorrect(ver.installed);
                        games.buildid = client_installed;
                        break;
                    }

                }

                // When ComparisonVer ranks installed below available, buildid reports the
                // available version. state_flags is true only when the two compare equal.
                if (await ComparisonVer(client_installed, client_available) < 0)
                {
                    games.buildid = client_available;
                }

                if (await ComparisonVer(client_available, client_installed) == 0)
                {
                    games.state_flags = true;
                }
                else
                {
                    games.state_flags = false;
                }



            }
            catch (Exception e)
            {
                await AddLog.InsertAsync("Lesta GetGamesVer error: " + e.Message, "GetGamesVer");
            }


            
            return await Task.FromResult(games);
        }
        static async Task<string> VerCorrect(string ver)
        {
            MyVersion new_ver = await ConvertVer(ver);

            if (new_ver.version.Count > 2)
            {
                for (int i = 2; i < new_ver.version.Count; i++)
                {
                    var s = new_ver.version.ElementAtOrDefault(i).ToString();
                    if (s.Length < 5)
                    {
                        do
                        {
                            s += "0";
                        }
                        while (s.Length < 5);
                        long.TryParse(s, out long m);
                        new_ver.version[i] = m;

                    }
                }
            }


            return await Task.FromResult(string.Join(".", new_ver.version.ToArray()));
        }
    }
}
