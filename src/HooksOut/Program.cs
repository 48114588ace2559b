using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Threading;

namespace HooksOut
{
    static class Program
    {
        public static string AddinName = "Mercury Payment Bridge";

        [STAThread]
        static void Main()
        {
            bool processesKilled = false;

            // look for POS / BackOffice processes, and if so, kill them!
            Process[] posProcs = Process.GetProcessesByName("SOPOSUSER");
            // Every matching process is killed and awaited.
            if(posProcs.Length > 0)
            {
                posProcs = Process.GetProcessesByName("SOPOSUSER");
                foreach(Process posProc in posProcs)
                {
                    posProc.Kill();
                    posProc.WaitForExit();
                    processesKilled = true;
                }
            }

            Process[] bkProcs = Process.GetProcessesByName("SOMANAGER");
            if(bkProcs.Length > 0)
            {
                bkProcs = Process.GetProcessesByName("SOMANAGER");
                foreach(Process bkProc in bkProcs)
                {
                    bkProc.Kill();
                    bkProc.WaitForExit();
                    processesKilled = true;
                }
            }

            // The 2.5 second pause happens only when a process was killed.
            if(processesKilled)
                Thread.Sleep(2500);

            // start removing hooks
            RegistryKey sfKey = Registry.LocalMachine.CreateSubKey("SOFTWARE");
            RegistryKey msKey = sfKey.CreateSubKey("Microsoft");
            RegistryKey rmKey = msKey.CreateSubKey("Retail Management System");
            RegistryKey soKey = rmKey.CreateSubKey("Store Operations");
            RegistryKey hooksKey = soKey.CreateSubKey("Hooks");

            // Count is stored as a string value. The scan runs from the last hook down, so every
            // hook above the one removed is already foreign and RemoveHook moves one of them down.
            string nhString = (string) hooksKey.GetValue("Count");
            for(int i=Convert.ToInt32(nhString)-1;i>=0; i--)
            {
                // Hook subkeys are named by zero-padded index, so 7 becomes "007".
                string padNumber = i.ToString().PadLeft(3, '0');
                RegistryKey thisNumKey = hooksKey.OpenSubKey(padNumber);
                string displayName = (string) thisNumKey.GetValue("Caption");
                thisNumKey.Close();
                if(displayName.Contains(AddinName))
                    RemoveHook(hooksKey, i);
            }
        }

        private static void RemoveHook(RegistryKey addinkey, int number)
        {
            string nhString = (string) addinkey.GetValue("Count");
            int numHooks = Convert.ToInt32(nhString);

            // pad with up to 3 zeros
            string numberString = number.ToString().PadLeft(3, '0');

            RegistryKey numkey = addinkey.CreateSubKey(numberString);
            // Hooks above the first foreign one found are this add-in's too, so Count drops to
            // that hook's index, or to the freed slot when none is found.
            int newCount = number;

            // The scan runs from the highest index downward and stops before reaching the freed
            // slot. With Count 5 and number 1, it checks 004, 003 and 002.
            for(int i=1; i<=numHooks; i++)
            {
                // load the next hook
                string nextNumString = (numHooks - i).ToString().PadLeft(3, '0');
                if(numHooks - i <= number)
                    break;
                
                RegistryKey nextNumKey = addinkey.OpenSubKey(nextNumString);

                // A missing subkey ends the removal without lowering Count.
                if(nextNumKey == null)
                    return;

                string nextDisplayName = (string) nextNumKey.GetValue("Caption");
                // The first hook found that is not this add-in has all its values copied into the
                // freed slot, in place of the removed hook's values.
                if(nextDisplayName.Contains(AddinName) == false)
                {
                    foreach(string name in numkey.GetValueNames())
                        numkey.DeleteValue(name);
                    string[] nextNames = nextNumKey.GetValueNames();
                    foreach(string name in nextNames)
                    {
                        numkey.SetValue(name, nextNumKey.GetValue(name));
                    }
                    newCount = numHooks - i;
                    break;
                }                
            }

            addinkey.SetValue("Count", newCount.ToString());
        }

    }
}
