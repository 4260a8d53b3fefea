// Stand-in for the outside SteamIDs_Engine library, which no package registry serves: own code,
// written from the calls in UtilityUC/src/ConvertSteamID.cs. It does the real conversions between
// STEAM_0:Y:Z, U:1:W (W = 2Z + Y) and the 64-bit form 76561197960265728 + W.
using System;

namespace SteamIDs_Engine
{
    public static class SteamIDConvert
    {
        private const long Base64 = 76561197960265728;

        public static string Steam64ToSteam2(long steam64)
        {
            return AccountToSteam2(steam64 - Base64);
        }

        public static string Steam32ToSteam2(string steam32)
        {
            return AccountToSteam2(Steam32ToAccount(steam32));
        }

        public static string Steam2ToSteam32(string steam2)
        {
            return "U:1:" + Steam2ToAccount(steam2);
        }

        public static string Steam64ToSteam32(long steam64)
        {
            return "U:1:" + (steam64 - Base64);
        }

        public static long Steam2ToSteam64(string steam2)
        {
            return Base64 + Steam2ToAccount(steam2);
        }

        public static long Steam32ToSteam64(string steam32)
        {
            return Base64 + Steam32ToAccount(steam32);
        }

        private static string AccountToSteam2(long account)
        {
            return "STEAM_0:" + (account % 2) + ":" + (account / 2);
        }

        // "STEAM_0:Y:Z" gives 2Z + Y.
        private static long Steam2ToAccount(string steam2)
        {
            string[] parts = steam2.Split(':');
            return Convert.ToInt64(parts[2]) * 2 + Convert.ToInt64(parts[1]);
        }

        // "U:1:W" (brackets allowed) gives W.
        private static long Steam32ToAccount(string steam32)
        {
            string[] parts = steam32.Trim('[', ']').Split(':');
            return Convert.ToInt64(parts[2]);
        }
    }
}
