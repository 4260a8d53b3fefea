/*
 * Runs the LanGameAPI client against an in-process LanGameStub, and runs MySqlExchange against a
 * live MySQL database filled with known price lists. Through IClassFixture the stub is created
 * once per test class and disposed after that class's last test. Each API test builds its own
 * client from the stub's host and key. The MySQL test wipes and refills its tables before
 * connecting. It therefore needs the server, user and database named in its constants, and it
 * leaves the seeded rows behind.
 */
using LanGameServer;
using MySql.Data.MySqlClient;
using RgAuthWcf.API;
using RgAuthWcf.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace UC.Tests
{
    public sealed class LanGameStubFixture : IDisposable
    {
        public const string Key = "club-key";
        /// <summary>
        /// Port 0 is passed in and Host is rebuilt from Stub.Port on each read, so the address
        /// follows whatever port the stub reports.
        /// </summary>
        public readonly LanGameStub Stub = new LanGameStub(0, Key);
        public string Host => "http://127.0.0.1:" + Stub.Port;

        public void Dispose() => Stub.Dispose();
    }

    public class LanGameAPITests : IClassFixture<LanGameStubFixture>
    {
        readonly LanGameStubFixture server;
        public LanGameAPITests(LanGameStubFixture server) => this.server = server;

        [Fact]
        public async Task GetsProductsAndConfig()
        {
            var api = new LanGameAPI(server.Host, LanGameStubFixture.Key);
            var groups = await api.GetAllProducts();
            Assert.Equal(new[] { "Hour", "Night packet" }, groups.Select(x => x.name));
            Assert.Equal(ProductTypeinteger.paket, groups[1].product_type);
            Assert.Equal(DayOfWeekinteger.Friday, groups[1].day_of_week);
            Assert.Equal("PC-01", (await api.ShowConfig()).computer_name);
        }

        [Fact]
        public async Task GetsGuestSessionsPageByPage()
        {
            var api = new LanGameAPI(server.Host, LanGameStubFixture.Key);
            var first = await api.GetGuestSessionsResponse(1, 2);
            // Page 1 of size 2 holds ids 11 and 12, page 2 the single remaining session, and page
            // 3 nothing, which puts three sessions in the stub.
            Assert.Equal(new[] { 11, 12 }, first.Select(x => x.id));
            Assert.Equal(SessionStateinteger.s5, first[1].state);
            var second = await api.GetGuestSessionsResponse(2, 2);
            Assert.Equal(SessionStateinteger.s17, Assert.Single(second).state);
            Assert.Empty(await api.GetGuestSessionsResponse(3, 2));
        }

        [Fact]
        public async Task WrongOrMissingKeyThrows()
        {
            // A rejected key surfaces as ArgumentNullException, both for a wrong key and for an
            // empty one, and on either call.
            await Assert.ThrowsAsync<ArgumentNullException>(() => new LanGameAPI(server.Host, "wrong").GetAllProducts());
            await Assert.ThrowsAsync<ArgumentNullException>(() => new LanGameAPI(server.Host, "").GetGuestSessionsResponse(1));
        }

        [Fact]
        public async Task LanShowConfigAtItsLocalAddress()
        {
            // The parameterless client is given no host, so it reaches its own local address,
            // where club 7 and this MAC are expected.
            var config = await new LanGameAPILan().ShowConfig();
            Assert.Equal(7, config.club_id);
            Assert.Equal("00-1A-2B-3C-4D-5E", config.mac);
        }
    }

    public class MySqlExchangeTests
    {
        const string Server = "127.0.0.1", User = "uc", Password = "uc", Database = "asta";

        static void Exec(MySqlConnection conn, string sql, params object[] values)
        {
            using (var cmd = new MySqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.AddWithValue("p" + i, values[i]);
                }
                cmd.ExecuteNonQuery();
            }
        }

        static void Seed()
        {
            using (var conn = new MySqlConnection($"Server={Server};User ID={User};Password={Password};Database={Database};SslMode=None"))
            {
                conn.Open();
                // Every table the exchange reads is emptied first, so each run starts from the
                // same rows whatever an earlier run left.
                foreach (var table in new[] { "compstate", "price_list_packet", "price_list_open_main", "price_list_open_date_time_tracks", "price_list_open_res", "price_list_block_main", "price_list_block_date_time_tracks", "price_list_block_res" })
                {
                    Exec(conn, "DELETE FROM " + table);
                }
                // For both the open and block kinds, id 1 is enabled and id 2 disabled. Each main
                // row points through its DateTimeTrackID to a track Category, whose PriceListResID
                // leads to the res row that carries the price name.
                foreach (var (kind, id, track, enable, res, name) in new[] { ("open", 1, 10, 1, 100, "Day"), ("open", 2, 20, 0, 200, "Day off"), ("block", 1, 30, 1, 300, "Night"), ("block", 2, 40, 0, 400, "Night off") })
                {
                    Exec(conn, $"INSERT INTO price_list_{kind}_main (id, DateTimeTrackID, Enable) VALUES (@p0, @p1, @p2)", id, track, enable);
                    Exec(conn, $"INSERT INTO price_list_{kind}_date_time_tracks (Category, PriceListResID) VALUES (@p0, @p1)", track, res);
                    Exec(conn, $"INSERT INTO price_list_{kind}_res (idRES, PriceName) VALUES (@p0, @p1)", res, name);
                }
                // Packet 2 is disabled, and packet 3 shares the name Day with the open price list.
                foreach (var (id, name, enable) in new[] { (1, "Packet 3h", 1), (2, "Packet off", 0), (3, "Day", 1) })
                {
                    Exec(conn, "INSERT INTO price_list_packet (id, PacketName, Enable) VALUES (@p0, @p1, @p2)", id, name, enable);
                }
                // Three machines: 01 has a packet, 02 has PacketsTimeID 0 plus a price list, and
                // 03 has only a block id.
                Exec(conn, "INSERT INTO compstate (mac, PacketsTimeID, PriceListID, BlockTimeID) VALUES (@p0, @p1, @p2, @p3)", "00-1A-2B-3C-4D-01", 1, 1, 1);
                Exec(conn, "INSERT INTO compstate (mac, PacketsTimeID, PriceListID, BlockTimeID) VALUES (@p0, @p1, @p2, @p3)", "00-1A-2B-3C-4D-02", 0, 1, 1);
                Exec(conn, "INSERT INTO compstate (mac, PacketsTimeID, PriceListID, BlockTimeID) VALUES (@p0, @p1, @p2, @p3)", "00-1A-2B-3C-4D-03", null, null, 1);
            }
        }

        [Fact]
        public async Task ListsProductsAndCurrentTariffs()
        {
            Seed();
            var exchange = new MySqlExchange();
            await exchange.Connect(Server, User, Password, Database);
            try
            {
                var products = await exchange.GetProductAll();
                // Only enabled names appear, and Day, present both as an open price and as a
                // packet, shows once. Sorting makes the check independent of query order.
                Assert.Equal(new[] { "Day", "Night", "Packet 3h" }, products.Select(x => x.Name).OrderBy(x => x));
                Assert.All(products, x => Assert.False(x.IsChecked));

                // The MAC is passed without dashes and still matches the dashed stored value.
                // Traced through the seed: 01 has packet 1, giving Packet 3h. 02 has packet id 0,
                // so price list 1 gives Day through track 10 and res 100. 03 has only block 1,
                // giving Night through track 30 and res 300. An unknown MAC gives nothing.
                Assert.Equal(new[] { "Packet 3h" }, await exchange.GetCurentTarif("001A2B3C4D01"));
                Assert.Equal(new[] { "Day" }, await exchange.GetCurentTarif("001A2B3C4D02"));
                Assert.Equal(new[] { "Night" }, await exchange.GetCurentTarif("001A2B3C4D03"));
                Assert.Empty(await exchange.GetCurentTarif("001A2B3C4DFF"));
            }
            finally
            {
                // Disconnect runs even when an assertion fails, so the connection is closed either
                // way.
                await exchange.Disconnect();
            }
        }
    }
}
