using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ClassLibraryUC3
{
    /// <summary>
    /// Version text helpers: a version is its numeric parts, compared one by one.
    /// </summary>
    public class MyVersion
    {
        public List<long> version { get; set; } = new List<long>();

        /// <summary>
        /// Returns the first dotted number the text holds: ":10.2.7.12345" gives "10.2.7.12345",
        /// "version=12.0.175.5218\r\n" gives "12.0.175.5218"; text without digits gives "".
        /// </summary>
        public static async Task<string> VersionReplase(string text)
        {
            return await Task.FromResult(Regex.Match(text ?? "", @"\d+(\.\d+)*").Value);
        }

        /// <summary>
        /// Splits a version into its numeric parts: "1.24.0.1" gives 1, 24, 0, 1.
        /// </summary>
        public static async Task<MyVersion> ConvertVer(string ver)
        {
            MyVersion result = new MyVersion();
            foreach (Match part in Regex.Matches(ver ?? "", @"\d+"))
            {
                long.TryParse(part.Value, out long number);
                result.version.Add(number);
            }
            return await Task.FromResult(result);
        }

        /// <summary>
        /// Compares part by part as numbers, a missing part counting 0: -1 when ver1 is older, 0
        /// when equal, 1 when newer. When neither text holds a number, the texts themselves are
        /// compared (ordinal, null as ""), so null and "games" differ.
        /// </summary>
        public static async Task<int> ComparisonVer(string ver1, string ver2)
        {
            List<long> first = (await ConvertVer(ver1)).version;
            List<long> second = (await ConvertVer(ver2)).version;
            if (first.Count == 0 && second.Count == 0)
            {
                return Math.Sign(string.CompareOrdinal(ver1 ?? "", ver2 ?? ""));
            }
            for (int i = 0; i < first.Count || i < second.Count; i++)
            {
                long a = i < first.Count ? first[i] : 0;
                long b = i < second.Count ? second[i] : 0;
                if (a != b)
                {
                    return a < b ? -1 : 1;
                }
            }
            return 0;
        }
    }
}
