/*
 * Card-entry dialog that runs one payment request. The caller fills the public fields (request,
 * amount, card type and flags) before showing it, and the Load handler InitDlg copies them into
 * the controls. OK reads the swipe-or-manual choice into the request, runs it synchronously while
 * a covering panel shows sMsg, and stores the result in resp. Cancel closes without running
 * anything.
 */
using System;
using System.Windows.Forms;
using QSRulesInterface;

namespace MercuryPaymentAddin
{
    public partial class SwipeCardDlg : Form
    {
        public string sCCNum;
        public string sAmount;
        public string sCCExp;
        public bool bSwiped;
        public bool bCredit;
        public string sCardType;
        public bool bReversal;
        public Transaction.Request req;
        public Transaction.Response resp;
        public string sTitle = "";
        public string sMsg = "";
        public bool bManualOnly;
        public string sAuthCode = "";
        public bool bVoiceAuth;
        public bool bCannotCancel;
        public QSSession qs;

        public SwipeCardDlg()
        {
            InitializeComponent();
            // The processing panel spans the whole client area, so it must sit above the entry
            // controls to hide them once it is made visible.
            this.pnlProcessing.BringToFront();
         }

        // OK button was pressed
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The radio state at click time decides swipe or manual, not the value InitDlg put in
            // bSwiped; that choice is then copied into the request and into TopMost.
            bSwiped = rbSwipe.Checked;
            req.CanadianEMVCreditManualEntry = !bSwiped;
            this.TopMost = bSwiped;
            
            MercuryShield.MercuryShieldUI ui = new MercuryShield.MercuryShieldUI(req);
            
            Cursor.Current = Cursors.WaitCursor;
            this.pnlProcessing.Visible = true;
            // Painted now, because the call below blocks the UI thread until the processor returns.
            this.pnlProcessing.Refresh();
            ui.ProcessTransactionNoUI();
            resp = ui.MercuryShieldResponse;
            Cursor.Current = Cursors.Default;
            this.pnlProcessing.Visible = false;

            // OK is returned whatever the processor answered, so the caller has to inspect resp to
            // learn the outcome.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        //Init fields in dialog
        private void InitDlg(object sender, EventArgs e)
        {
            // Only the last four characters are kept, e.g. a 16-digit number is cut to its final
            // 4; a value of four or fewer characters is left unchanged.
            if (sCCNum != null && sCCNum.Length > 4)
                sCCNum = sCCNum.Substring(sCCNum.Length - 4, 4);

            tbAmount.Text = sAmount;
            if (bManualOnly)
            {
                rbManual.Checked = true;
                rbSwipe.Enabled = false;
                bSwiped = false;
            }
            else
            {
                rbSwipe.Checked = true;
                rbManual.Checked = false;
                bSwiped = true;
            }
            // Manual entry is offered only for credit, so when bManualOnly is set and bCredit is
            // false both options end up disabled, with manual checked.
            rbManual.Enabled = bCredit;
            lCardType.Text = sCardType;
            // The masked number is shown only for reversals, giving text such as "<card type>
            // ending in 1234".
            if (bReversal && sCCNum != null && sCCNum != "")
                lCardType.Text += " ending in " + sCCNum;
            // bCannotCancel disables the Cancel button and also hides the title-bar control box.
            btnCancel.Enabled = !bCannotCancel;
            this.ControlBox = !bCannotCancel;
            this.Text = sTitle;
            lblProcessing.Text = sMsg;
      }

        // Cancel button was pressed
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
