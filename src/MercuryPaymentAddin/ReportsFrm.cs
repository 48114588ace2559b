/*
 * Lets the user pick one of the fixed report names and hands the choice back to the caller: on Get
 * Report the selected name goes into sReportType and the form closes with DialogResult.OK. Cancel
 * or Escape closes with DialogResult.Cancel and leaves sReportType as it was.
 */
using System;
using System.Windows.Forms;

namespace MercuryPaymentAddin
{
    public partial class ReportsFrm : Form
    {
        public string sReportType = "";

        #region Constructors
        public ReportsFrm()
        {
            InitializeComponent();
        }
        #endregion

        #region control methods

        // Get Report button pressed
        private void btnGet_Click(object sender, EventArgs e)
        {
            // With nothing selected the click does nothing, so the dialog stays open.
            if (cbReportList.SelectedItem == null) return;
            sReportType = (string)cbReportList.SelectedItem;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        // Close dialog without doing anything
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion


    }
}
