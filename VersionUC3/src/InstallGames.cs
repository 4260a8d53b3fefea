/*
 * Dispatches an install-path lookup to the platform class named by the platform string and returns
 * the path as a string. Most platforms yield an InstallGame whose PathGame is taken, while vkplay
 * and wargaming return a string directly. An unknown platform name matches no case and returns an
 * empty string. An exception from any lookup is logged under "Get" and also returns the empty
 * string, because result is only assigned after a lookup completes.
 */
using MyLog;
using System;
using System.Threading.Tasks;
using static VersionUC3.Steam;
using static VersionUC3.EADesktop;
using static VersionUC3.Epic;
using static VersionUC3.GaijinEntertainment;
using static VersionUC3.LestaGames;
using static VersionUC3.WargamingNet;
using static VersionUC3.RiotGames;
using static VersionUC3.VkPlay;

namespace VersionUC3
{
    public class InstallGames
    {

        public static async Task<string> Get(string platform, string id_game)
        {
            string result = "";
            try
            {
                switch (platform)
                {
                    case "steam":
                        result = (await Steam.GetInstallGame(id_game)).PathGame;
                        break;
                    case "battlenet":
                        result = (await Battlenet.GetInstallGame(id_game)).PathGame;
                        break;
                    case "battlestate":
                        // This lookup takes no game id, so id_game is ignored for this platform.
                        result = (await Battlestate.GetInstallGame()).PathGame;
                        break;
                    // The "origin" key is served by the EADesktop class.
                    case "origin":
                        result = (await EADesktop.GetInstallGame(id_game)).PathGame;
                        break;
                    case "epic":
                        result = (await Epic.GetInstallGame(id_game)).PathGame;
                        break;
                    case "lestagames":
                        // For this platform PathGame is the path of a game_info.xml file rather
                        // than a folder.
                        result = (await LestaGames.GetInstallGame(id_game)).PathGame;
                        break;
                    case "riotgames":
                        result = (await RiotGames.GetInstallGame(id_game)).PathGame;
                        break;
                    case "vkplay":
                        result =  await VkPlay.GetGamesPathReg(id_game);
                        break;
                    case "wargaming":
                        result = await WargamingNet.GetGamesPath(id_game);
                        break;

                }

            }
            catch (Exception ex)
            {
                await AddLog.InsertAsync(ex.Message, "Get");
            }

            return result;
        }


    }

}
