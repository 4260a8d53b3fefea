/*
 * Gives the tests scratch folders, registry values, files and executables that the machine-level
 * tests then read. Temp, Dir and Reg record what they create in two lists. Dispose walks those
 * lists and deletes the registry subtrees first, then the recorded folders. NewDir, File and Exe
 * record nothing, so what they make is removed only if it lies under a recorded folder or the
 * caller deletes it. Signed builds on Exe and two outside tools to produce a signed executable and
 * return the thumbprint that tests register as accepted.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace UC.Tests
{
    /// <summary>
    /// Small helpers that the tests share: fresh folders, and registry keys, files and folders
    /// that a test writes and that are removed when it ends.
    /// </summary>
    public sealed class Fixture : IDisposable
    {
        /// <summary>
        /// Pairs of root key and subkey path that Reg wrote. A pair can appear twice; the second
        /// delete in Dispose passes false and finds nothing.
        /// </summary>
        readonly List<(RegistryKey, string)> keys = new List<(RegistryKey, string)>();
        readonly List<string> dirs = new List<string>();

        public static string NewDir()
        {
            // The N-form GUID gives each call its own folder. The folder is not recorded, so the
            // caller must delete it.
            string dir = Path.Combine(Path.GetTempPath(), "uctests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static readonly string CommonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public string Temp() => Dir(NewDir());

        public string Dir(string path)
        {
            Directory.CreateDirectory(path);
            dirs.Add(path);
            return path;
        }

        public string File(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        public void Reg(RegistryKey root, string path, string name, object value)
        {
            using (var key = root.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
            keys.Add((root, path));
        }

        /// <summary>
        /// Copies a file that has a version resource (1.0.0.0) to path.
        /// </summary>
        public string Exe(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            System.IO.File.Copy(typeof(Fixture).Assembly.Location, path, true);
            return path;
        }

        /// <summary>
        /// Writes a copy of Exe signed by osslsigncode with a self-signed certificate, and returns
        /// the certificate's thumbprint.
        /// </summary>
        public string Signed(string path)
        {
            string dir = NewDir(), key = Path.Combine(dir, "key.pem"), cert = Path.Combine(dir, "cert.pem"), plain = Exe(Path.Combine(dir, "plain.exe"));
            // Creates an unencrypted RSA key and a self-signed certificate valid for two days.
            // Both files live in the throwaway folder that is deleted below.
            Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=uctests -keyout \"{key}\" -out \"{cert}\" -batch");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Run("osslsigncode", $"sign -certs \"{cert}\" -key \"{key}\" -in \"{plain}\" -out \"{path}\"");
            string thumbprint = new X509Certificate2(cert).Thumbprint;
            Directory.Delete(dir, true);
            return thumbprint;
        }

        static void Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The exception carries the text of both streams, so a missing tool or a failed
                // signing shows its own message.
                if (process.ExitCode != 0) throw new InvalidOperationException(file + ": " + output);
            }
        }

        public void Dispose()
        {
            foreach (var (root, path) in keys)
            {
                root.DeleteSubKeyTree(path, false);
            }
            foreach (string dir in dirs)
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
