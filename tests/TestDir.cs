using System;
using System.Globalization;
using System.IO;
using System.Threading;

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

        /// <summary>Runs a step on this thread under the named culture, then restores the thread's own.</summary>
        public static void InCulture(string sName, Action step)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(sName);
            try
            {
                step();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
