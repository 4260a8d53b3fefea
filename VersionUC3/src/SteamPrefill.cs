/*
 * Reports whether a result file under pathRentalgames/SteamPrefill marks a given game id as
 * finished. GetResultRentalgames reads "rentalgames.result", splits its text on ':' and sets
 * state_flags to true only for an exact "id:1" match with the requested id. A missing file, any
 * other number of parts, or an exception gives false, and exceptions are also logged.
 */
using ClassLibraryUC3;
using System;
using System.IO;
using System.Threading.Tasks;

namespace VersionUC3
{
    public class SteamPrefill
    {
        public const string PLATFORM = "SteamPrefill";

        public static async Task<LocalSteam> GetResultRentalgames(string pathRentalgames, string id_game)
        {
            LocalSteam result = new LocalSteam() { id = id_game };

            try
            {
                string path_file_rentalgames = Path.Combine(pathRentalgames, PLATFORM, "rentalgames.result");

                if (File.Exists(path_file_rentalgames))
                {
                    string[] res = File.ReadAllText(path_file_rentalgames).Split(':');

                    // With text "730:1" and id_game "730" the flag becomes true. A matching part
                    // count with a different id or flag leaves state_flags as LocalSteam sets it.
                    // The text is not trimmed, so a trailing newline after "1" does not match.
                    if (res.Length == 2)
                    {
                        if (res[0] == id_game && res[1] == "1")
                        {
                            result.state_flags = true;
                        }
                    }
                    else
                    {
                        result.state_flags = false;
                    }
                }
                else
                {
                    result.state_flags = false;
                }
            }
            catch(Exception ex)
            {
                await MyLog.AddLog.InsertAsync(ex.Message, "GetResultRentalgames");
                result.state_flags = false;
            }
            return result;

        }

    }
}
