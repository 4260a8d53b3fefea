/*
 * Maps a game id to an Uninstall key name and reads that key's DisplayIcon value from the 64-bit
 * CurrentUser registry view. As a side effect it stores a folder name in static state.
 */
using ClassLibraryUC3;
using Microsoft.Win32;
using MyLog;
using Newtonsoft.Json;
using System.Xml.Serialization;
using UtilityUC;

using static UtilityUC.RegManager;
using static UtilityUC.Utility;
using static VersionUC3.Steam;

namespace VersionUC3
{
    public class GaijinEntertainment
    {
        public const string PLATFORM = "gaijin";

        public static string folder_game = "";
        public static string GetInstallGame(string id_game)
        {
            var dir_path = "";

            switch (id_game)
            {
                case "g-2887580":
                    dir_path = "{24d5d643-d665-4511-907d-13081b5ef58e}_is1";
                    folder_game = "active_matter";
                    break;
            }

            // For an unmatched id, dir_path stays empty and the read targets the Uninstall key
            // itself. In that case folder_game keeps whatever an earlier call set.
            return Reg_Read64(RegistryHive.CurrentUser,
                $"SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{dir_path}",
                "DisplayIcon");
        }
    }
}
