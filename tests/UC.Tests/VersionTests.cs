/*
 * Drives the version, install-path and launcher-path lookups for each game platform against
 * registry values, folders and files that each test lays down itself. Every class derives from
 * MachineTest, so each test gets a fresh Fixture that removes its keys and tracked folders
 * afterwards. All the classes sit in one xUnit collection, so they do not run in parallel. Classes
 * whose platform keeps paths or accepted thumbprints in static fields save that value on
 * construction and restore it in Dispose before the Fixture cleans up.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using VersionUC3;
using Xunit;

namespace UC.Tests
{
    /// <summary>
    /// Tests that write the launchers' real registry keys and folders: they run one at a time.
    /// </summary>
    [Collection("machine")]
    public abstract class MachineTest : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own Fixture and its own
        /// cleanup.
        /// </summary>
        protected readonly Fixture m = new Fixture();
        protected static readonly RegistryKey HKLM = Registry.LocalMachine, HKCU = Registry.CurrentUser;
        protected const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        protected const string Uninstall32 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
        public virtual void Dispose() => m.Dispose();

        /// <summary>
        /// Returns the Error text of GetPachPlatform2. The tests treat an empty string as the
        /// launcher having been found.
        /// </summary>
        protected static async Task<string> Error(string platform, string id = "") => (await PathPlatform.GetPachPlatform2(platform, id)).Error;
    }

    public class SteamTests : MachineTest
    {
        string steam;

        /// <summary>
        /// Writes the client folder into the registry, then a libraryfolders.vdf that lists the
        /// client folder as library 0 and a second temp folder as library 1. It then adds two app
        /// manifests in library 1, the client manifest with its version, and steam.exe.
        /// </summary>
        void Install()
        {
            steam = m.Temp();
            string library = m.Temp();
            m.Reg(HKCU, Steam.RegPath, Steam.RegName, steam);
            m.File(Path.Combine(steam, "steamapps", "libraryfolders.vdf"), $"\"libraryfolders\"\n{{\n\t\"0\"\n\t{{\n\t\t\"path\"\t\t\"{steam}\"\n\t}}\n\t\"1\"\n\t{{\n\t\t\"path\"\t\t\"{library}\"\n\t}}\n}}\n");
            // The test expects StateFlags 4 to give state_flags true here, and 6 for app 440 to
            // give false.
            m.File(Path.Combine(library, "steamapps", "appmanifest_730.acf"), "\"AppState\"\n{\n\t\"appid\"\t\t\"730\"\n\t\"StateFlags\"\t\t\"4\"\n\t\"installdir\"\t\t\"Counter-Strike Global Offensive\"\n\t\"buildid\"\t\t\"15123456\"\n}\n");
            m.File(Path.Combine(library, "steamapps", "appmanifest_440.acf"), "\"AppState\"\n{\n\t\"StateFlags\"\t\t\"6\"\n\t\"installdir\"\t\t\"Team Fortress 2\"\n\t\"buildid\"\t\t\"999\"\n}\n");
            m.File(Path.Combine(steam, "package", "steam_client_win32.manifest"), "\"ClientManifest\"\n{\n\t\"version\"\t\t\"1712345678\"\n}\n");
            m.Exe(Path.Combine(steam, "steam.exe"));
        }

        [Fact]
        public async Task GameInASecondLibrary()
        {
            Install();
            var game = await Version_UC3.GetLocalVer("730", "steam", "");
            Assert.Equal(("15123456", true), (game.buildid, game.state_flags));
            // A platform name with text after steam still goes to the Steam lookup, and an unknown
            // app id gives a null buildid.
            var pending = await Version_UC3.GetLocalVer("440", "steam+x", "");
            Assert.Equal(("999", false), (pending.buildid, pending.state_flags));
            Assert.Null((await Version_UC3.GetLocalVer("1", "steam", "")).buildid);
            // The game folder is resolved from installdir under library 1's steamapps/common, not
            // under the client folder.
            string path = await InstallGames.Get("steam", "730");
            Assert.EndsWith(Path.Combine("steamapps", "common", "Counter-Strike Global Offensive"), path);
            Assert.DoesNotContain(steam, path);
            // The version in steam_client_win32.manifest answers both the steam_betta platform
            // query and GetLocalVer with type platform.
            Assert.Equal("1712345678", (await Version_UC3.GetPlatformVer("steam_betta")).buildid);
            Assert.Equal("1712345678", (await Version_UC3.GetLocalVer("steam", "platform", "")).buildid);
            Assert.Equal("", await Error("steam"));
            Assert.Equal(Path.Combine(steam, "steam.exe"), (await PathPlatform.GetPachPlatform("steam", true)).StartInfo.FileName);
        }

        [Fact]
        public async Task MissingLauncher()
        {
            // With no registry value present, the error text names the registry path that was
            // looked for.
            Assert.Contains(@"Software\Valve\Steam", await Error("steam_betta"));
            Assert.Null((await Version_UC3.GetLocalVer("730", "steam", "")).buildid);
            Assert.Equal("", (await PathPlatform.GetPachPlatform("steam", true)).StartInfo.FileName);
        }
    }

    public class EpicTests : MachineTest
    {
        [Fact]
        public async Task InstalledGamesAndLauncher()
        {
            string dir = m.Temp(), data = m.Temp(), game = m.Temp();
            m.Reg(HKLM, Epic.RegPath, Epic.RegName, dir);
            m.Reg(HKLM, Epic.RegPathData, Epic.RegNameData, data);
            // Each .item file under Manifests is a JSON record. bIsIncompleteInstall false gives
            // state_flags true, true gives false, and InstallLocation is what InstallGames
            // returns.
            m.File(Path.Combine(data, "Manifests", "A.item"), "{\"AppName\":\"Fortnite\",\"InstallLocation\":\"" + game + "\",\"AppVersionString\":\"++Fortnite+Release-30.10\",\"bIsIncompleteInstall\":false}");
            m.File(Path.Combine(data, "Manifests", "B.item"), "{\"AppName\":\"Sugar\",\"InstallLocation\":\"x\",\"AppVersionString\":\"2.0\",\"bIsIncompleteInstall\":true}");
            string exe = m.Exe(Path.Combine(dir, "Launcher", "Portal", "Binaries", "Win64", Epic.exe));

            var fortnite = await Version_UC3.GetLocalVer("Fortnite", "epic", "");
            Assert.Equal(("++Fortnite+Release-30.10", true), (fortnite.buildid, fortnite.state_flags));
            Assert.False((await Version_UC3.GetLocalVer("Sugar", "epic", "")).state_flags);
            Assert.Equal(game, await InstallGames.Get("epic", "Fortnite"));
            Assert.Equal("1.0.0.0", (await Version_UC3.GetPlatformVer("epic")).buildid);
            var start = (await PathPlatform.GetPachPlatform2("epic", "")).Process.StartInfo;
            // The launcher starts in its install folder, not in the Win64 folder that holds the
            // executable.
            Assert.Equal((dir, exe), (start.WorkingDirectory, start.FileName));
        }

        [Fact]
        public async Task MissingLauncher()
        {
            Assert.Contains(@"EpicGames\Unreal Engine", await Error("epic"));
            Assert.False((await Version_UC3.GetPlatformVer("epic")).state_flags);
        }
    }

    public class BattlenetTests : MachineTest
    {
        /// <summary>
        /// path_agent is static, so its value is saved here and put back in Dispose.
        /// </summary>
        readonly string agent = Battlenet.path_agent;
        public override void Dispose() { Battlenet.path_agent = agent; base.Dispose(); }

        /// <summary>
        /// Builds one protobuf length-delimited field. The tag byte is the field number shifted
        /// left by 3 with wire type 2, followed by a single length byte, so each value must stay
        /// under 128 bytes to be read as a one-byte varint.
        /// </summary>
        static byte[] Field(int number, params byte[][] parts)
        {
            byte[] value = parts.SelectMany(x => x).ToArray();
            return new[] { (byte)(number << 3 | 2), (byte)value.Length }.Concat(value).ToArray();
        }

        static byte[] Text(string text) => Encoding.UTF8.GetBytes(text);

        // An entry of product.db: uid, user settings (install path, region), cached product state.
        static byte[] Entry(string uid, string path, string version) =>
            Field(1, Field(1, Text(uid)), Field(3, Field(1, Text(path)), Field(2, Text("eu"))), Field(4, Field(1, new byte[] { 0x20, 0 }, Field(7, Text(version)))));

        string Install(string active)
        {
            Battlenet.path_agent = m.Temp();
            // ParceBD keeps a path from the letter before its drive colon: "Z:ucN" is a folder of
            // that name in the current folder.
            string root = "Z:uc" + Guid.NewGuid().ToString("N").Substring(0, 8), wow = m.Dir(root + "wow"), launcher = m.Dir(root + "agent");
            // product.db holds two entries: the agent with version 2.30.1.15000, and the game with
            // its folder and version.
            File.WriteAllBytes(Path.Combine(Battlenet.path_agent, "product.db"), Entry("agent", launcher, "2.30.1.15000").Concat(Entry("wow", wow, "1.14.3.12345")).ToArray());
            // .build.info is a pipe-separated table whose Active column comes from the argument.
            // The tests expect 1 to mark the build current and 0 not.
            m.File(Path.Combine(wow, ".build.info"), "Branch!STRING:0|Active!DEC:1|Version!STRING:0\neu|" + active + "|1.14.3.12345\n");
            m.File(Path.Combine(launcher, ".patch.result"), "0");
            return wow;
        }

        [Fact]
        public async Task CurrentGameAndAgent()
        {
            string wow = Install("1");
            var game = await Version_UC3.GetLocalVer("wow", "battlenet", "");
            Assert.Equal(("1.14.3.12345", true), (game.buildid, game.state_flags));
            Assert.Equal(wow, await InstallGames.Get("battlenet", "wow"));
            var launcher = await Version_UC3.GetPlatformVer("battlenet");
            Assert.Equal(("2.30.1.15000", true), (launcher.buildid, launcher.state_flags));
        }

        [Fact]
        public async Task GameNotCurrentAndMissingLauncher()
        {
            Install("0");
            Assert.False((await Version_UC3.GetLocalVer("wow", "battlenet", "")).state_flags);
            // With no registry entry present, the error names Battlenet.RegPath.
            Assert.Contains(Battlenet.RegPath, await Error("battlenet"));
        }

        [Fact]
        public async Task MonitoringResultPlatform()
        {
            Battlenet.path_agent = m.Temp();
            // An agent folder without .patch.result gives true, and without product.db the game
            // path is empty. Once a .patch.result of 0 is written, the result turns false.
            Assert.True(await Battlenet.MonitoringResultPlatform());
            Assert.Equal("", (await Battlenet.GetInstallGame("wow")).PathGame);
            m.File(Path.Combine(Battlenet.path_agent, ".patch.result"), "0");
            Assert.False(await Battlenet.MonitoringResultPlatform());
        }
    }

    public class SocialClubTests : MachineTest
    {
        [Fact]
        public async Task GameLauncherAndSocialClub()
        {
            // Game and launcher versions come from DisplayVersion under their 32-bit uninstall
            // keys, which are found by key name.
            m.Reg(HKLM, Uninstall32 + "Red Dead Redemption 2", "DisplayVersion", "1.0.1491.50");
            m.Reg(HKLM, Uninstall32 + "Rockstar Games Launcher", "DisplayVersion", "1.0.95.2110");
            string dir = m.Temp();
            // The install folder is stored wrapped in double quotes; both GetInstallSocialClub and
            // the start info give it back without them.
            m.Reg(HKLM, SocialClub.RegPath, SocialClub.RegName, "\"" + dir + "\"");
            m.Exe(Path.Combine(dir, SocialClub.exe));
            m.Reg(HKLM, Uninstall32 + "Rockstar Games Social Club", "UninstallString", Path.Combine(dir, "uninstall.exe"));

            var game = await Version_UC3.GetLocalVer("rdr2", "socialclub", "");
            Assert.Equal(("1.0.1491.50", true), (game.buildid, game.state_flags));
            var launcher = await Version_UC3.GetPlatformVer("socialclub");
            Assert.Equal(("1.0.95.2110", true), (launcher.buildid, launcher.state_flags));
            var start = (await PathPlatform.GetPachPlatform2("socialclub", "")).Process.StartInfo;
            Assert.Equal(dir, start.WorkingDirectory);
            Assert.Equal(dir, await SocialClub.GetInstallSocialClub());
        }

        [Fact]
        public async Task MissingLauncher()
        {
            Assert.False((await Version_UC3.GetPlatformVer("socialclub")).state_flags);
            Assert.Contains(SocialClub.RegPath, await Error("socialclub"));
        }
    }

    public class EADesktopTests : MachineTest
    {
        string Game(string subkey, string name)
        {
            string dir = m.Temp(), key = Uninstall32 + "uc" + Guid.NewGuid().ToString("N");
            m.Reg(HKLM, @"SOFTWARE\WOW6432Node\Origin Games\" + subkey, "DisplayName", name + "™");
            m.Reg(HKLM, key, "DisplayName", name);
            m.Reg(HKLM, key, "DisplayVersion", "1.0.0.1");
            m.Reg(HKLM, key, "InstallLocation", dir);
            return dir;
        }

        [Fact]
        public async Task CurrentGameAndLauncher()
        {
            string dir = Game("OFB-EAST:1", "UC Game One");
            m.File(Path.Combine(dir, "version.json"), "{\"build\":\"1.2.3.4\"}");
            // The third argument is a comma-separated id list: NONE matches nothing, so the second
            // id is used. The version comes from version.json in the install folder.
            var game = await Version_UC3.GetLocalVer("", "origin", "NONE,OFB-EAST:1");
            Assert.Equal(("1.2.3.4", true), (game.buildid, game.state_flags));
            Assert.Equal(dir, await InstallGames.Get("origin", "OFB-EAST:1"));

            string ea = m.Temp();
            m.Reg(HKLM, EADesktop.RegPath2, EADesktop.RegName, ea);
            // The launcher version is read from the version key of version.properties, which has
            // CRLF line ends and another key after it.
            m.File(Path.Combine(ea, "EA Desktop", "version.properties"), "version=12.0.175.5218\r\nother=1");
            m.Exe(Path.Combine(ea, "EA Desktop", EADesktop.exe_update));
            Assert.Equal("12.0.175.5218", (await Version_UC3.GetPlatformVer("origin")).buildid);
            Assert.Equal("", await Error("origin"));
        }

        [Fact]
        public async Task StagedGameAndMissingLauncher()
        {
            string dir = Game("OFB-EAST:2", "UC Game Two");
            // A file ending in _DiP_Staged makes the game pending: state_flags is false and
            // buildid falls back to DisplayVersion.
            m.File(Path.Combine(dir, "data.big_DiP_Staged"), "");
            var game = await Version_UC3.GetLocalVer("", "origin", "OFB-EAST:2");
            Assert.Equal(("1.0.0.1", false), (game.buildid, game.state_flags));
            Assert.Contains("EA Desktop", await Error("origin"));
            // With the install folder removed, GetOriginVerReg still returns the registry
            // DisplayVersion with state_flags true.
            Directory.Delete(Game("OFB-EAST:4", "UC Game Four"));
            var removed = await EADesktop.GetOriginVerReg("OFB-EAST:4");
            Assert.Equal(("1.0.0.1", true), (removed.buildid, removed.state_flags));
        }
    }

    public class OriginTests : MachineTest
    {
        /// <summary>
        /// Lies under the machine's shared application data folder; m.Dir registers it so that the
        /// Fixture deletes it afterwards.
        /// </summary>
        readonly string content = Path.Combine(Fixture.CommonData, "Origin", "LocalContent");

        [Fact]
        public async Task PlatformAndRegistryVersions()
        {
            m.Reg(HKLM, @"SOFTWARE\WOW6432Node\Origin", "ClientVersion", "10.5.129");
            m.Reg(HKLM, @"SOFTWARE\WOW6432Node\Origin", "InstallSuccesfull", "true");
            // ClientVersion gives the version, and InstallSuccesfull set to true gives state_flags
            // true.
            var client = await Origin.GetPlatformVer();
            Assert.Equal(("10.5.129", true), (client.buildid, client.state_flags));

            string dir = m.Temp(), guid = "{" + Guid.NewGuid() + "}";
            m.Reg(HKLM, @"SOFTWARE\WOW6432Node\Origin Games\OFB-EAST:3", "DisplayName", "UC Old Game");
            m.Reg(HKLM, @"SOFTWARE\WOW6432Node\EA Games\UC Old Game", "DisplayName", "UC Old Game");
            m.Reg(HKLM, @"SOFTWARE\WOW6432Node\EA Games\UC Old Game", "Product GUID", guid);
            m.Reg(HKLM, Uninstall32 + guid, "DisplayVersion", "2.0.0.7");
            m.Reg(HKLM, Uninstall32 + guid, "InstallLocation", dir);
            // The lookup goes from the Origin Games DisplayName to the EA Games key of that name,
            // then to its Product GUID, then to the uninstall key named by that GUID. Without
            // version.json the registry version comes back with state_flags false; adding
            // version.json turns it true.
            var game = await Origin.GetOriginVerReg("OFB-EAST:3");
            Assert.Equal(("2.0.0.7", false), (game.buildid, game.state_flags));
            m.File(Path.Combine(dir, "version.json"), "{\"build\":\"2.0.0.8\"}");
            Assert.True((await Origin.GetOriginVerReg("OFB-EAST:3")).state_flags);
        }

        /// <summary>
        /// Writes a .mfst file as a query string. Slashes in the path become %5c and spaces %20,
        /// the URL encodings of backslash and space.
        /// </summary>
        string Manifest(string folder, string id, string version, string state, string path) =>
            m.File(Path.Combine(content, folder, id + ".mfst"), "id=" + id + "&contentversion=" + version + "&currentstate=" + state + "&dipinstallpath=" + path.Replace("/", "%5c").Replace(" ", "%20"));

        [Fact]
        public async Task LocalContentManifests()
        {
            m.Dir(content);
            string game = m.Temp();
            m.File(Path.Combine(game, "gameversion.txt"), "3.1.0.2\n");
            Manifest("A", "OFB-1", "3.0.0.0", "kReadyToStart", game);
            var result = await Origin.GetOriginVer("OFB-1");
            Assert.Equal(("3.1.0.2", true), (result.buildid, result.state_flags));
        }

        [Fact]
        public async Task ManifestsInTwoFoldersEachKeepTheirEntry()
        {
            var none = await Origin.GetOriginVer("OFB-1");
            // With no LocalContent folder, the result is 0 with state_flags false.
            Assert.Equal(("0", false), (none.buildid, none.state_flags));
            m.Dir(content);
            Manifest("A", "OFB-1", "1.0.0.5", "kReadyToStart", m.Temp());
            Manifest("B", "OFB-2", "1.0.0.7", "kReadyToStart", m.Temp());
            var result = await Origin.GetOriginVer("OFB-1,OFB-2");
            Assert.Equal(("1.0.0.7", true), (result.buildid, result.state_flags));
        }
    }

    public class UplayTests : MachineTest
    {
        const string Launcher = @"SOFTWARE\WOW6432Node\Ubisoft\Launcher";

        string Install()
        {
            string game = m.Temp();
            // Game 635 is looked up in Installs\635, whose InstallDir holds uplay_install.state.
            m.Reg(HKLM, Launcher + @"\Installs\635", "InstallDir", game);
            m.File(Path.Combine(game, "uplay_install.state"), "header\n(1A2B)\n");
            return game;
        }

        [Fact]
        public async Task CurrentGameAndLauncher()
        {
            Install();
            // The id 635/x finds the install under 635. The parenthesized value in the state file
            // is read as hex, so 1A2B gives 6699.
            var game = await Version_UC3.GetLocalVer("635/x", "uplay", "");
            Assert.Equal(("6699", true), (game.buildid, game.state_flags));
            // A second Install overwrites InstallDir with a new folder. Its state file has an
            // empty pair followed by (0FF), which gives 255.
            m.File(Path.Combine(Install(), "uplay_install.state"), "header\n()\n(0FF)\n");
            Assert.Equal("255", (await Version_UC3.GetLocalVer("635", "uplay", "")).buildid);
            string dir = m.Temp();
            m.Reg(HKLM, Launcher, "InstallDir", dir);
            m.Reg(HKLM, Launcher, "Version", "152.0.0");
            m.File(Path.Combine(dir, "version.txt"), "152.0.0");
            m.Exe(Path.Combine(dir, Uplay.exe));
            // All four launcher pieces (InstallDir, Version, version.txt and the executable) are
            // in place before 152.0.0 with state true and an empty error are expected.
            var launcher = await Version_UC3.GetPlatformVer("uplay");
            Assert.Equal(("152.0.0", true), (launcher.buildid, launcher.state_flags));
            Assert.Equal("", await Error("uplay"));
        }

        [Fact]
        public async Task PendingUpdateAndMissingLauncher()
        {
            string game = Install();
            // A file under uplay_download\635 makes state_flags false.
            m.File(Path.Combine(game, "uplay_download", "635", "chunk.bin"), "x");
            Assert.False((await Version_UC3.GetLocalVer("635", "uplay", "")).state_flags);
            Assert.Contains(Uplay.RegPath, await Error("uplay"));
        }
    }

    public class WargamingAndLestaTests : MachineTest
    {
        /// <summary>
        /// def_path is static in both classes, so both values are saved here and put back in
        /// Dispose.
        /// </summary>
        readonly string wargaming = WargamingNet.def_path, lesta = LestaGames.def_path;
        public override void Dispose() { WargamingNet.def_path = wargaming; LestaGames.def_path = lesta; base.Dispose(); }

        /// <summary>
        /// Writes apps\&lt;app&gt;\path under the center folder, holding the game folder, then
        /// game_info.xml in that folder with a locale part and a client part. The client part
        /// carries the installed and available versions. Returns the xml path, which
        /// InstallGames.Get is expected to give back.
        /// </summary>
        string GameInfo(string center, string app, string installed, string available)
        {
            string game = m.Temp();
            m.File(Path.Combine(center, "apps", app, "path"), game);
            return m.File(Path.Combine(game, "game_info.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<protocol xmlns=\"client\" name=\"game_info\" version=\"6.3\"><game><id>" + app + "</id><installed>true</installed><part_versions><version name=\"locale\" installed=\"1\" available=\"2\" /><version name=\"client\" installed=\"" + installed + "\" available=\"" + available + "\" /></part_versions></game></protocol>");
        }

        const string VersionXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<protocol name=\"version\" version=\"2.1\"><agent_updater><app_version>24.01.00.1234</app_version><version_name>24.1</version_name></agent_updater></protocol>";

        [Fact]
        public async Task Wargaming()
        {
            WargamingNet.def_path = m.Temp();
            string info = GameInfo(WargamingNet.def_path, "wot.ww.production", "1.24.0.1.1234", "1.24.0.1.1234");
            // The short id wot finds the app folder wot.ww.production. Installed equal to
            // available gives true, and the test expects buildid in the form 1.24.0.10000.1234.
            var game = await Version_UC3.GetLocalVer("wot", "wargaming", "");
            Assert.Equal(("1.24.0.10000.1234", true), (game.buildid, game.state_flags));
            Assert.Equal(info, await InstallGames.Get("wargaming", "wot"));
            GameInfo(WargamingNet.def_path, "wows.eu.production", "0.12.1.0", "0.12.2.0");
            Assert.False((await Version_UC3.GetLocalVer("wows", "wargaming", "")).state_flags);

            m.File(Path.Combine(WargamingNet.def_path, "version.xml"), VersionXml);
            Assert.Equal("24.01.00.1234", (await Version_UC3.GetPlatformVer("wargaming")).buildid);
            // version.xml alone already gives the platform version from app_version, but the error
            // keeps its missing-file prefix until the executable exists.
            Assert.StartsWith("Отсутствует фаил:", await Error("wargaming"));
            m.Exe(Path.Combine(WargamingNet.def_path, WargamingNet.exe));
            Assert.Equal("", await Error("wargaming"));
        }

        [Fact]
        public async Task Lesta()
        {
            LestaGames.def_path = m.Temp();
            string info = GameInfo(LestaGames.def_path, "mt.ru.production", "1.24.0.1", "1.24.0.1");
            // The id wot.ru is expected to resolve to the app folder mt.ru.production.
            var game = await Version_UC3.GetLocalVer("wot.ru", "lestagames", "");
            Assert.Equal(("1.24.0.10000", true), (game.buildid, game.state_flags));
            Assert.Equal(info, await InstallGames.Get("lestagames", "wot.ru"));
            GameInfo(LestaGames.def_path, "wows.ru.production", "0.12.1", "0.12.2");
            // For 0.12.1 installed against 0.12.2 available, the test expects buildid 0.12.20000
            // and state false.
            var old = await Version_UC3.GetLocalVer("wows.ru", "lestagames", "");
            Assert.Equal(("0.12.20000", false), (old.buildid, old.state_flags));

            // Before version.xml and the executable exist, the error names LestaGames.RegPath.
            Assert.Contains(LestaGames.RegPath, await Error("lestagames"));
            m.File(Path.Combine(LestaGames.def_path, "version.xml"), VersionXml);
            m.Exe(Path.Combine(LestaGames.def_path, LestaGames.exe));
            Assert.Equal("24.01.00.1234", (await Version_UC3.GetPlatformVer("lestagames")).buildid);
            Assert.Equal("", await Error("lestagames"));
        }
    }

    public class BattlestateTests : MachineTest
    {
        [Fact]
        public async Task TarkovAndLauncher()
        {
            string game = m.Temp(), launcher = m.Temp();
            m.Reg(HKLM, Uninstall32 + "EscapeFromTarkov", "InstallLocation", game);
            // The uninstall key alone, without ConsistencyInfo in the game folder, gives
            // state_flags false.
            Assert.False((await Version_UC3.GetLocalVer("", "battlestate", "")).state_flags);
            // The Version field of ConsistencyInfo becomes the buildid.
            m.File(Path.Combine(game, "ConsistencyInfo"), "{\"Version\":\"0.14.1.2.29197\",\"Entries\":[]}");
            var eft = await Version_UC3.GetLocalVer("", "battlestate", "");
            Assert.Equal(("0.14.1.2.29197", true), (eft.buildid, eft.state_flags));
            Assert.Equal(game, await InstallGames.Get("battlestate", ""));

            // Until the launcher key exists, the error names Battlestate.RegPath.
            Assert.Contains(Battlestate.RegPath, await Error("battlestate"));
            m.Reg(HKLM, Battlestate.RegPath, Battlestate.RegName, launcher);
            m.Reg(HKLM, Battlestate.RegPath, "DisplayVersion", "1.0.0.0");
            m.Exe(Path.Combine(launcher, Battlestate.exe));
            Assert.True((await Version_UC3.GetPlatformVer("battlestate")).state_flags);
            Assert.Equal("", await Error("battlestate"));
        }
    }

    public class VkPlayTests : MachineTest
    {
        readonly string center = VkPlay.def_path;
        public override void Dispose() { VkPlay.def_path = center; base.Dispose(); }

        [Fact]
        public async Task GamesAndLauncher()
        {
            VkPlay.def_path = m.Temp();
            string games = m.Temp();
            // GameCenter.ini gives the games folder and, under [UMS], the launcher version 4.1650.
            m.File(Path.Combine(VkPlay.def_path, "GameCenter.ini"), "[Main]\nGamesInstallPath=" + games + "\n[UMS]\ngamecenter4=4.1650\n");
            // Each game folder has -gup-/last.xml with Build, Pure and GAMEID attributes. Games
            // are looked up by GAMEID, not by folder name, and Pure 0 is expected to give
            // state_flags false.
            m.File(Path.Combine(games, "Other", "-gup-", "last.xml"), "<Manifest Build=\"1\" Pure=\"1\"><Misc GAMEID=\"0.2000\" /></Manifest>");
            m.File(Path.Combine(games, "Warface", "-gup-", "last.xml"), "<Manifest Build=\"1234\" Pure=\"1\"><Misc GAMEID=\"0.1177\" /></Manifest>");
            m.File(Path.Combine(games, "Old", "-gup-", "last.xml"), "<Manifest Build=\"77\" Pure=\"0\"><Misc GAMEID=\"0.3000\" /></Manifest>");

            var game = await Version_UC3.GetLocalVer("0.1177", "vkplay", "");
            Assert.Equal(("1234", true), (game.buildid, game.state_flags));
            Assert.False((await Version_UC3.GetLocalVer("0.3000", "vkplay", "")).state_flags);
            Assert.Equal(Path.Combine(games, "Warface"), await VkPlay.GetGamesPath("0.1177"));
            Assert.Equal(Path.Combine(games, "Warface"), await InstallGames.Get("vkplay", "0.1177"));
            // An unknown GAMEID gives an empty path.
            Assert.Equal("", await VkPlay.GetGamesPath("0.9999"));
            Assert.Equal("4.1650", (await Version_UC3.GetPlatformVer("vkplay")).buildid);
            // No launcher executable is written, so the error starts with the missing-file text.
            Assert.StartsWith("Отсутствует фаил:", await Error("vkplay"));
        }
    }

    public class RiotGamesTests : MachineTest
    {
        readonly string riot = Path.Combine(Fixture.CommonData, "Riot Games");
        /// <summary>
        /// certificate is a static list of accepted thumbprints; a copy is kept and restored in
        /// Dispose.
        /// </summary>
        readonly List<string> certificate = RiotGames.certificate.ToList();
        public override void Dispose() { RiotGames.certificate = certificate; base.Dispose(); }

        /// <summary>
        /// Writes the product settings yaml with the full and root install paths, and a
        /// content-metadata.json whose version carries a +branch suffix.
        /// </summary>
        string Game()
        {
            m.Dir(riot);
            string root = m.Temp(), full = Path.Combine(root, "League of Legends");
            m.File(Path.Combine(riot, "Metadata", "league_of_legends.live", "league_of_legends.live.product_settings.yaml"), $"product_install_full_path: \"{full}\"\nproduct_install_root: \"{root}\"\n");
            m.File(Path.Combine(full, "Game", "content-metadata.json"), "{\"version\":\"14.5.565.1234+branch\"}");
            return full;
        }

        void Settings(string userPath) => m.File(Path.Combine(riot, "Metadata", "Riot Client", "Riot Client.settings.yaml"), "user_data_paths:\n  - \"" + userPath + "\"\n");

        [Fact]
        public async Task GameAndClient()
        {
            string full = Game();
            var game = await Version_UC3.GetLocalVer("league_of_legends", "riotgames", "");
            // The part after + is dropped, so 14.5.565.1234+branch gives 14.5.565.1234.
            // InstallGames returns the install root, which is the parent of the full path.
            Assert.Equal(("14.5.565.1234", true), (game.buildid, game.state_flags));
            Assert.Equal(Path.GetDirectoryName(full), await InstallGames.Get("riotgames", "league_of_legends"));
            // A .db-journal file in the install folder makes state_flags false.
            m.File(Path.Combine(full, "x.db-journal"), "");
            Assert.False((await Version_UC3.GetLocalVer("league_of_legends", "riotgames", "")).state_flags);

            string client = m.Temp();
            // RiotClientInstalls.json points rc_live at the client executable. That executable is
            // then signed, and its thumbprint is accepted in lower case.
            m.File(Path.Combine(riot, "RiotClientInstalls.json"), "{\"rc_live\":\"" + Path.Combine(client, RiotGames.exe) + "\"}");
            RiotGames.certificate.Add(m.Signed(Path.Combine(client, RiotGames.exe)).ToLower());
            // The settings list a user path under /home/ followed by the current user name, which
            // is expected to pass the error check.
            Settings("/home/" + Environment.UserName + "/Riot");
            Assert.Equal("1.0.0", (await Version_UC3.GetPlatformVer("riotgames")).buildid);
            Assert.Equal("", await Error("riotgames"));
            // With the thumbprint taken out of the list, the client version is null.
            RiotGames.certificate = certificate.ToList();
            Assert.Null((await Version_UC3.GetPlatformVer("riotgames")).buildid);
        }

        [Fact]
        public async Task SignedExecutableWhenNoMetadata()
        {
            string full = Game();
            File.Delete(Path.Combine(full, "Game", "content-metadata.json"));
            m.Exe(Path.Combine(full, "unsigned.exe"));
            Assert.Null((await RiotGames.GetRiottVer("league_of_legends")).buildid);
            RiotGames.certificate.Add(m.Signed(Path.Combine(full, "LeagueClient.exe")));
            Assert.Equal("1.0.0.0", (await RiotGames.GetRiottVer("league_of_legends")).buildid);
        }

        [Fact]
        public async Task ClientSettingsAndClearData()
        {
            m.Dir(riot);
            // With the folder present but no settings file, the error starts with the missing-file
            // text and GetRiotClientSettings gives an empty string.
            Assert.StartsWith("Отсутствует фаил:", await Error("riotgames"));
            Assert.Equal("", await RiotGames.GetRiotClientSettings());
            // The user name is upper-cased in the path and is still expected to match.
            string user = Path.Combine(m.Temp(), Environment.UserName.ToUpper());
            Settings(user);
            Assert.Equal(user, await RiotGames.GetRiotClientSettings());
            string secrets = m.File(Path.Combine(user, "Data", "RiotGamesPrivateSettings.yaml"), "riot-login:\n  persist:\n    value: \"secret\"\n    name: keep\n");
            // ClearDataRiot empties only the persist value under riot-login and leaves the other
            // lines as written. The yaml parse below confirms the value is an empty string.
            await RiotGames.ClearDataRiot();
            Assert.Equal(new[] { "riot-login:", "  persist:", "    value: \"\"", "    name: keep" }, File.ReadAllLines(secrets));
            Assert.Equal("", new YamlDotNet.Serialization.Deserializer().Deserialize<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(File.ReadAllText(secrets))["riot-login"]["persist"]["value"]);

            Settings("/home/someone-else/Riot");
            // A path belonging to another user makes GetRiotClientSettings throw, and the error
            // text names that path.
            await Assert.ThrowsAsync<Exception>(() => RiotGames.GetRiotClientSettings());
            Assert.Contains("someone-else", await Error("riotgames"));
        }
    }

    public class GenshinImpactTests : MachineTest
    {
        [Fact]
        public async Task GameAndLauncher()
        {
            string game = m.Temp(), launcher = m.Temp();
            // The game folder comes from GameInstallPath under the HKCU key for hk4e_global, and
            // the version from game_version in its config.ini.
            m.Reg(HKCU, @"SOFTWARE\Cognosphere\HYP\1_0\hk4e_global", "GameInstallPath", game);
            m.File(Path.Combine(game, "config.ini"), "[General]\ngame_version=5.2.0\n");
            var version = await Version_UC3.GetLocalVer("hk4e_global", "genshinimpact", "");
            Assert.Equal(("5.2.0", true), (version.buildid, version.state_flags));

            Assert.Contains(GenshinImpact.RegPath, await Error("genshinimpact"));
            m.Reg(HKLM, GenshinImpact.RegPath, GenshinImpact.RegName, launcher);
            m.Dir(Path.Combine(launcher, "games"));
            Assert.False((await Version_UC3.GetPlatformVer("genshinimpact")).state_flags);
            m.Exe(Path.Combine(launcher, GenshinImpact.exe));
            m.Dir(Path.Combine(launcher, "0.9.0.0"));
            Assert.False((await Version_UC3.GetPlatformVer("genshinimpact")).state_flags);
            m.Dir(Path.Combine(launcher, "1.0.0.0"));
            var current = await Version_UC3.GetPlatformVer("genshinimpact");
            Assert.Equal(("1.0.0.0", true), (current.buildid, current.state_flags));
            Assert.Equal(launcher, (await PathPlatform.GetPachPlatform2("genshinimpact", "")).Process.StartInfo.WorkingDirectory);
        }
    }

    public class LevelInfinitePassTests : MachineTest
    {
        readonly List<string> certificate = LevelInfinitePass.certificate.ToList();
        public override void Dispose() { LevelInfinitePass.certificate = certificate; base.Dispose(); }

        [Fact]
        public async Task SignedLauncher()
        {
            // Before the uninstall key exists, the error is exactly this fixed text.
            Assert.Equal("Отсутствует запись в реестре об установленной игре ", await Error("lipass", "lip-2073620"));
            string exe = Path.Combine(m.Temp(), "launcher.exe");
            LevelInfinitePass.certificate.Add(m.Signed(exe));
            // The launcher is found through DisplayIcon of its HKCU uninstall key. Its version
            // comes from the signed executable once the thumbprint is accepted.
            m.Reg(HKCU, Uninstall + "arena_breakout_infinite_launcher", "DisplayIcon", exe);
            var game = await Version_UC3.GetLocalVer("lip-2073620", "lipass", "");
            Assert.Equal(("1.0.0.0", true), (game.buildid, game.state_flags));
            var start = (await PathPlatform.GetPachPlatform2("lipass", "lip-2073620")).Process.StartInfo;
            Assert.Equal((Path.GetDirectoryName(exe), exe), (start.WorkingDirectory, start.FileName));

            LevelInfinitePass.certificate = certificate.ToList();
            // With the thumbprint list restored, the version is null.
            Assert.Null((await Version_UC3.GetLocalVer("lip-2073620", "lipass", "")).buildid);
        }
    }

    public class OtherPlatformTests : MachineTest
    {
        [Fact]
        public async Task GaijinGameByItsUninstallKey()
        {
            Assert.Equal("Отсутствует запись в реестре об установленной игре ", await Error("gaijin", "g-2887580"));
            string exe = Path.Combine(m.Temp(), "win64", "game.exe");
            // The game id is matched to this uninstall key. The start info takes the folder of
            // DisplayIcon as the working directory and the bare file name as FileName.
            m.Reg(HKCU, Uninstall + "{24d5d643-d665-4511-907d-13081b5ef58e}_is1", "DisplayIcon", exe);
            var start = (await PathPlatform.GetPachPlatform2("gaijin", "g-2887580")).Process.StartInfo;
            Assert.Equal((Path.GetDirectoryName(exe), "game.exe"), (start.WorkingDirectory, start.FileName));
            Assert.Equal("active_matter", GaijinEntertainment.folder_game);
        }

        [Fact]
        public async Task LocalAndUnknownPlatforms()
        {
            var local = await Version_UC3.GetLocalVer("any", "local", "");
            // The local platform reports version 1 as current. An unknown platform gives a null
            // buildid, an error naming the id, and an empty install path.
            Assert.Equal(("1", true), (local.buildid, local.state_flags));
            Assert.Null((await Version_UC3.GetLocalVer("any", "nothing", "")).buildid);
            Assert.Contains("any", await Error("nothing", "any"));
            Assert.Equal("", await InstallGames.Get("nothing", "any"));
        }

        [Fact]
        public async Task OlderRegistryLookup()
        {
            string dir = m.Temp();
            // The registry value is a backslash-joined executable path. The lookup is expected to
            // return it as Path.Combine of the folder and wgc.exe, with the folder as the working
            // directory.
            m.Reg(HKCU, WargamingNet.RegPath, WargamingNet.RegName, dir + @"\wgc.exe");
            var wargaming = await PathPlatform.GetPachPlatform("wargaming", true);
            Assert.Equal((Path.Combine(dir, "wgc.exe"), dir), (wargaming.StartInfo.FileName, wargaming.StartInfo.WorkingDirectory));
            m.Reg(HKLM, @"SOFTWARE\Wow6432Node\EpicGames\Unreal Engine", "INSTALLDIR", dir);
            // The Wow6432Node value set above gives a path only when true is passed.
            Assert.Equal("", (await PathPlatform.GetPachPlatform("epic", false)).StartInfo.FileName);
            Assert.Equal(Path.Combine(dir, Epic.exe), (await PathPlatform.GetPachPlatform("epic", true)).StartInfo.FileName);
        }

        [Fact]
        public async Task SteamPrefillResult()
        {
            string dir = m.Temp();
            Assert.False((await SteamPrefill.GetResultRentalgames(dir, "730")).state_flags);
            // rentalgames.result holds id:flag text. 730:1 gives true, an id not present gives
            // false, and 730:0 gives false.
            m.File(Path.Combine(dir, SteamPrefill.PLATFORM, "rentalgames.result"), "730:1");
            Assert.True((await SteamPrefill.GetResultRentalgames(dir, "730")).state_flags);
            Assert.False((await SteamPrefill.GetResultRentalgames(dir, "440")).state_flags);
            m.File(Path.Combine(dir, SteamPrefill.PLATFORM, "rentalgames.result"), "730:0");
            Assert.False((await SteamPrefill.GetResultRentalgames(dir, "730")).state_flags);
        }
    }
}
