using System;
using Microsoft.Win32;
using System.Threading;

namespace HooksIn
{
    static class Program
    {

        public static string AddinName = "Mercury Payment Bridge";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool boolReloadPOSXE = false;

            //Kill any running POS instances

            System.Diagnostics.Process[] ProcessPOSUser = System.Diagnostics.Process.GetProcessesByName("SOPOSUSER");
            if (ProcessPOSUser.Length > 0)
            {
                ProcessPOSUser = System.Diagnostics.Process.GetProcessesByName("SOPOSUSER");
                foreach (System.Diagnostics.Process proc in ProcessPOSUser)
                {
                    proc.Kill();
                    proc.WaitForExit();
                    boolReloadPOSXE = true;
                }
            }
 
            System.Diagnostics.Process[] ProcessManager = System.Diagnostics.Process.GetProcessesByName("SOMANAGER");
            if (ProcessManager.Length > 0)
            {
                ProcessManager = System.Diagnostics.Process.GetProcessesByName("SOMANAGER");
                foreach (System.Diagnostics.Process proc in ProcessManager)
                {
                    proc.Kill();
                    proc.WaitForExit();
                    boolReloadPOSXE = true;
                }
            }
                                               
            //if we killed any running processes, add a delay
            if (boolReloadPOSXE)
            {
                Thread.Sleep(2500);
            }
     

            RegistryKey rkMicrosoft = Registry.LocalMachine.CreateSubKey("SOFTWARE").CreateSubKey("Microsoft");
            RegistryKey rkRMSStoreOperations = rkMicrosoft.CreateSubKey("Retail Management System").CreateSubKey("Store Operations");
            RegistryKey rkRMSHooks = rkRMSStoreOperations.CreateSubKey("Hooks");

            //open the registry and read the number of commands to loop through
            string strCount = (string)rkRMSHooks.GetValue("Count");
            int intCount = Convert.ToInt32(strCount);

            //default boolean for TenderEnd  
            bool boolTenderEnd = false;
            bool boolStartPOS = false;
            bool boolPrintReceipt = false;

            //loop through existing registry entries under Hooks
            for (int intEach = 0; intEach < intCount; intEach++)
            {
                //pad with zeroes
                string strIndex = intEach.ToString().PadLeft(3,'0');

                //loop with each number in the registry
                RegistryKey rkRMSEach = rkRMSHooks.OpenSubKey(strIndex);
                string strObjectName = (string)rkRMSEach.GetValue("Caption");

                if (strObjectName == AddinName + ": Tender End")
                {
                    boolTenderEnd = true;
                }
                else if (strObjectName == AddinName + ": Start POS")     
                {
                     boolStartPOS = true;                   
                }
                else if (strObjectName == AddinName + ": Print Receipt")
                {
                     boolPrintReceipt = true;                   
                }



            }


            //if boolTenderEnd is false - create a child
            string strRegistryEntry = "";

            if (!boolTenderEnd)
            {
                strRegistryEntry = intCount.ToString().PadLeft(3, '0');

                RegistryKey rkRMSNew = rkRMSHooks.CreateSubKey(strRegistryEntry);
                rkRMSNew.SetValue("Caption", AddinName + ": Tender End");
                rkRMSNew.SetValue("Description", AddinName + ": Tender End");
                rkRMSNew.SetValue("HookType", "15");
                rkRMSNew.SetValue("ObjectName", "MercuryPaymentAddin.TenderEnd");
                rkRMSNew.SetValue("Parameter", "1");

                intCount += 1; //add 1 to the registry item count
            }
            
            //if boolStartPOS is false - create a child
            if (!boolStartPOS)
            {
                strRegistryEntry = intCount.ToString().PadLeft(3, '0');

                RegistryKey rkRMSNew = rkRMSHooks.CreateSubKey(strRegistryEntry);
                rkRMSNew.SetValue("Caption", AddinName + ": Start POS");
                rkRMSNew.SetValue("Description", AddinName + ": Start POS");
                rkRMSNew.SetValue("HookType", "7");
                rkRMSNew.SetValue("ObjectName", "MercuryPaymentAddin.StartPOS");
                rkRMSNew.SetValue("Parameter", "1");

                intCount += 1; //add 1 to the registry item count
            }

            //if boolPrintReceipt is false - create a child
            if (!boolPrintReceipt)
            {
                strRegistryEntry = intCount.ToString().PadLeft(3, '0');

                RegistryKey rkRMSNew = rkRMSHooks.CreateSubKey(strRegistryEntry);
                rkRMSNew.SetValue("Caption", AddinName + ": Print Receipt");
                rkRMSNew.SetValue("Description", AddinName + ": Print Receipt");
                rkRMSNew.SetValue("HookType", "1");
                rkRMSNew.SetValue("ObjectName", "MercuryPaymentAddin.PrintReceipt");
                rkRMSNew.SetValue("Parameter", "1");

                intCount += 1; //add 1 to the registry item count
            }


            //update the registry count
            rkRMSHooks.SetValue("Count", intCount.ToString());

        }
    }
}
