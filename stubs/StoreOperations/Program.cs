// Stand-in for the POS host program (SOPOSUSER.exe), which these machines lack: one command a run,
// its state (store.xml, and the payment stand-in's processor.xml) in the current directory. It
// finds hooks as the host does, from the Hooks registry key that HooksIn writes, and creates each
// hook's class by the ProgId in its ObjectName.
//   SOPOSUSER.exe [--clerk] start | sale CODE=AMOUNT ... | void N | return N | button
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace StoreOperations
{
    public static class Host
    {
        public const int HookTenderEnd = 15, HookStartPOS = 7, HookPrintReceipt = 1;

        [STAThread]
        public static int Main(string[] args)
        {
            List<string> words = args.ToList();
            // The clerk (cashier 2) has no administrator rights; the administrator is cashier 1.
            bool bClerk = words.Remove("--clerk");
            if (words.Count == 0)
            {
                Console.WriteLine("usage: SOPOSUSER.exe [--clerk] start | sale CODE=AMOUNT ... | void N | return N | button");
                return 2;
            }
            Session session = new Session(StoreDatabase.Open(), bClerk ? "2" : "1");
            switch (words[0])
            {
                case "start":
                    return RunHooks(session, HookStartPOS) ? 0 : 1;
                case "button":
                    return PressButton(session) ? 0 : 1;
                case "sale":
                    foreach (string w in words.Skip(1))
                    {
                        string[] kv = w.Split('=');
                        Enter(session, kv[0], decimal.Parse(kv[1], CultureInfo.InvariantCulture));
                    }
                    return Tender(session) ? 0 : 1;
                case "void":
                case "return":
                    session.RecallTransaction(words[0] == "void" ? 3 : 1, int.Parse(words[1]));
                    return Tender(session) ? 0 : 1;
            }
            Console.WriteLine("unknown command " + words[0]);
            return 2;
        }

        /// <summary>Enters a tender of the sale by its code; the amount is added to what is due.</summary>
        public static void Enter(Session session, string sCode, decimal dAmount)
        {
            DataTable t = session.Database.Execute("SELECT ID FROM Tender WHERE Code = @C", "@C", sCode);
            if (t.Rows.Count == 0) throw new ArgumentException("No tender with code " + sCode);
            session.Transaction.Tenders.Line((int)t.Rows[0][0]).AmountIn = dAmount;
            session.Transaction.TotalDue += dAmount;
        }

        /// <summary>
        /// Runs the Tender End hooks; only when all return true is the transaction committed and
        /// are the Print Receipt hooks run.
        /// </summary>
        public static bool Tender(Session session)
        {
            bool bOK = RunHooks(session, HookTenderEnd);
            if (bOK)
            {
                session.Commit();
                bOK = RunHooks(session, HookPrintReceipt);
            }
            Console.WriteLine("Transaction " + session.Transaction.TransactionNumber + (bOK ? " committed" : " not committed"));
            Console.WriteLine("Variable 1: " + session[1]);
            Console.WriteLine("Variable 2: " + session[2]);
            return bOK;
        }

        /// <summary>Presses the first custom button: runs the Command of its CustomButtons row.</summary>
        public static bool PressButton(Session session)
        {
            DataTable t = session.Database.Execute("SELECT Command FROM CustomButtons ORDER BY Number");
            if (t.Rows.Count == 0)
            {
                Console.WriteLine("No custom button installed; run start first.");
                return false;
            }
            return Call((string)t.Rows[0][0], session);
        }

        public static bool RunHooks(Session session, int iHookType)
        {
            bool bAll = true;
            RegistryKey hooks = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Retail Management System\Store Operations\Hooks");
            int iCount = hooks == null ? 0 : Convert.ToInt32((string)hooks.GetValue("Count"));
            for (int i = 0; i < iCount; i++)
            {
                RegistryKey hook = hooks.OpenSubKey(i.ToString().PadLeft(3, '0'));
                if (hook == null || Convert.ToInt32((string)hook.GetValue("HookType")) != iHookType) continue;
                bAll &= Call((string)hook.GetValue("ObjectName"), session);
            }
            return bAll;
        }

        /// <summary>Creates the class whose ProgId is sProgId from the assemblies beside the host and calls Process.</summary>
        private static bool Call(string sProgId, Session session)
        {
            Type type = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll")
                .Select(f => { try { return Assembly.LoadFrom(f); } catch { return null; } })
                .Where(a => a != null)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(x => x.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(p => p.Value == sProgId));
            if (type == null)
            {
                Console.WriteLine(sProgId + ": class not registered");
                return false;
            }
            object hook = Activator.CreateInstance(type);
            bool bResult = (bool)type.InvokeMember("Process", BindingFlags.InvokeMethod, null, hook, new object[] { session });
            Console.WriteLine(sProgId + ": " + bResult);
            return bResult;
        }
    }
}
