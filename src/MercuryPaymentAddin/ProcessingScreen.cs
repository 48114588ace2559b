using System;
using System.Windows.Forms;

namespace MercuryPaymentAddin
{
    /// <summary>
    /// Modeless notice shown while a long call blocks the UI thread, such as the PIN pad check at
    /// start-up.
    /// </summary>
    public partial class ProcessingScreen : Form
    {
        public ProcessingScreen(string sMessage)
        {
            InitializeComponent();
            lblMessage.Text = sMessage;
        }

        // The caller blocks right after Show, so the notice is painted at once.
        private void ProcessingScreen_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                Refresh();
        }
    }
}
