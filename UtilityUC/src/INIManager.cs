using System;
using System.IO;

namespace INIFile
{
    /// <summary>
    /// Reads values from an INI file in managed code: "[section]" lines open a section and
    /// "key=value" lines hold its values; ';' and '#' start comment lines.
    /// </summary>
    public class INIManager
    {
        private readonly string path;

        public INIManager(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Returns the value of key in section, trimmed, comparing names in any letter case; ""
        /// when the file, section or key is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(path))
            {
                return "";
            }
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && !line.StartsWith(";") && !line.StartsWith("#"))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(eq + 1).Trim();
                    }
                }
            }
            return "";
        }
    }
}
