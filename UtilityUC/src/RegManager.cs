/*
 * Reads and writes registry values, falling back to a default on reads and logging errors. Reads
 * open the subkey read-only and return the value's ToString text. They return def_path when the
 * subkey or value is missing or an error is caught. The "64" variants open the hive through the
 * 64-bit registry view, so a 32-bit process reaches the same keys as a 64-bit one rather than the
 * redirected ones.
 */
using Microsoft.Win32;
using MyLog;
using System;
using System.Threading.Tasks;

namespace UtilityUC
{
    public class RegManager
    {
        public static string Reg_Read(RegistryKey key, string pach, string name, string def_path = "")
        {
            try
            {
                using RegistryKey rk = key.OpenSubKey(pach);

                if (rk != null)
                {
                    // GetValue returns def_path when the value name is absent. Non-string values
                    // come back as ToString text, for example a DWORD as decimal digits.
                    return rk.GetValue(name, def_path).ToString();
                }
                else
                {
                    return def_path;
                }
            }
            catch (Exception ex)
            {
                MyLog.AddLog.Insert("Error MyRegistry.Reg_Read:" + ex.Message);
                return def_path;
            }
        }

        /// <summary>
        /// Does the same work synchronously and wraps the result in a completed task; errors are
        /// logged with the blocking Insert.
        /// </summary>
        public static async Task<string> Reg_Read_Task(RegistryKey key, string pach, string name, string def_path = "")
        {
            try
            {
                using RegistryKey rk = key.OpenSubKey(pach);

                if (rk != null)
                {
                    return await Task.FromResult(rk.GetValue(name, def_path).ToString());
                }
                else
                {
                    return await Task.FromResult(def_path);
                }
            }
            catch (Exception ex)
            {
                MyLog.AddLog.Insert("Error MyRegistry.Reg_Read:" + ex.Message);
                return await Task.FromResult(def_path);
            }
        }

        public static string Reg_Read64(RegistryHive hKey, string pach, string name, string def_path = "")
        {
            try
            {
                // The base key and the subkey are both disposed by the using declarations when the
                // method returns.
                using var key = RegistryKey.OpenBaseKey(hKey, RegistryView.Registry64);
                using RegistryKey rk = key.OpenSubKey(pach);

                if (rk != null)
                {
                    return rk.GetValue(name, def_path).ToString();
                }
                else
                {
                    return def_path;
                }
            }
            catch (Exception ex)
            {
                MyLog.AddLog.Insert("Error MyRegistry.Reg_Read:" + ex.Message);
                return def_path;
            }
        }
        public static async Task<string> Reg_Read64_Task(RegistryHive hKey, string pach, string name, string def_path = "")
        {
            try
            {
                using var key = RegistryKey.OpenBaseKey(hKey, RegistryView.Registry64);
                using RegistryKey rk = key.OpenSubKey(pach);

                if (rk != null)
                {
                    return await Task.FromResult(rk.GetValue(name, def_path).ToString());
                }
                else
                {
                    return await Task.FromResult(def_path);
                }
            }
            catch (Exception ex)
            {
                MyLog.AddLog.Insert("Error MyRegistry.Reg_Read:" + ex.Message);
                return await Task.FromResult(def_path);
            }
        }

        /// <summary>
        /// CreateSubKey opens the path writable, creating any missing keys on the way. SetValue
        /// picks the registry type from value's .NET type, so an int is stored as a DWORD. Failures
        /// such as missing permission are only logged, so the caller cannot tell that nothing was
        /// written.
        /// </summary>
        public static async Task Reg_Write64_CreateSubKey(RegistryHive hKey, string pach, string name, object value)
        {
            try
            {
                using var keyHive = RegistryKey.OpenBaseKey(hKey, RegistryView.Registry64);
                using var key = keyHive.CreateSubKey(pach);
                key.SetValue(name, value);
            }
            catch (Exception ex)
            {
                await MyLog.AddLog.InsertAsync("Error MyRegistry.Reg_Write_CreateSubKey:" + ex.Message);
            }
        }

        /// <summary>
        /// Works relative to the given key and whatever registry view it was opened with.
        /// </summary>
        public static async Task Reg_Write_CreateSubKey(RegistryKey key, string pach, string name, object value)
        {
            try
            {
                using var key_sub = key.CreateSubKey(pach);
                key_sub.SetValue(name, value);
            }
            catch (Exception ex)
            {
                await MyLog.AddLog.InsertAsync("Error MyRegistry.Reg_Write_CreateSubKey:" + ex.Message);
            }
        }
    }
}
