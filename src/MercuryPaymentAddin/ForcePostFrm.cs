using System;
using System.Globalization;
using System.Windows.Forms;

namespace MercuryPaymentAddin
{
    /// <summary>
    /// Asks for the amount and card kind of a force post. dAmount and bDebit are set only when the
    /// dialog closes with OK.
    /// </summary>
    public partial class ForcePostFrm : Form
    {
        public decimal dAmount;
        public bool bDebit;

        public ForcePostFrm()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            decimal dValue;
            // The amount may be typed with or without the currency sign; it must be above zero.
            if (!decimal.TryParse(tbAmount.Text, NumberStyles.Currency, CultureInfo.CurrentCulture, out dValue) || dValue <= 0)
            {
                MessageBox.Show("Please enter an amount greater than zero.", PaymentBridge.AddinName);
                return;
            }
            dAmount = dValue;
            bDebit = rbDebit.Checked;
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
