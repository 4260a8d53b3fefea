/*
 * Covers the utility library's static helpers one class at a time: Steam ID conversion, log
 * searching and following, registry reads and writes, process lookup and killing, and protobuf
 * round trips of the Valve settings types. The log tests write their own files into a fresh temp
 * folder that Dispose deletes. The registry tests use a GUID-named key under both hives and remove
 * it afterwards. The process test starts a renamed copy of a system binary, so name lookups match
 * only that process.
 */
using ClassLibraryUC3;
using Microsoft.Win32;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UtilityUC;
using Xunit;

namespace UC.Tests
{
    public class ConvertSteamIDTests
    {
        [Theory]
        [InlineData("STEAM_0:1:12345678")]
        [InlineData("[U:1:24691357]")]
        [InlineData("76561197984957085")]
        public async Task AnyFormGivesAllThree(string input)
        {
            // Each form yields all three. STEAM_0:1:12345678 is account 2 × 12345678 + 1 =
            // 24691357, and adding 76561197960265728 gives 76561197984957085.
            var ids = await ConvertSteamID.Converter(input);
            Assert.True(ids.result);
            Assert.Equal(new[] { "STEAM_0:1:12345678", "[U:1:24691357]", "76561197984957085" }, new[] { ids.g_sSteamID2, ids.g_sSteamID32, ids.g_sSteamID64 });
        }

        [Fact]
        public async Task EvenAccountKeepsItsParity()
        {
            // The brackets are optional. The even account 24691356 gives Y = 0 and Z = 12345678,
            // and 76561197960265728 + 24691356 = 76561197984957084.
            var ids = await ConvertSteamID.Converter("U:1:24691356");
            Assert.Equal("STEAM_0:0:12345678", ids.g_sSteamID2);
            Assert.Equal("76561197984957084", ids.g_sSteamID64);
        }

        [Fact]
        public async Task UnknownTextGivesError()
        {
            // Text that fits none of the three forms sets result to false and every field to
            // ERROR.
            var ids = await ConvertSteamID.Converter("STEAM_1:2:3");
            Assert.False(ids.result);
            Assert.Equal("ERROR", ids.g_sSteamID2);
            Assert.Equal("ERROR", ids.g_sSteamID32);
            Assert.Equal("ERROR", ids.g_sSteamID64);
        }
    }

    public class LogReadTests : IDisposable
    {
        readonly string dir = Fixture.NewDir();
        public void Dispose() => Directory.Delete(dir, true);

        string Write(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public async Task SearchesOneFileAndLists()
        {
            string a = Write("a.log", "start", "x KEY=1", "y KEY=2");
            string b = Write("b.log", "other");
            // ReadIndex reports the offset of the last match in the file text, here the second
            // KEY, and -1 for a file that does not exist.
            Assert.Equal(File.ReadAllText(a).LastIndexOf("KEY"), await LogRead.ReadIndex(a, "KEY"));
            Assert.Equal(-1, await LogRead.ReadIndex(Path.Combine(dir, "none.log"), "KEY"));
            Assert.True(await LogRead.Read(a, "y KEY"));
            Assert.False(await LogRead.Read(b, "KEY"));
            // The list form is true when any listed file matches and false for an empty list.
            // Reading a.log leaves a.temp beside it.
            Assert.True(await LogRead.Read(new List<string> { b, a }, "KEY"));
            Assert.False(await LogRead.Read(new List<string>(), "KEY"));
            Assert.True(File.Exists(Path.Combine(dir, "a.temp")));
        }

        [Fact]
        public async Task SearchesFoldersByPattern()
        {
            Write("game.log", "abc ready here");
            Write("game.txt", "ready");
            // CopyLog returns only the .temp copies it made; game.txt does not match *.log and is
            // not copied.
            var copies = await LogRead.CopyLog(dir, "*.log");
            Assert.Equal(new[] { Path.Combine(dir, "game.temp") }, copies);
            // game.temp, the copy made above, matches too and is passed over.
            Assert.True((await LogRead.Read(dir, "ready", "game.*")).Result);

            var found = await LogRead.Read(dir, "ready", "*.log");
            Assert.True(found.Result);
            // Index is the offset just past the match: "abc ready" is 9 characters long, and a new
            // search starting from 9 finds nothing later.
            Assert.Equal("abc ready".Length, found.Index);
            Assert.False((await LogRead.Read(dir, "ready", "*.log", found.Index)).Result);

            string empty = Directory.CreateDirectory(Path.Combine(dir, "empty")).FullName;
            var inList = await LogRead.Read(new List<string> { empty, dir }, "ready", "*.log");
            Assert.True(inList.Result);
            // With a start index of 3, the empty folder alone has nothing to match.
            Assert.False((await LogRead.Read(new List<string> { empty }, "ready", "*.log", 3)).Result);
        }

        [Fact]
        public async Task ReadsLines()
        {
            string a = Write("lines.log", "one", "two", "x KEY=val", "y KEY=next", "ok at 10 ok");
            var line = await LogRead.ReadLine(a, "KEY=");
            // ReadLine returns the text after the key together with the line's number counted from
            // 1: the third line gives val at 3.
            Assert.Equal(("val", 3), (line.Message, line.Index));
            line = await LogRead.ReadLine(a, "KEY=", line.Index);
            Assert.Equal(("next", 4), (line.Message, line.Index));
            line = await LogRead.ReadLine(a, "KEY=", line.Index);
            Assert.False(line.Result);
            Assert.Equal(4, line.Index);

            var all = await LogRead.ReadLineAll(a, "ok", 4);
            Assert.Equal(("ok at 10 ok", 11), (all.Message, all.Index));
            Assert.False((await LogRead.ReadLineAll(a, "absent")).Result);
            string b = Write("resume.log", "ok then ok", "later");
            // Resuming from the first call's own Index returns the same line and offset again.
            all = await LogRead.ReadLineAll(b, "ok", (await LogRead.ReadLineAll(b, "ok")).Index);
            Assert.Equal(("ok then ok", 10), (all.Message, all.Index));
        }

        [Fact]
        public async Task FollowsAGrowingLog()
        {
            string a = Write("grow.log", "first", "second");
            var seen = new List<string>();
            LogRead.CallbackMes callback = mes => { seen.Add(mes); return Task.CompletedTask; };
            var state = await LogRead.GetTextLog(a, new LogResult(), callback);
            Assert.Equal(new[] { "first", "second" }, seen);

            // The file is unchanged, so no line is sent a second time.
            state = await LogRead.GetTextLog(a, state, callback);
            Assert.Equal(2, seen.Count);

            File.AppendAllText(a, "third" + Environment.NewLine);
            // The write time is moved past the stored LastWriteTime so that the next call sees the
            // file as changed. Only the new line then reaches the callback, and Index counts 3
            // lines.
            File.SetLastWriteTime(a, state.LastWriteTime.AddSeconds(5));
            state = await LogRead.GetTextLog(a, state, callback);
            Assert.Equal(new[] { "first", "second", "third" }, seen);
            Assert.Equal(3, state.Index);
        }
    }

    public class RegManagerTests : IDisposable
    {
        readonly string key = @"Software\UCTests_" + Guid.NewGuid().ToString("N");
        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(key, false);
            Registry.LocalMachine.DeleteSubKeyTree(key, false);
        }

        [Fact]
        public async Task WritesAndReadsBack()
        {
            await RegManager.Reg_Write_CreateSubKey(Registry.CurrentUser, key, "Plain", "one");
            // An int written through the 64-bit view reads back as the string 42.
            await RegManager.Reg_Write64_CreateSubKey(RegistryHive.LocalMachine, key + @"\Sub", "Wide", 42);
            Assert.Equal("one", RegManager.Reg_Read(Registry.CurrentUser, key, "Plain"));
            Assert.Equal("one", await RegManager.Reg_Read_Task(Registry.CurrentUser, key, "Plain"));
            Assert.Equal("42", RegManager.Reg_Read64(RegistryHive.LocalMachine, key + @"\Sub", "Wide"));
            Assert.Equal("42", await RegManager.Reg_Read64_Task(RegistryHive.LocalMachine, key + @"\Sub", "Wide"));
        }

        [Fact]
        public async Task MissingKeyOrValueGivesDefault()
        {
            await RegManager.Reg_Write_CreateSubKey(Registry.CurrentUser, key, "Plain", "one");
            Assert.Equal("def", RegManager.Reg_Read(Registry.CurrentUser, key, "Other", "def"));
            Assert.Equal("def", await RegManager.Reg_Read_Task(Registry.CurrentUser, key + @"\None", "Plain", "def"));
            // Without a default, the 64-bit read of a missing key gives an empty string rather
            // than null.
            Assert.Equal("", RegManager.Reg_Read64(RegistryHive.LocalMachine, key + @"\None", "Wide"));
            Assert.Equal("def", await RegManager.Reg_Read64_Task(RegistryHive.LocalMachine, key + @"\None", "Wide", "def"));
        }
    }

    public class ProcManagerTests
    {
        [Fact]
        public async Task FindsListsAndKillsItsOwnProcess()
        {
            // A random name keeps the name lookups from matching any other process on the machine.
            string name = "ucs" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string exe = Path.Combine(Fixture.NewDir(), name);
            // Copying the sleep binary under the new name gives a process with that name. It runs
            // for 60 seconds unless it is killed.
            File.Copy("/bin/sleep", exe);
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
            var proc = Process.Start(exe, "60");
            try
            {
                // Gives the new process time to appear in the process list before it is looked up.
                await Task.Delay(300);
                Assert.Equal(proc.Id, await ProcManager.ProcesSerchID(name));
                Assert.Equal(proc.Id, await ProcManager.SerchProcesID(name));
                Assert.True(await ProcManager.ProcesSerch(new List<string> { "ucs_none", name }));
                // A name with no process gives id 0.
                Assert.Equal(0, await ProcManager.ProcesSerchID("ucs_none"));

                var modules = await ProcManager.GetModules(new List<string>(), name);
                var main = Assert.Single(modules, m => m.path == exe);
                Assert.NotEmpty(main.hash);
                // A hash in the first list leaves out every module with that hash.
                var ignored = await ProcManager.GetModules(new List<string> { main.hash }, name);
                Assert.DoesNotContain(ignored, m => m.path == exe);
                Assert.Contains(await ProcManager.GetListProcess(new List<string>()), m => m.path == exe);

                await ProcManager.ProcKill(new List<string> { name });
                Assert.True(proc.WaitForExit(5000));
                Assert.False(await ProcManager.ProcesSerch(new List<string> { name }));
            }
            finally
            {
                // Kills the copy when an assertion fails before ProcKill has run.
                if (!proc.HasExited) proc.Kill();
            }
        }
    }

    public class ValveSettingsTests
    {
        static T SaveAndLoad<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, value);
                // The stream must be rewound to 0, or Deserialize would start reading at the end
                // of what was just written.
                stream.Position = 0;
                return Serializer.Deserialize<T>(stream);
            }
        }

        [Fact]
        public void SavedSettingsLoad()
        {
            // Each settings type comes back from the protobuf round trip with its Steam member
            // set.
            Assert.NotNull(SaveAndLoad(new Valve()).Steam);
            Assert.NotNull(SaveAndLoad(new ValveLocal()).Steam);
            Assert.NotNull(SaveAndLoad(new ValveOld()).Steam);
        }
    }
}
