using System;
using System.Windows.Forms;
using QSRulesInterface;

namespace MercuryPaymentAddin
{
    /// <summary>
    /// Shows the merchant and terminal ID that a licence code is issued for, and stores the code
    /// the cashier types. It only checks a code with qs.Licensed(); it makes none.
    /// </summary>
    public partial class LicensingFrm : Form
    {
        public QSSession qs;

        public LicensingFrm()
        {
            InitializeComponent();
        }

        private void LicensingFrm_Load(object sender, EventArgs e)
        {
            lblMerchantID.Text = qs.GetRSetting("MerchantID");
            lblTerminalID.Text = qs.GetRSetting("TerminalID");
            tbLicenseCode.Text = qs.GetRSetting("LicenseCode");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            qs.SetRSetting("LicenseCode", tbLicenseCode.Text.Trim());
            if (!qs.Licensed())
            {
                MessageBox.Show("The license code is not valid for this merchant and terminal ID.", PaymentBridge.AddinName);
                return;
            }
            MessageBox.Show("The license code has been accepted.", PaymentBridge.AddinName);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
