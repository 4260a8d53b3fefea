using System;
using System.IO;
using System.Threading.Tasks;

namespace MyLog
{
    /// <summary>
    /// Appends timestamped lines to log.txt beside the program. A line that cannot be written is
    /// dropped, so logging never breaks the caller.
    /// </summary>
    public static class AddLog
    {
        private static readonly object locker = new object();
        public static string PathLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");

        public static void Insert(string text)
        {
            Write(text, null);
        }

        public static async Task InsertAsync(string text, string caller = null)
        {
            Write(text, caller);
            await Task.CompletedTask;
        }

        private static void Write(string text, string caller)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + (string.IsNullOrEmpty(caller) ? "" : " [" + caller + "]") + " " + text + Environment.NewLine;
            try
            {
                lock (locker)
                {
                    File.AppendAllText(PathLog, line);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
