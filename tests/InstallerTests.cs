using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs HooksIn.exe and HooksOut.exe as a user does, with MONO_REGISTRY_PATH at a temporary
    /// hive whose Hooks key is read and written as Mono's registry files.
    /// </summary>
    public class InstallerTests
    {
        const string Addin = "Mercury Payment Bridge";
        readonly string sHive = TestDir.Make();

        string HooksDir
        {
            get { return Path.Combine(sHive, "LocalMachine", "software", "microsoft", "retail management system", "store operations", "hooks"); }
        }

        void WriteValues(string sDir, Dictionary<string, string> values)
        {
            Directory.CreateDirectory(sDir);
            new XElement("values", values.Select(v => new XElement("value", new XAttribute("name", v.Key), new XAttribute("type", "string"), v.Value)))
                .Save(Path.Combine(sDir, "values.xml"));
        }

        Dictionary<string, string> ReadValues(string sDir)
        {
            return XElement.Load(Path.Combine(sDir, "values.xml")).Elements("value")
                .ToDictionary(v => (string)v.Attribute("name"), v => v.Value);
        }

        void AddForeignHook(string sCaption)
        {
            int iCount = File.Exists(Path.Combine(HooksDir, "values.xml")) ? int.Parse(ReadValues(HooksDir)["Count"]) : 0;
            WriteValues(Path.Combine(HooksDir, iCount.ToString("000")), new Dictionary<string, string> { { "Caption", sCaption }, { "HookType", "15" }, { "ObjectName", "Other." + sCaption } });
            WriteValues(HooksDir, new Dictionary<string, string> { { "Count", (iCount + 1).ToString() } });
        }

        List<string> Captions()
        {
            int iCount = int.Parse(ReadValues(HooksDir)["Count"]);
            return Enumerable.Range(0, iCount).Select(i => ReadValues(Path.Combine(HooksDir, i.ToString("000")))["Caption"]).ToList();
        }

        void Run(string sExe)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(TestDir.Bin, sExe)) { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = sHive;
            using (Process p = Process.Start(psi))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void HooksInAddsTheThreeHooksAfterForeignOnesOnce()
        {
            AddForeignHook("Other Before");
            Run("HooksIn.exe");
            Run("HooksIn.exe");
            Assert.Equal(new[] { "Other Before", Addin + ": Tender End", Addin + ": Start POS", Addin + ": Print Receipt" }, Captions());
            Dictionary<string, string> start = ReadValues(Path.Combine(HooksDir, "002"));
            Assert.Equal("7", start["HookType"]);
            Assert.Equal("MercuryPaymentAddin.StartPOS", start["ObjectName"]);
        }

        [Fact]
        public void HooksOutRemovesTheAddinAndKeepsForeignHooks()
        {
            AddForeignHook("Other Before");
            Run("HooksIn.exe");
            AddForeignHook("Other After");
            Run("HooksOut.exe");
            Assert.Equal(new[] { "Other Before", "Other After" }, Captions());
        }

        [Fact]
        public void InstallersStopARunningPOSFirst()
        {
            string sPos = Path.Combine(sHive, "SOPOSUSER");
            File.Copy("/bin/sleep", sPos);
            Process.Start("chmod", "+x " + sPos).WaitForExit();
            using (Process pos = Process.Start(sPos, "60"))
            {
                System.Threading.Thread.Sleep(300);
                Run("HooksIn.exe");
                Assert.True(pos.WaitForExit(1000));
            }
            Assert.Equal(3, Captions().Count);
        }
    }
}
