/*
 * Normalises one Steam account identifier given in any of three text forms and returns a
 * MainGlabals holding all three forms plus a success flag. Square brackets are stripped first.
 * Then each output field is filled by its own block, which re-tests the input against the same
 * three patterns in the same order and converts through SteamIDs_Engine.SteamIDConvert where the
 * form differs.
 */
using System;
using System.Threading.Tasks;

namespace UtilityUC
{
    public static class ConvertSteamID
    {
        /// <summary>
        /// Example: "[U:1:42]" loses its brackets and matches only Steam32Regex. The Steam2 and
        /// Steam64 fields are then converted from "U:1:42", and the 32 field is rebuilt as
        /// "[U:1:42]".
        /// </summary>
        public static async Task<MainGlabals> Converter(string inputtext)
        {
            MainGlabals mainGlabals = new MainGlabals();
            // result starts true and is only ever cleared, so one block that does not recognise
            // the input, or any exception, leaves it false.
            mainGlabals.result = true;
            try
            {
                // Brackets are removed wherever they appear, so the 32 form matches Steam32Regex
                // with or without them.
                if (inputtext.Contains("[") || inputtext.Contains("]"))
                {
                    inputtext = inputtext.Replace("]", "").Replace("[", "");
                }

                //STEAMID 2
                if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam2Regex))
                {
                    mainGlabals.g_sSteamID2 = inputtext;
                }
                //STEAMID 64
                else if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam64Regex))
                {
                    mainGlabals.g_sSteamID2 = SteamIDs_Engine.SteamIDConvert.Steam64ToSteam2(Convert.ToInt64(inputtext));
                }
                //STEAMID 32
                else if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam32Regex))
                {
                    mainGlabals.g_sSteamID2 = SteamIDs_Engine.SteamIDConvert.Steam32ToSteam2(inputtext);
                }
                //ERROR
                else
                {
                    // Each block writes "ERROR" on its own, so unrecognised input gives "ERROR" in
                    // all three fields.
                    mainGlabals.g_sSteamID2 = "ERROR";
                    mainGlabals.result = false;
                }

                //STEAMID 32
                if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam2Regex))
                {
                    mainGlabals.g_sSteamID32 = string.Format("[{0}]", SteamIDs_Engine.SteamIDConvert.Steam2ToSteam32(inputtext));
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam64Regex))
                {
                    mainGlabals.g_sSteamID32 = string.Format("[{0}]", SteamIDs_Engine.SteamIDConvert.Steam64ToSteam32(Convert.ToInt64(inputtext)));
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam32Regex))
                {
                    mainGlabals.g_sSteamID32 = string.Format("[{0}]", inputtext);
                }
                //ERROR
                else
                {
                    mainGlabals.g_sSteamID32 = "ERROR";
                    mainGlabals.result = false;
                }

                //STEAMID 64
                if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam2Regex))
                {
                    mainGlabals.g_sSteamID64 = SteamIDs_Engine.SteamIDConvert.Steam2ToSteam64(inputtext).ToString();
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam64Regex))
                {
                    mainGlabals.g_sSteamID64 = inputtext;
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(inputtext, MainGlabals.Steam32Regex))
                {
                    mainGlabals.g_sSteamID64 = SteamIDs_Engine.SteamIDConvert.Steam32ToSteam64(inputtext).ToString();
                }
                //ERROR
                else
                {
                    mainGlabals.g_sSteamID64 = "ERROR";
                    mainGlabals.result = false;
                }
            }
            catch (Exception e)
            {
                // On an exception, such as a null inputtext failing at Contains, fields not yet
                // assigned keep their initial values from MainGlabals.
                await MyLog.AddLog.InsertAsync(e.Message);
                mainGlabals.result = false;
            }
            return await Task.FromResult(mainGlabals);
        }
    }

    public class MainGlabals
    {
        /// <summary>
        /// The patterns are anchored and have different fixed prefixes, so a bare input matches at
        /// most one of them. Steam64Regex allows exactly 17 digits, which always fits
        /// Convert.ToInt64.
        /// </summary>
        public const string Steam2Regex = "^STEAM_0:[0-1]:([0-9]{1,10})$";
        public const string Steam32Regex = "^U:1:([0-9]{1,10})$";
        public const string Steam64Regex = "^7656119([0-9]{10})$";
        public bool result;
        public string g_sSteamID2 = "STEAM_0:1:12345678";
        public string g_sSteamID32 = "[U:1:24691357]";
        public string g_sSteamID64 = "76561197984957085";
        public string InfoText = "INFO";
    }
}
