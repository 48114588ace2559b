using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using StoreOperations;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A store of the POS host stand-in in a temporary current directory, with the add-in's hooks
    /// installed by HooksIn.exe into the test run's registry hive.
    /// </summary>
    class Pos
    {
        static readonly string sHive = InstallHooks();
        public readonly string Dir = TestDir.Make();
        public Session Session;

        static string InstallHooks()
        {
            string s = TestDir.Make();
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", s);
            ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(TestDir.Bin, "HooksIn.exe")) { UseShellExecute = false };
            using (Process p = Process.Start(psi)) p.WaitForExit();
            return s;
        }

        public Pos(string sCashier = "1")
        {
            Assert.NotNull(sHive);
            Directory.SetCurrentDirectory(Dir);
            Session = new Session(StoreDatabase.Open(), sCashier);
        }

        /// <summary>Fills in and saves the register's configuration dialog.</summary>
        public static bool Configure(Form f)
        {
            if (f.GetType().Name != "PaymentBridgeConfigFrm") return false;
            Ui.Get<TextBox>(f, "tbServers").Text = "x1.example.test";
            Ui.Get<TextBox>(f, "tbUserID").Text = "user1";
            Ui.Get<TextBox>(f, "tbTerminalID").Text = "T100";
            Ui.Get<TextBox>(f, "tbMerchantID").Text = "M200";
            Ui.Get<ComboBox>(f, "cbLanguage").SelectedIndex = 0;
            Ui.Get<TextBox>(f, "tbServer").Text = "localhost";
            Ui.Get<TextBox>(f, "tbPort").Text = "9000";
            Ui.Get<TextBox>(f, "tbPrinter").Text = "PDF";
            return Ui.Click(f, "btnOK");
        }

        /// <summary>Runs the Start POS hook, configuring the register when it asks.</summary>
        public Pos Start()
        {
            using (new Ui(Configure))
                Assert.True(Host.RunHooks(Session, Host.HookStartPOS));
            return this;
        }

        public string Scalar(string sql)
        {
            return Convert.ToString(Session.Database.Execute(sql).Rows[0][0]);
        }

        /// <summary>Enters the tenders by code and amount, as the host's sale command.</summary>
        public void Enter(params object[] codeAmounts)
        {
            for (int i = 0; i < codeAmounts.Length; i += 2)
                Host.Enter(Session, (string)codeAmounts[i], Convert.ToDecimal(codeAmounts[i + 1]));
        }

        /// <summary>A later run of the host on the same store: a new session and transaction.</summary>
        public Pos Next(string sCashier = "1")
        {
            Session = new Session(StoreDatabase.Open(), sCashier);
            return this;
        }

        public Form Window;
        /// <summary>The window's controls, kept for the checks after the window is disposed.</summary>
        public List<Control> WindowControls;

        static IEnumerable<Control> Tree(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Tree(x)));
        }

        public T Control<T>(string sName) where T : Control
        {
            return WindowControls.OfType<T>().First(c => c.Name == sName);
        }

        /// <summary>
        /// Presses the add-in's custom button; in the window that opens, clicks sButton (if any)
        /// and then closes the window. The dialogs that sButton opens go to answer.
        /// </summary>
        public Ui Press(string sButton, Func<Form, bool> answer = null)
        {
            Ui ui = new Ui(f =>
            {
                if (!(f is MercuryPaymentAddin.PaymentBridgeFrm)) return answer != null && answer(f);
                Window = f;
                WindowControls = Tree(f).ToList();
                return Ui.Do(f, () =>
                {
                    if (sButton != null) Ui.Get<Button>(f, sButton).PerformClick();
                    f.Close();
                });
            });
            using (ui)
                Assert.True(Host.PressButton(Session));
            return ui;
        }

        public static bool ClosePreview(Form f)
        {
            return f is PrintPreviewDialog && Ui.Do(f, f.Close);
        }

        /// <summary>Swipes each card the swipe dialog asks for.</summary>
        public static bool Swipe(Form f)
        {
            return f.GetType().Name == "SwipeCardDlg" && Ui.Click(f, "btnOK");
        }
    }
}
