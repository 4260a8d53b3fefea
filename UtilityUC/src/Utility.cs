using ClassLibraryUC3;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace UtilityUC
{
    public static class Utility
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// No line here says what a game id mirrors to, so the id is handed on unchanged.
        /// </summary>
        public static async Task<string> Id_GameMirror(string id_game)
        {
            return await Task.FromResult(id_game);
        }

        /// <summary>
        /// Name, path and hash of a module's file; see GetFileHash.
        /// </summary>
        public static async Task<ProcessList> GetCertificateHashString(ProcessModule module)
        {
            return await Task.FromResult(new ProcessList { name = module.ModuleName, path = module.FileName, hash = GetFileHash(module.FileName) });
        }

        /// <summary>
        /// Name, path and hash of a process's main file; see GetFileHash.
        /// </summary>
        public static ProcessList GetCertificateHashString(Process process)
        {
            string path = process.MainModule.FileName;
            return new ProcessList { name = process.ProcessName, path = path, hash = GetFileHash(path) };
        }

        /// <summary>
        /// True when the file's signer certificate hash is one of the thumbprints, in any letter
        /// case; an unsigned or missing file gives false. With log set, the answer is logged.
        /// </summary>
        public static async Task<bool> CheckCertificate(string file, List<string> thumbprints, bool log)
        {
            bool result = false;
            try
            {
                string hash = X509Certificate.CreateFromSignedFile(file).GetCertHashString();
                result = thumbprints.Any(x => string.Equals(x, hash, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                await MyLog.AddLog.InsertAsync(file + ":" + ex.Message, "CheckCertificate");
            }
            if (log)
            {
                await MyLog.AddLog.InsertAsync(file + ":" + result, "CheckCertificate");
            }
            return result;
        }

        /// <summary>
        /// Names of the subkeys of path under key; none when the key is missing.
        /// </summary>
        public static string[] GetKeyNames(RegistryKey key, string path)
        {
            using (RegistryKey rk = key.OpenSubKey(path))
            {
                return rk == null ? new string[0] : rk.GetSubKeyNames();
            }
        }

        /// <summary>
        /// Writes the digits of text, read in fromBase, in toBase (2 to 36): "1A" from 16 to 10
        /// gives "26". Text with no digit, or a digit the base does not hold, throws.
        /// </summary>
        public static string UniversalConver(string text, int fromBase, int toBase)
        {
            if (text.Length == 0)
            {
                throw new FormatException("no digit to convert");
            }
            BigInteger number = BigInteger.Zero;
            foreach (char c in text.ToUpperInvariant())
            {
                int digit = Digits.IndexOf(c);
                if (digit < 0 || digit >= fromBase)
                {
                    throw new FormatException("'" + c + "' is not a digit of base " + fromBase);
                }
                number = number * fromBase + digit;
            }
            string result = "";
            do
            {
                result = Digits[(int)(number % toBase)] + result;
                number /= toBase;
            } while (number > 0);
            return result;
        }

        /// <summary>
        /// The signer certificate's hash string, or the file's own SHA-1 when it is not signed.
        /// </summary>
        private static string GetFileHash(string path)
        {
            try
            {
                return X509Certificate.CreateFromSignedFile(path).GetCertHashString();
            }
            catch (Exception)
            {
                using (var sha1 = SHA1.Create())
                using (var stream = File.OpenRead(path))
                {
                    return BitConverter.ToString(sha1.ComputeHash(stream)).Replace("-", "");
                }
            }
        }
    }
}
