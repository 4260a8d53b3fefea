/*
 * Dispatches version lookups to per-launcher helpers and hands back their LocalSteam result.
 * GetLocalVer first resolves the game id through Utility.Id_GameMirror, strips any '+' suffix from
 * the platform tag, then calls the helper matching that tag. The special tag "platform" reroutes
 * to GetPlatformVer, which treats the id as a launcher name and asks that launcher for its own
 * version. Unknown tags fall through to a default LocalSteam rather than raising an error.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using ClassLibraryUC3;
using UtilityUC;

namespace VersionUC3
{
    public static class Version_UC3
    {
        /// <summary>
        /// id_game is the game's identifier for the chosen launcher, or a launcher name when
        /// platform is "platform"; subkey is consumed only by the origin branch, which reads the
        /// registry instead of using the id.
        /// </summary>
        public static async Task<LocalSteam> GetLocalVer(string id_game, string platform, string subkey)
        {
            // The mirrored id replaces the caller's value, so every branch below, including the
            // "platform" reroute, sees the resolved id.
            id_game = await Utility.Id_GameMirror(id_game);
            // Only the text before the first '+' selects the branch, e.g. "steam+beta" becomes
            // "steam"; a tag without '+' splits into a one-element array, so index 0 is always
            // present.
            string[] ar_platform = platform.Split(new char[] { '+' });
            platform = ar_platform[0];
            LocalSteam ls = new LocalSteam();

            switch (platform)
            {
                case "steam":
                    ls = await Steam.GetSteamVer(id_game);
                    break;
                case "epic":
                    ls = await Epic.GetEpicVer(id_game);
                    break;
                case "battlenet":
                    ls = await Battlenet.GetBattlenetVer(id_game);
                    break;
                case "socialclub":
                    ls = await SocialClub.GetGameVer(id_game);
                    break;
                case "origin":
                    ls = await EADesktop.GetOriginVerReg(subkey);
                    break;
                case "uplay":
                    ls = await Uplay.GetUplayVer(id_game);
                    break;
                case WargamingNet.PLATFORM:
                    ls = await WargamingNet.GetGamesVer(id_game);
                    break;
                case "lestagames":
                    ls = await LestaGames.GetGamesVer(id_game);
                    break;
                case "battlestate":
                    // This lookup takes no id, since it is tied to a single game.
                    ls = await Battlestate.GetEscapeFromTarkovVer();
                    break;
                case VkPlay.PLATFORM:
                    ls = await VkPlay.GetGamesVer(id_game);
                    break;
                case "riotgames":
                    ls = await RiotGames.GetRiottVer(id_game);
                    break;
                case "genshinimpact":
                    ls = await GenshinImpact.GetGamesVer(id_game);
                    break;
                case "lipass":
                    ls = await LevelInfinitePass.GetGamesVer(id_game);
                    break;

                // Here id_game names a launcher such as "epic", and the result is that launcher's
                // version rather than a game's.
                case "platform":
                    ls = await GetPlatformVer(id_game);
                    break;
                // Local entries get a fixed build id of "1" and a true state flag without probing
                // anything on disk.
                case "local":
                    ls.buildid = "1";
                    ls.state_flags = true;
                    break;
                // Unknown platforms return the fresh LocalSteam with its default field values.
                default:
                    break;
            }
            return ls;
        }

        /// <summary>
        /// Covers the same launchers as GetLocalVer except "local", "lipass" and "platform"; any
        /// other name returns a default LocalSteam.
        /// </summary>
        public static async Task<LocalSteam> GetPlatformVer(string platform)
        {
            LocalSteam ls = new LocalSteam();

            switch (platform)
            {
                case "steam":
                // The steam_betta tag shares Steam's launcher version lookup.
                case "steam_betta":
                    ls = await Steam.GetPlatformVer();
                    break;
                case "epic":
                    ls = await Epic.GetPlatformVer();
                    break;
                case "battlenet":
                    ls = await Battlenet.GetPlatformVer();
                    break;
                case "origin":
                    ls = await EADesktop.GetPlatformVer();
                    break;
                case "uplay":
                    ls = await Uplay.GetPlatformVer();
                    break;
                case WargamingNet.PLATFORM:
                    ls = await WargamingNet.GetPlatformVer();
                    break;
                case "lestagames":
                    ls = await LestaGames.GetPlatformVer();
                    break;
                case "battlestate":
                    ls = await Battlestate.GetPlatformVer();
                    break;
                case VkPlay.PLATFORM:
                    ls = await VkPlay.GetPlatformVer();
                    break;
                case "riotgames":
                    ls = await RiotGames.GetPlatformVer();
                    break;
                case "genshinimpact":
                    ls = await GenshinImpact.GetPlatformVer();
                    break;
                case "socialclub":
                    ls = await SocialClub.GetPlatformVer();
                    break;
                default:
                    break;
            }
            return ls;
        }
    }
}
