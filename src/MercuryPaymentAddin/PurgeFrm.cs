using System;
using System.Windows.Forms;

namespace MercuryPaymentAddin
{
    /// <summary>
    /// Asks for the date before which failed receipts are purged. dtPurge is set on OK.
    /// </summary>
    public partial class PurgeFrm : Form
    {
        public DateTime dtPurge;

        public PurgeFrm()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            dtPurge = dtpPurge.Value.Date;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
