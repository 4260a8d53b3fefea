/*
 * Finds text in log files and feeds newly added log lines to a callback. Most readers first copy
 * the log to a sibling file with the same base name and a ".temp" extension, replacing any earlier
 * copy, and search that copy; ReadLine reads the source itself. LogResult carries state between
 * calls: callers pass its Index back as start_index, or pass the same object back to GetTextLog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace UtilityUC
{
    public class LogRead
    {
        /// <summary>
        /// Returns the character offset of the last occurrence of serch in the whole file decoded
        /// with Encoding.Default. It returns -1 when the file is missing or the text does not
        /// occur.
        /// </summary>
        public static async Task<int> ReadIndex(string pachlog, string serch)
        {
            int index = -1;

            // For "C:\logs\server.log" the copy is "C:\logs\server.temp", so files that differ
            // only in extension share one copy path.
            string fileloc = Path.Combine(Path.GetDirectoryName(pachlog), Path.GetFileNameWithoutExtension(pachlog) + ".temp");

            var sourceInfo = new FileInfo(pachlog);

            if (sourceInfo.Exists)
            {
                if (File.Exists(fileloc))
                {
                    File.Delete(fileloc);
                }
                sourceInfo.CopyTo(fileloc, true);

                var fileStream = new FileStream(fileloc, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);

                byte[] readBuffer = new byte[fileStream.Length];

                fileStream.Read(readBuffer, 0, readBuffer.Length);

                string text = Encoding.Default.GetString(readBuffer);

                index = text.LastIndexOf(serch);

                await MyLog.AddLog.InsertAsync("ReadLog-" + serch + ":" + index.ToString());

                fileStream.Close();
            }
            return await Task.FromResult(index);
        }

        /// <summary>
        /// Tries each path in order and stops at the first file containing serch; an empty list
        /// returns false.
        /// </summary>
        public static async Task<bool> Read(List<string> pachlog, string serch)
        {
            bool result = false;
            foreach (var pach in pachlog)
            {
                result = await Read(pach, serch);
                if (result) break;
            }
            return result;
        }

        public static async Task<bool> Read(string pachlog, string serch)
        {
            string fileloc = Path.Combine(Path.GetDirectoryName(pachlog), Path.GetFileNameWithoutExtension(pachlog) + ".temp");
            var result = false;
            var sourceInfo = new FileInfo(pachlog);
            if (sourceInfo.Exists)
            {
                //remove existing
                if (File.Exists(fileloc))
                {
                    File.Delete(fileloc);
                }
                sourceInfo.CopyTo(fileloc, true);
                var fileStream = new FileStream(fileloc, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);

                byte[] readBuffer = new byte[fileStream.Length];

                fileStream.Read(readBuffer, 0, readBuffer.Length);

                if (Encoding.Default.GetString(readBuffer).IndexOf(serch) != -1)
                {
                    await MyLog.AddLog.InsertAsync("ReadLog-" + serch + " true");
                    result = true;
                }
                fileStream.Close();
            }
            return await Task.FromResult(result);
        }

        //Copy derictory log
        public static async Task<List<string>> CopyLog(string pach_derectory, string patent)
        {
            List<string> ResultList = new List<string>();

            var paths = Directory.GetFiles(pach_derectory, patent);
            foreach (var itempath in paths)
            {
                string fileloc = Path.Combine(Path.GetDirectoryName(itempath), Path.GetFileNameWithoutExtension(itempath) + ".temp");

                var sourceInfo = new FileInfo(itempath);

                // A .temp file that the pattern matches is an earlier copy and its own copy
                // target, so it is passed over.
                if (sourceInfo.Exists && !sourceInfo.Extension.Equals(".temp", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        if (File.Exists(fileloc))
                        {
                            File.Delete(fileloc);
                        }
                        sourceInfo.CopyTo(fileloc, true);
                        ResultList.Add(fileloc);
                    }
                    catch (Exception ex)
                    {
                        await MyLog.AddLog.InsertAsync(ex.Message);
                    }
                }
            }
            return ResultList;
        }

        //read log one file
        public static async Task<LogResult> ReadLine(string pachlog, string serch, int start_index = 0)
        {
            LogResult logResult = new LogResult();
            logResult.Result = false;
            logResult.Index = start_index;
            var sourceInfo = new FileInfo(pachlog);
            if (sourceInfo.Exists)
            {
                string[] lines = File.ReadAllLines(pachlog);

                for (int index = start_index; index < lines.Length; index++)
                {
                    string item = lines[index];
                    var serch_par = item.IndexOf(serch);
                    if (serch_par != -1)
                    {
                        logResult.Index = index + 1;
                        int first = serch_par + serch.Length;
                        int last = item.Length - first;
                        logResult.Message = item.Substring(first, last);
                        await MyLog.AddLog.InsertAsync("ReadLog-" + serch + " true=" + logResult.Index.ToString());
                        logResult.Result = true;
                        return await Task.FromResult(logResult);
                    }
                }
            }
            return await Task.FromResult(logResult);
        }

        //read log one file
        public static async Task<LogResult> ReadLineAll(string pachlog, string serch, int start_index = 0)
        {
            LogResult logResult = new LogResult();
            logResult.Result = false;
            logResult.Index = start_index;
            var sourceInfo = new FileInfo(pachlog);
            if (sourceInfo.Exists)
            {
                string[] lines = File.ReadAllLines(pachlog);

                // start_index is a character position, so every line is searched.
                for (int index = 0; index < lines.Length; index++)
                {
                    string item = lines[index];
                    int serch_par = -1;
                    if (item.Length > start_index)
                    {
                        serch_par = item.IndexOf(serch, start_index);
                    }
                    else
                    {
                        serch_par = item.IndexOf(serch);
                    }

                    if (serch_par != -1)
                    {
                        logResult.Index = serch_par + serch.Length;
                        logResult.Message = item;
                        await MyLog.AddLog.InsertAsync("ReadLog-" + serch + " true=" + logResult.Index.ToString());
                        logResult.Result = true;
                        return await Task.FromResult(logResult);
                    }
                }
            }
            return await Task.FromResult(logResult);
        }

        /// <summary>
        /// Tries each directory in turn and stops at the first with Result true. Otherwise it
        /// returns the last directory's result, or a fresh one with Index start_index for an empty
        /// list.
        /// </summary>
        public static async Task<LogResult> Read(List<string> pach_derectory, string serch, string patent, int start_index = 0)
        {
            LogResult logResult = new LogResult();
            logResult.Result = false;
            logResult.Index = start_index;
            foreach (var pachlog in pach_derectory)
            {
                logResult = await Read(pachlog, serch, patent, start_index);
                if (logResult.Result)
                    break;
            }
            return logResult;
        }

        /// <summary>
        /// Searches whole file text and does not stop at a match, so every matching file is copied
        /// and searched. Result is true if any file matched, and Index comes from the last file
        /// that matched: a character offset just past serch that can be passed back as start_index.
        /// </summary>
        public static async Task<LogResult> Read(string pach_derectory, string serch, string patent, int start_index = 0)
        {
            LogResult logResult = new LogResult();
            logResult.Result = false;
            logResult.Index = start_index;
            var paths = Directory.GetFiles(pach_derectory, patent);
            foreach (var itempath in paths)
            {
                string fileloc = Path.Combine(Path.GetDirectoryName(itempath), Path.GetFileNameWithoutExtension(itempath) + ".temp");

                var sourceInfo = new FileInfo(itempath);

                // A .temp file that the pattern matches is an earlier copy and its own copy
                // target, so it is passed over.
                if (sourceInfo.Exists && !sourceInfo.Extension.Equals(".temp", StringComparison.OrdinalIgnoreCase))
                {
                    if (File.Exists(fileloc))
                    {
                        File.Delete(fileloc);
                    }
                    sourceInfo.CopyTo(fileloc, true);

                    string text = File.ReadAllText(fileloc);
                    int search_pos = -1;
                    // When start_index is not inside the text, including when it equals the text
                    // length, the search restarts from offset 0 instead of failing.
                    if (text.Length > start_index)
                    {
                        search_pos = text.IndexOf(serch, start_index);
                    }
                    else
                    {
                        search_pos = text.IndexOf(serch);
                    }

                    if (search_pos != -1)
                    {
                        logResult.Index = search_pos + serch.Length;
                        await MyLog.AddLog.InsertAsync("ReadLog-" + serch + " true=" + logResult.Index.ToString());
                        logResult.Result = true;
                    }
                }
            }
            return await Task.FromResult(logResult);
        }

        /// <summary>
        /// Delivers lines added since the last call, but only when the file's last write time is
        /// newer than result.LastWriteTime. A new LogResult has the minimum DateTime and Index 0,
        /// so its first call delivers every line; keep passing the same object after that. If the
        /// file now has fewer lines than Index, no line is delivered and Index drops to the new
        /// count.
        /// </summary>
        public async static Task<LogResult> GetTextLog(string path, LogResult result, CallbackMes callbackMes)
        {
            if (System.IO.File.Exists(path))
            {
                DateTime dt = System.IO.File.GetLastWriteTime(path);
                if (dt > result.LastWriteTime)
                {
                    string fileloc = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + ".temp");

                    File.Copy(path, fileloc, true);
                    var text = File.ReadAllLines(fileloc);

                    for (int i = result.Index; i < text.Length; i++)
                    {
                        // Each line is awaited before the next. If a callback throws,
                        // LastWriteTime and Index keep their old values, so the next call delivers
                        // from the same line again.
                        await callbackMes(text[i]);
                    }

                    result.LastWriteTime = dt;
                    result.Index = text.Length;
                }
            }
            return await Task.FromResult(result);
        }

        public delegate Task CallbackMes(string mes = "");
    }

    /// <summary>
    /// Index is a line to resume at for ReadLine, a character offset for ReadLineAll and Read, and
    /// a line count for GetTextLog.
    /// </summary>
    public class LogResult
    {
        public bool Result { set; get; }
        public int Index { set; get; }
        public DateTime LastWriteTime { set; get; }
        public string Message { set; get; }
    }
}
