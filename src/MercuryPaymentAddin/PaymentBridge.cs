/*
 * Exposes a COM-creatable entry point whose Process method wraps the host session object in a
 * QSSession and shows the bridge form modally with it. Any exception raised while building the
 * session or running the form is shown in a message box, and Process then returns false rather
 * than letting it reach the COM caller.
 */
using System;
using Transaction;
using MercuryShield;
using MSEnum;
using System.Diagnostics;

namespace MercuryPaymentAddin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("MercuryPaymentAddin.PaymentBridge")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class PaymentBridge
    {
        public object transaction;
        private QSRulesInterface.QSSession qs;

        public static string AddinName = "Mercury Payment Bridge";

        public bool Process(object session)
        {
            bool retVal = true;

            try
            {
                qs = new QSRulesInterface.QSSession(session, "MercuryPaymentBridge");

                PaymentBridgeFrm frm = new PaymentBridgeFrm();
                // The form gets the session wrapper before ShowDialog so that it can be used while
                // the modal dialog runs.
                frm.qs = qs;
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("There was an error: " + e.Message, AddinName);
                retVal = false;
            }

            return retVal;
        }
    }
}
