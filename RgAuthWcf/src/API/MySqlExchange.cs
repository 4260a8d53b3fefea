/*
 * Reads tariff data straight from a MySQL database over a single connection held in conn. Connect
 * opens that connection and must run before any query method; Disconnect closes and disposes it.
 * GetProductAll lists the names of all enabled tariffs and packets. GetCurentTarif finds a
 * computer's row by MAC and resolves one active tariff ID to its name through the private lookup
 * helpers. Each query opens a reader and closes it before the next query runs on the same
 * connection.
 */
using MySql.Data.MySqlClient;
using RgAuthWcf.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RgAuthWcf.API
{
    class MySqlExchange
    {
        private MySqlConnection conn;
        /// <summary>
        /// Builds the string without any I/O. The Task wrapper only makes it fit the async call in
        /// Connect.
        /// </summary>
        private async Task<string> GetConnectionString(string ShellIpAddress, string ShellLogin, string ShellPassword, string ShellDBName)
        {
            MySqlConnectionStringBuilder mySqlConnectionStringBuilder = new MySqlConnectionStringBuilder
            {
                Server = ShellIpAddress,
                UserID = ShellLogin,
                Password = ShellPassword,
                Database = ShellDBName,
                SslMode = MySqlSslMode.None,
                CharacterSet = "cp1251",
            };
            return await Task.FromResult(mySqlConnectionStringBuilder.ToString());
        }
        public async Task Connect(string ShellIpAddress, string ShellLogin, string ShellPassword, string ShellDBName)
        {
            try
            {
                // On a MySQL error the message is logged and shown in a dialog, and the error
                // reaches the caller.
                this.conn = new MySqlConnection
                {
                    ConnectionString = await GetConnectionString(ShellIpAddress, ShellLogin, ShellPassword, ShellDBName)
                };
                // Opens synchronously, so Connect blocks until the server answers or fails.
                this.conn.Open();
            }
            catch (MySqlException e)
            {
                await MyLog.AddLog.InsertAsync("Connect error:" + e.Message);
                MessageBox.Show(e.Message);
                throw;
            }
        }
        public async Task Disconnect()
        {
            // Assumes Connect ran first. After this, conn cannot be reused, and queries need a new
            // Connect.
            this.conn.Close();
            this.conn.Dispose();
            await Task.CompletedTask;
        }
        public async Task<List<TarifViewModel>> GetProductAll()
        {
            List<TarifViewModel> result = new List<TarifViewModel>();
            // Joins three name sources. Open price-list resources are chained through their
            // date-time tracks to enabled open main rows, block price lists follow the same chain,
            // and enabled packets are added too. UNION drops names that appear in more than one
            // source.
            MySqlCommand command_price_list_all = new MySqlCommand(@"SELECT PriceName FROM price_list_open_res where idRES IN(SELECT PriceListResID FROM price_list_open_date_time_tracks where Category IN(SELECT DateTimeTrackID FROM price_list_open_main where Enable = 1))" +
@" union " +
@"SELECT PriceName FROM price_list_block_res where  idRES IN(SELECT PriceListResID FROM price_list_block_date_time_tracks where Category IN (SELECT DateTimeTrackID FROM price_list_block_main where Enable = 1))" +
@" union " +
@"SELECT PacketName FROM price_list_packet where Enable = 1", this.conn);
            MySqlDataReader MySqlDataReader = command_price_list_all.ExecuteReader();
            while (MySqlDataReader.Read())
            {
                result.Add(new TarifViewModel(MySqlDataReader.GetString(0), "", false));
            }
            // The reader must be closed before conn can run another command, because a MySQL
            // connection allows only one open reader at a time.
            MySqlDataReader.Close();
            return await Task.FromResult(result);
        }
        public async Task<List<string>> GetCurentTarif(string mac)
        {
            List<string> result = new List<string>();
            // Hyphens are stripped from the stored MAC only. The argument must come without
            // hyphens, so "001122AABBCC" matches a stored "00-11-22-AA-BB-CC".
            MySqlCommand cmd = new MySqlCommand("SELECT PacketsTimeID, PriceListID, BlockTimeID  FROM asta.compstate where REPLACE(mac, '-', '') = @mac;", this.conn);
            cmd.Parameters.AddWithValue("mac", mac);
            MySqlDataReader MySqlDataReader = cmd.ExecuteReader();
            int PacketsTimeID = 0;
            int PriceListID = 0;
            int BlockTimeID = 0;
            // If several rows match, the last row read wins. A NULL or non-numeric column fails
            // TryParse and leaves that ID at 0.
            while (MySqlDataReader.Read())
            {
                int.TryParse(MySqlDataReader["PacketsTimeID"].ToString(), out PacketsTimeID);
                int.TryParse(MySqlDataReader["PriceListID"].ToString(), out PriceListID);
                int.TryParse(MySqlDataReader["BlockTimeID"].ToString(), out BlockTimeID);
            }
            // Closed here because the lookups below run their own commands on the same connection.
            MySqlDataReader.Close();
            // Priority is packet, then open price list, then block. For example, PacketsTimeID 0,
            // PriceListID 7 and BlockTimeID 3 resolve only price list 7. The list holds at most
            // one name, and it is empty when no ID is positive.
            if (PacketsTimeID > 0)
            {
                result.Add(await GetPacketTarif(PacketsTimeID));
            }
            else if (PriceListID > 0)
            {
                result.Add(await GetOpenTarif(PriceListID));
            }
            else if (BlockTimeID > 0)
            {
                result.Add(await GetBlockTarif(BlockTimeID));
            }
            return result;
        }
        private async Task<string> GetOpenTarif(int id)
        {
            string result = "";
            MySqlCommand command_price_list_open_main = new MySqlCommand(@"SELECT PriceName FROM price_list_open_res where idRES IN (SELECT PriceListResID FROM price_list_open_date_time_tracks where Category IN (SELECT DateTimeTrackID FROM price_list_open_main where id = @id))", this.conn);
            command_price_list_open_main.Parameters.AddWithValue("id", id);
            MySqlDataReader MySqlDataReader = command_price_list_open_main.ExecuteReader();
            // If several resources match, the last name read is kept. The result stays "" when no
            // row matches.
            while (MySqlDataReader.Read())
            {
                result = MySqlDataReader.GetString(0);
            }
            MySqlDataReader.Close();
            return await Task.FromResult(result);
        }
        private async Task<string> GetBlockTarif(int id)
        {
            string result = "";
            // Follows the same three-table chain as GetOpenTarif, but over the block tables.
            MySqlCommand command_price_list_block_main = new MySqlCommand(@"SELECT PriceName FROM price_list_block_res where  idRES IN(SELECT PriceListResID FROM price_list_block_date_time_tracks where Category IN (SELECT DateTimeTrackID FROM price_list_block_main where id = @id))", this.conn);
            command_price_list_block_main.Parameters.AddWithValue("id", id);
            MySqlDataReader MySqlDataReader = command_price_list_block_main.ExecuteReader();
            while (MySqlDataReader.Read())
            {
                result = MySqlDataReader.GetString(0);
            }
            MySqlDataReader.Close();
            return await Task.FromResult(result);
        }
        private async Task<string> GetPacketTarif(int id)
        {
            string result = "";
            MySqlCommand command_price_list_packet = new MySqlCommand(@"SELECT PacketName FROM price_list_packet where id = @id", this.conn);
            command_price_list_packet.Parameters.AddWithValue("id", id);
            MySqlDataReader MySqlDataReader = command_price_list_packet.ExecuteReader();
            // Keeps the last matching packet name, or "" when the ID has no row.
            while (MySqlDataReader.Read())
            {
                result = MySqlDataReader.GetString(0);
            }
            MySqlDataReader.Close();
            return await Task.FromResult(result);
        }
    }
}
