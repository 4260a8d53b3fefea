/*
 * Finds, inspects and ends local processes by name through System.Diagnostics.Process, and reads
 * one process's command line through WMI. Names are matched as Process.GetProcessesByName expects,
 * without a path or ".exe". The two list builders hash each entry with
 * Utility.GetCertificateHashString, drop hashes found in the caller's ignore list and keep one
 * entry per hash. Kill, GetModules and GetListProcess catch failures and log them through
 * MyLog.AddLog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading.Tasks;

namespace UtilityUC
{
    public class ProcManager
    {
        //kill procname
        public static async Task ProcKill(List<string> exe_list)
        {
            if (exe_list != null)
            {
                foreach (var exe in exe_list)
                {
                    await Kill(exe);
                    if (Process.GetProcessesByName(exe).Length != 0)
                    {
                        await Kill(exe);
                    }
                }
            }
        }

        /// <summary>
        /// For each match, asks the process to close its main window, waits one second, then kills
        /// it whether or not it closed, then waits half a second. Processes are handled one after
        /// another, so three matches take at least about 4.5 seconds. A failure in either step is
        /// logged, and the other step still runs.
        /// </summary>
        private static async Task Kill(string exe_kill)
        {
            Process[] myProcesses = Process.GetProcessesByName(exe_kill);
            foreach (Process myProcess in myProcesses)
            {
                try
                {
                    myProcess.CloseMainWindow();
                    await MyLog.AddLog.InsertAsync(exe_kill + "-Close");
                }
                catch (Exception e)
                {
                    await MyLog.AddLog.InsertAsync(e.Message);
                }

                await Task.Delay(1000);

                try
                {
                    myProcess.Kill();
                    await MyLog.AddLog.InsertAsync(exe_kill + "-Kill");
                }
                catch (Exception e)
                {
                    await MyLog.AddLog.InsertAsync(e.Message);
                }

                await Task.Delay(500);
            }
        }

        //check procname
        public static async Task<int> ProcesSerchID(string exe)
        {
            // 0 means no process with that name was found; with several matches, the Id of the
            // first element in the returned array is used.
            int result = 0;
            Process[] processes = Process.GetProcessesByName(exe);
            if (processes.Length != 0)
            {
                result = processes[0].Id;
            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Every name is queried even after a match. The result is true if any name has at least
        /// one running process, and false for an empty list.
        /// </summary>
        public static async Task<bool> ProcesSerch(List<string> listserch)
        {
            bool pr_result = false;
            foreach (var exe in listserch)
            {
                // ConfigureAwait(false) lets the rest of the method continue on a thread-pool
                // thread instead of the caller's context.
                if ((await Task.Run(() => Process.GetProcessesByName(exe)).ConfigureAwait(false)).Length != 0)
                {
                    pr_result = true;
                }
            }
            return await Task.FromResult(pr_result);
        }

        /// <summary>
        /// exelist is split on commas without trimming, so spaces around names become part of the
        /// names. An exception while reading one process's modules is logged with its process name
        /// and skips the rest of that process; entries already added stay.
        /// </summary>
        public static async Task<List<ClassLibraryUC3.ProcessList>> GetModules(List<string> ignorProcessList, string exelist)
        {
            List<ClassLibraryUC3.ProcessList> processLists = new List<ClassLibraryUC3.ProcessList>();
            try
            {
                await MyLog.AddLog.InsertAsync("GetStart-M");
                string[] prlist = exelist.Split(',');
                foreach (var item in prlist)
                {
                    Process[] procs = Process.GetProcessesByName(item);
                    try
                    {
                        foreach (Process process in procs)
                        {
                            try
                            {
                                foreach (ProcessModule module in process.Modules)
                                {
                                    var proc = await Utility.GetCertificateHashString(module);
                                    // The duplicate check spans all processes in the call, so a
                                    // module loaded by several processes is listed once.
                                    if (!ignorProcessList.Contains(proc.hash) && processLists.FindIndex(x => x.hash == proc.hash) == -1)
                                    {
                                        processLists.Add(proc);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                await MyLog.AddLog.InsertAsync($"{process.ProcessName}:" + ex.Message);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        await MyLog.AddLog.InsertAsync(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                await MyLog.AddLog.InsertAsync(e.Message);
            }
            return processLists;

        }

        /// <summary>
        /// Hashes each running process itself, not its modules; a process that fails is logged and
        /// skipped.
        /// </summary>
        public static async Task<List<ClassLibraryUC3.ProcessList>> GetListProcess(List<string> ignorProcessList)
        {
            await MyLog.AddLog.InsertAsync("GetStart");
            List<ClassLibraryUC3.ProcessList> processLists = new List<ClassLibraryUC3.ProcessList>();
            try
            {
                Process[] procs = Process.GetProcesses();
                foreach (Process process in procs)
                {
                    try
                    {
                        var proc = Utility.GetCertificateHashString(process);
                        if (!ignorProcessList.Contains(proc.hash) && processLists.FindIndex(x => x.hash == proc.hash) == -1)
                        {
                            processLists.Add(proc);
                        }
                    }
                    catch (Exception ex)
                    {
                        await MyLog.AddLog.InsertAsync(ex.Message);
                    }
                }
            }
            catch (Exception e)
            {
                await MyLog.AddLog.InsertAsync(e.Message);
            }
            return processLists;
        }

        public static async Task<int> SerchProcesID(string exe)
        {
            int result = 0;
            Process[] processes = Process.GetProcessesByName(exe);
            if (processes.Length != 0)
            {
                result = processes.First().Id;
            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Returns "" when no process has that id, and a process whose CommandLine is null adds
        /// nothing. id is an int, so the query text gets only digits from it.
        /// </summary>
        public static string GetCommandLine(int id)
        {
            string commandLine = "";
            using (var searcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + id))
            {
                foreach (ManagementObject @object in searcher.Get())
                {
                    commandLine += @object["CommandLine"]?.ToString();
                }
            }

            return commandLine;
        }
    }
}
