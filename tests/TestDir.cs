using System;
using System.IO;

namespace Tests
{
    static class TestDir
    {
        public static string Bin { get { return AppDomain.CurrentDomain.BaseDirectory; } }

        public static string Make()
        {
            string s = Path.Combine(Path.GetTempPath(), "pbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(s);
            return s;
        }
    }
}
