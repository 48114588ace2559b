using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Answers the dialogs that a job opens, from a WinForms timer that ticks inside their modal
    /// loops: the test's answer function gets each new visible form and says whether it acted;
    /// message boxes it leaves alone are answered OK. Their texts are kept in Messages.
    /// </summary>
    sealed class Ui : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public readonly List<string> Seen = new List<string>();
        readonly Func<Form, bool> answer;
        readonly HashSet<Form> done = new HashSet<Form>();
        readonly Timer timer = new Timer { Interval = 100 };
        readonly DateTime dtEnd = DateTime.Now.AddSeconds(60);

        public Ui(Func<Form, bool> answerFunction = null)
        {
            answer = answerFunction ?? (f => false);
            timer.Tick += Tick;
            timer.Start();
        }

        public static string Text(Form f)
        {
            FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return fi == null ? f.Text : (string)fi.GetValue(f);
        }

        public static bool IsMessage(Form f, string sContains = "")
        {
            return f.GetType().Name == "MessageBoxForm" && Text(f).Contains(sContains);
        }

        public static T Get<T>(Form f, string sName) where T : Control
        {
            return (T)f.Controls.Find(sName, true)[0];
        }

        public static object Field(object o, string sName)
        {
            return o.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
        }

        /// <summary>Runs a step on the form from its message loop, after the current tick.</summary>
        public static bool Do(Form f, Action step)
        {
            f.BeginInvoke(step);
            return true;
        }

        public static bool Click(Form f, string sNameOrText)
        {
            Button b = f.Controls.Find(sNameOrText, true).OfType<Button>().FirstOrDefault()
                ?? f.Controls.OfType<Button>().First(x => x.Text.Replace("&", "") == sNameOrText);
            // Posted, so that a dialog the click opens runs its modal loop outside the timer's tick.
            f.BeginInvoke(new Action(b.PerformClick));
            return true;
        }

        void Tick(object sender, EventArgs e)
        {
            if (DateTime.Now > dtEnd)
            {
                // A dialog that nothing answers would hang the run: close them all so the test fails.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
                return;
            }
            foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToList())
            {
                if (!f.Visible || done.Contains(f) || !f.Enabled && !(f.Modal)) continue;
                done.Add(f);
                bool bMessage = IsMessage(f);
                if (bMessage) Messages.Add(Text(f));
                Seen.Add(bMessage ? "message" : f.GetType().Name);
                if (!answer(f) && bMessage)
                    Click(f, f.Controls.OfType<Button>().Any(b => b.Text == "OK") ? "OK" : "Yes");
                return;
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
