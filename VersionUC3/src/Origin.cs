/*
 * Reads the installed version and readiness of the Origin client and of Origin or EA games on
 * Windows, returning each as a LocalSteam with buildid and state_flags that default to "0" and
 * false. GetPlatformVer reads the client's own registry key. GetOriginVerReg maps a game's Origin
 * Games DisplayName to its EA Games entry, and through its product GUID to the Uninstall key.
 * GetOriginVer parses .mfst manifests under ProgramData's Origin LocalContent into LocalOrigin and
 * ParametrsOrigin dictionaries, then looks for version files in each manifest's install path. The
 * methods share no state, so they can be called in any order.
 */
using ClassLibraryUC3;
using MyLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UtilityUC;

namespace VersionUC3
{
    public class Origin
    {
        /// <summary>
        /// buildid takes ClientVersion only when that value is non-empty. state_flags is true only
        /// for the exact string "true" in InstallSuccesfull, so "True" or an empty value leaves it
        /// false.
        /// </summary>
        public static async Task<LocalSteam> GetPlatformVer()
        {
            LocalSteam result = new LocalSteam
            {
                buildid = "0",
                state_flags = false
            };

            string pachreg_origin = @"SOFTWARE\WOW6432Node\Origin";

            string LocalOrigin_ClientVersion = await RegManager.Reg_Read_Task(Microsoft.Win32.Registry.LocalMachine, pachreg_origin, "ClientVersion", "");
            if (!string.IsNullOrEmpty(LocalOrigin_ClientVersion))
            {
                result.buildid = LocalOrigin_ClientVersion;
                string LocalOrigin_InstallSuccesfull = await RegManager.Reg_Read_Task(Microsoft.Win32.Registry.LocalMachine, pachreg_origin, "InstallSuccesfull", "");
                if (LocalOrigin_InstallSuccesfull == "true")
                {
                    result.state_flags = true;
                }
                else
                {
                    result.state_flags = false;
                }

            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// The first listed subkey with a non-empty DisplayName is used. That name must equal an EA
        /// Games entry's DisplayName exactly, by case-sensitive comparison, or the defaults are
        /// returned.
        /// </summary>
        public static async Task<LocalSteam> GetOriginVerReg(string subkey)
        {
            LocalSteam result = new LocalSteam
            {
                buildid = "0",
                state_flags = false
            };

            LocalOrigin LocalOriginNew = new LocalOrigin();

            // Names are not trimmed, so "a, b" looks up " b" with its leading space.
            string[] subkeyList = subkey.Split(',');

            string DisplayName = "";


            foreach (string item in subkeyList)
            {
                DisplayName = await RegManager.Reg_Read_Task(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Origin Games\" + item, "DisplayName", "");
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    await AddLog.InsertAsync("displayName=" + DisplayName, "GetOriginVerReg");
                    break;
                }
            }



            if (!string.IsNullOrEmpty(DisplayName))
            {
                string pach_reg = @"SOFTWARE\WOW6432Node\EA Games";

                // Получаем список имен подключей
                string[] subKeyNames = Utility.GetKeyNames(Microsoft.Win32.Registry.LocalMachine, pach_reg);

                // Перебираем подключи
                foreach (var namekey in subKeyNames)
                {
                    // Only the first EA Games subkey with a matching DisplayName is used, because
                    // both branches below break and later matches are never read.
                    if (await RegManager.Reg_Read_Task(Microsoft.Win32.Registry.LocalMachine, pach_reg + @"\" + namekey, "DisplayName", "") == DisplayName)
                    {
                        string UID = await RegManager.Reg_Read_Task(Microsoft.Win32.Registry.LocalMachine, pach_reg + @"\" + namekey, "Product GUID", "");
                        string pach_uninstall_reg = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + UID;
                        // The reported buildid comes from the Uninstall key's DisplayVersion, not
                        // from version.json.
                        result.buildid = await RegManager.Reg_Read_Task(Microsoft.Win32.Registry.LocalMachine, pach_uninstall_reg, "DisplayVersion", "");
                        LocalOriginNew.pathProduct = await RegManager.Reg_Read_Task(Microsoft.Win32.Registry.LocalMachine, pach_uninstall_reg, "InstallLocation", "");

                        // Here state_flags only means that version.json exists in InstallLocation.
                        // Its normalised "build" value goes into LocalOriginNew.buildid, which is
                        // used only in the log line below.
                        string pathjson = Path.Combine(LocalOriginNew.pathProduct, "version.json");
                        if (File.Exists(pathjson))
                        {
                            result.state_flags = true;
                            dynamic json_data = JsonConvert.DeserializeObject(File.ReadAllText(pathjson));
                            string json_buildid = json_data["build"];
                            LocalOriginNew.buildid = await MyVersion.VersionReplase(json_buildid);
                            break;
                        }
                        else
                        {
                            result.state_flags = false;
                            break;
                        }





                    }

                }
                await AddLog.InsertAsync($"json: subkey:{subkey} ver_local={result.buildid?.ToString()}json.buildid={LocalOriginNew.buildid?.ToString()} state_flags={result.state_flags.ToString()}", "GetOriginVerReg");
            }
            else
            {
                await AddLog.InsertAsync("NO displayName", "GetOriginVerReg");
            }

            return result;
        }

        public static async Task<LocalSteam> GetOriginVer(string prodictID)
        {
            LocalSteam result = new LocalSteam
            {
                buildid = "0"
            };

            LocalOrigin localOrigin = new LocalOrigin();


            string originContentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Origin\LocalContent");
            // Without LocalContent no manifest is read, and buildid stays "0".
            string[] idOriginUcDirs = Directory.Exists(originContentPath) ? Directory.GetDirectories(originContentPath) : new string[0];

            // i indexes parametrs, which grows across all folders.
            int i = 0;
            foreach (var idDir in idOriginUcDirs)
            {

                foreach (string id in prodictID.Split(','))
                {
                    string path = Path.Combine(idDir, id + ".mfst");
                    if (File.Exists(path))
                    {
                        localOrigin.parametrs.Add(new ParametrsOrigin());
                        string contentMfst = File.ReadAllText(path);
                        // The manifest body is in query-string form: pairs are joined by '&', and
                        // each key and value are split on '='. For example,
                        // "currentstate=kReadyToStart&contentversion=1.0" yields two entries.
                        string[] items = contentMfst.Split('&');
                        foreach (string item in items)
                        {
                            try
                            {
                                string[] keyValue = item.Split('=');
                                // The empty catch drops a pair with no '=' (index out of range)
                                // and a repeated key (Dictionary.Add throws), so a key keeps its
                                // first value. Any text after a second '=' in a value is lost.
                                localOrigin.parametrs[i].parametr.Add(keyValue[0], keyValue[1]);
                            }
                            catch { }


                        }

                        i = i + 1;
                    }


                    // This is checked even when the plain manifest existed, so one id can add two
                    // entries.
                    path = Path.Combine(idDir, id + "@subscription.mfst");
                    if (File.Exists(path))
                    {
                        localOrigin.parametrs.Add(new ParametrsOrigin());
                        string contentMfst = File.ReadAllText(path);

                        string[] items = contentMfst.Split('&');
                        foreach (string item in items)
                        {
                            try
                            {
                                string[] keyValue = item.Split('=');
                                localOrigin.parametrs[i].parametr.Add(keyValue[0], keyValue[1]);
                            }
                            catch { }


                        }
                        i = i + 1;
                    }



                }
            }

            //заранее сбрасываем в false
            bool state_flags = false;
            bool exit = false;
            // Manifests are scanned in parse order until one of them yields a version file.
            // state_flags is recomputed for every manifest visited, so the final value comes from
            // the last one.
            for (int ii = 0; ii < localOrigin.parametrs.Count; ii++)
            {
                string newpath = "";
                // Every parsed manifest must have contentversion and currentstate keys, because
                // the indexer throws KeyNotFoundException otherwise, and that ends the whole call.
                string ddrequiredportion = await MyVersion.VersionReplase(localOrigin.parametrs[ii].parametr["contentversion"]);


                List<string> pathlist = new List<string>();
                // Dictionary keys are unique, so pathlist holds at most one dipinstallpath.
                foreach (var item in localOrigin.parametrs[ii].parametr)
                {
                    if (item.Key.Equals("dipinstallpath"))
                    {
                        pathlist.Add(item.Value);
                    }
                }

                foreach (string path in pathlist)
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Only these three percent escapes are decoded, and only in lowercase
                        // form. For example, C%3a%5cGames%5cMy%20Game becomes C:\Games\My Game.
                        newpath = path
                       .Replace("%3a", ":")
                       .Replace("%5c", @"\")
                       .Replace("%20", " ");


                        string fullnamejson = Path.Combine(newpath, "version.json");
                        string fullname = Path.Combine(newpath, "gameversion.txt");
                        string fullname2 = Path.Combine(newpath, "VERSION.TXT");

                        // The build field of version.json is tried first, then gameversion.txt,
                        // then VERSION.TXT; the first file found sets buildid and stops all
                        // scanning. If none exists, buildid takes this manifest's contentversion
                        // whenever ComparisonVer(contentversion, buildid) is positive, starting
                        // from "0".
                        if (File.Exists(fullnamejson))
                        {
                            dynamic json_data = JsonConvert.DeserializeObject(File.ReadAllText(fullnamejson));
                            string json_buildid = json_data["build"];
                            result.buildid = await MyVersion.VersionReplase(json_buildid);
                            exit = true;
                            break;
                        }
                        else if (File.Exists(fullname))
                        {
                            result.buildid = await MyVersion.VersionReplase(File.ReadAllText(fullname));
                            exit = true;
                            break;
                        }
                        else if (File.Exists(fullname2))
                        {
                            result.buildid = await MyVersion.VersionReplase(File.ReadAllText(fullname2));
                            exit = true;
                            break;
                        }


                        else if (await MyVersion.ComparisonVer(ddrequiredportion, result.buildid) > 0)
                        {
                            result.buildid = ddrequiredportion;
                        }

                    }
                }

                // The match on kReadyToStart is exact and case-sensitive.
                if (localOrigin.parametrs[ii].parametr["currentstate"] == "kReadyToStart")
                {
                    state_flags = true;
                }
                else
                {
                    state_flags = false;
                }
                
                
                if (exit)
                {
                    break;
                }
            }

            if (state_flags)
            {
                result.state_flags = true;
            }
            else
            {
                result.state_flags = false;
            }




            return await Task.FromResult(result);
        }


    }

    /// <summary>
    /// A working holder that GetOriginVerReg fills with pathProduct and buildid, and GetOriginVer
    /// fills with parametrs.
    /// </summary>
    public class LocalOrigin
    {
        public string buildid { get; set; }
        public string pathProduct { get; set; }

        public bool state_flags { get; set; }

        /// <summary>
        /// Holds one entry per parsed manifest file, in parse order. It is initialised so that Add
        /// works on a new instance.
        /// </summary>
        public List<ParametrsOrigin> parametrs { get; set; } = new List<ParametrsOrigin>();
    }

    public class ParametrsOrigin
    {
        /// <summary>
        /// Holds the key/value pairs of one manifest, such as contentversion, currentstate and
        /// dipinstallpath. With the default comparer, key lookups are case-sensitive.
        /// </summary>
        public Dictionary<string, string> parametr { get; set; } = new Dictionary<string, string>();
    }
}
