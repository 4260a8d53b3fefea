/*
 * Finds a game's launcher through a CurrentUser uninstall entry and reads that executable's
 * product version. GetPathGameReg maps each known game id to an uninstall key path.
 * GetInstallPlatrorm reads the key's DisplayIcon value as the executable path and also takes its
 * folder. GetGamesVer reads the version only when CheckCertificate accepts the executable against
 * the certificate list; otherwise buildid stays unset while state_flags remains true.
 */
using ClassLibraryUC3;
using Microsoft.Win32;
using MyLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using UtilityUC;

using static UtilityUC.RegManager;
using static UtilityUC.Utility;
using static VersionUC3.Steam;
using static ClassLibraryUC3.MyVersion;

namespace VersionUC3
{
    public class LevelInfinitePass
    {
        public const string PLATFORM = "lipass";
        public static RegistryKey RegKey = Registry.CurrentUser;

        public static List<string> certificate = new List<string> { "D34995B1A883E7EFD790299C5C7942AFD51316DB" };
        public static string RegPathBase = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        public static string RegName = "DisplayIcon";


        /// <summary>
        /// Взять путь установленного клиента по id игры
        /// </summary>
        /// <param name="idgame"></param>
        /// <returns></returns>
        public static async Task<InstallGame> GetInstallPlatrorm(string id_game)
        {
            var installDir = new InstallGame() { PathGame = "", PathLiberty = "" };
            var keyReg = RegKey;
            string path = await GetPathGameReg(id_game);

            string gamePath = await Reg_Read_Task(keyReg, path, RegName, "");

            // When nothing is read, both paths stay empty strings.
            if (!string.IsNullOrEmpty(gamePath))
            {
                // PathLiberty receives the launcher folder and PathGame the full executable path
                // taken from DisplayIcon.
                installDir.PathLiberty = Path.GetDirectoryName(gamePath);
                installDir.PathGame = gamePath;
            }



            return await Task.FromResult(installDir);
        }


        private static async Task<string> GetPathGameReg(string id_game)
        {
            string path = "";

            // Ids without a case return an empty string as the key path.
            switch (id_game)
            {
                case "lip-2073620":
                    path = RegPathBase + "arena_breakout_infinite_launcher";
                    break;
                case "lip-2507950":
                    path = RegPathBase + "df_launcher_global";
                    break;
                case "lip-3126180":
                    path = RegPathBase + "taris_launcher";
                    break;
            }

            return await Task.FromResult(path);
        }

        /// <summary>
        /// Взять Версию игры
        /// </summary>
        /// <param name="idgame"></param>
        /// <returns></returns>
        public static async Task<LocalSteam> GetGamesVer(string id_game)
        {
            LocalSteam app = new() { id = id_game, state_flags = true };

          var installGame =  await GetInstallPlatrorm(id_game);

            try
            {
                // A rejected certificate skips the version read without logging, so the record
                // comes back flagged but without a buildid.
                if (await CheckCertificate(installGame.PathGame, certificate, false))
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(installGame.PathGame);



                    string version = fvi.ProductMajorPart.ToString() + "." + fvi.ProductMinorPart.ToString() + "." + fvi.ProductBuildPart.ToString() + "." + fvi.ProductPrivatePart.ToString();

                    version = await VersionReplase(version);

                    app.buildid = version;
                }
            }
            catch (System.Exception ex)
            {

                // Exceptions from the certificate check or the version read are logged under
                // "GetGamesVer", and the record built so far is returned.
                await AddLog.InsertAsync(ex.Message, "GetGamesVer");
            }
            return app;
        }

    }

    
}
