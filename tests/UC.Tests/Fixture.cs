using System;
using System.IO;

namespace UC.Tests
{
    /// <summary>
    /// Small helpers that the tests share: a fresh folder of their own.
    /// </summary>
    public static class Fixture
    {
        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "uctests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
