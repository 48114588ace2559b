using System;
using System.Windows.Forms;
using QSRulesInterface;
using Transaction;
using MSEnum;
using MercuryShield;

namespace MercuryPaymentAddin
{
    /// <summary>
    /// Asks the payment host to send the transactions it holds offline and shows its reply.
    /// </summary>
    public partial class OfflineSyncFrm : Form
    {
        public QSSession qs;

        public OfflineSyncFrm()
        {
            InitializeComponent();
        }

        private void btnSync_Click(object sender, EventArgs e)
        {
            Request request = Objs.CreateRequest(qs);
            if (request == null)
                return;

            request.TenderType = TenderTypes.NotSet;
            request.TransactionType = TransactionTypes.OfflineSync;
            Cursor.Current = Cursors.WaitCursor;
            MercuryShieldUI mercuryShieldUI = new MercuryShieldUI(request);
            mercuryShieldUI.ProcessTransactionNoUI();
            Response response = mercuryShieldUI.MercuryShieldResponse;
            Cursor.Current = Cursors.Default;

            Objs.SaveSequenceNumber(qs, response.SequenceNo);
            tbReply.Text = response.CmdStatus + ": " + response.TextResponse;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
