/*
 * Lists the rows of MPSFailedTransactions in a read-only grid, prints the hidden receipt text of
 * the selected row, and lets admin cashiers delete rows older than a chosen date. The public qs
 * session must be set before the form is shown, because the Load handler reads the cashier and
 * runs the query through it. Printing works in three steps: btnPrint_Click loads the receipt text
 * into PrinterString, then pd_PrintPage pulls lines from it with NextPrinterLine page by page
 * until it runs out. Purging reruns the Load handler, which clears the grid and queries it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ADODB;
using System.Drawing.Printing;

namespace MercuryPaymentAddin
{
	public partial class FailedReceiptsFrm : Form
	{
		public QSRulesInterface.QSSession qs;
		private String PrinterString;
		private String PrinterOutput;
		System.Drawing.Font printFont = new System.Drawing.Font("Courier New", 7);

		public FailedReceiptsFrm()
		{
			InitializeComponent();
		}

		private void FailedReceiptsFrm_Load(object sender, EventArgs e)
		{
			// Purge is enabled only for admin cashiers; Print and Close stay available to
			// everyone.
			btnPurge.Enabled = qs.Cashier.IsAdmin;

			// Column 4 is RegisterNumber. Moving only its display position leaves the cell order
			// that Rows.Add and Cells[2] depend on unchanged.
			dgvReceipts.Columns[4].DisplayIndex = 0;

			// requery the receipts
			dgvReceipts.Rows.Clear();

			// Style 120 formats the time as yyyy-mm-dd hh:mi:ss. Rows come newest first.
			// Register.Number is shown as text, empty when the register row is missing.
			qs.SQLCommand = "SELECT CONVERT(NVARCHAR, TransactionTime, 120), TenderDescription, ReceiptText, Amount, Register.Number "
                + "FROM MPSFailedTransactions "
                + "LEFT JOIN Register ON Register.ID = RegisterID "
                + "ORDER BY TransactionTime DESC ";
			ADODB.Recordset rs = qs.ExecSQLRead();
			while (!rs.EOF)
			{
				// The Amount field must hold a decimal for this cast to work. "C" formats it with
				// the current culture's currency, so 12.5 becomes "$12.50" under en-US.
				decimal dec = (decimal)rs.Fields[3].Value;
				object registerNumber = rs.Fields[4].Value;
				// The values follow the column order, so the receipt text lands in hidden column
				// 2, which btnPrint_Click reads.
				dgvReceipts.Rows.Add((string)rs.Fields[0].Value, (string)rs.Fields[1].Value, (string)rs.Fields[2].Value, dec.ToString("C"), registerNumber.ToString());
				rs.MoveNext();
			}
			rs.Close();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so at most one row can be selected and SelectedRows[0] is the
			// row that gets printed.
			if (dgvReceipts.SelectedRows.Count == 0) return;

            // When the setting is empty, PrinterName is left unset and the system default printer
            // is used.
            string printerName = qs.GetRSetting("PrinterName");

            PrintDocument pd = new PrintDocument();

            pd.DefaultPageSettings.Margins.Left = 0;
            pd.DefaultPageSettings.Margins.Right = 0;
            pd.DefaultPageSettings.Margins.Top = 0;
            pd.DefaultPageSettings.Margins.Bottom = 0;

            if (printerName != "")
            {
                pd.PrinterSettings.PrinterName = printerName;
            }
            pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);

            // PrinterString is used up by NextPrinterLine as the pages print.
            PrinterOutput = (string)dgvReceipts.SelectedRows[0].Cells[2].Value;
            PrinterString = PrinterOutput;
            // Print raises PrintPage again for each page for as long as the handler sets
            // HasMorePages.
            pd.Print();
		}


        /// <summary>
        /// Fills one page with consecutive lines. For example, a 1000-unit margin height and a font
        /// height of 10 allow 100 lines, drawn at topMargin + count * 10.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;
            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;
            String line = null;

            // Calculate the number of lines per page.
            linesPerPage = ev.MarginBounds.Height /
                printFont.GetHeight(ev.Graphics);

            // Iterate over the receipt text, printing each line.
            while (count < linesPerPage && ((line = NextPrinterLine()) != null))
            {
                yPos = topMargin + (count *
                    printFont.GetHeight(ev.Graphics));
                ev.Graphics.DrawString(line, printFont, Brushes.Black,
                   leftMargin, yPos, new StringFormat());
                count++;
            }

            // If more lines exist, print another page.
            if (line != null && PrinterString.IndexOf("\n") != -1)
                ev.HasMorePages = true;
            else
                ev.HasMorePages = false;
        }

        /// <summary>
        /// Cuts the first "\n"-terminated line off PrinterString and returns it. "AB\n\nC\n" gives
        /// "AB", "", "C" and then null. Text after the last "\n" is never returned.
        /// </summary>
        private String NextPrinterLine()
        {
            string outString;
            int iPos = PrinterString.IndexOf("\n");
            if (iPos == -1)
                return null;
            if (iPos == 0)
                outString = "";
            else
                outString = PrinterString.Substring(0, iPos);
            PrinterString = PrinterString.Substring(iPos + 1);
            return outString;
        }

		private void btnPurge_Click(object sender, EventArgs e)
		{
			// get the date to purge
			PurgeFrm frm = new PurgeFrm();

			if (frm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
			{
				frm.Dispose();
				return;
			}

			// The date is read before the dialog is disposed.
			DateTime dt = frm.dtPurge;
			frm.Dispose();

			// The slashes in the format are quoted so the culture cannot replace them. Rows before
			// midnight at the start of the chosen day are deleted; that day's own rows are kept.
			qs.SQLCommand = "DELETE FROM MPSFailedTransactions WHERE TransactionTime < '" +
				dt.ToString("yyyy'/'MM'/'dd") + " 00:00:00' ";

			qs.ExecSQLQuery();

			FailedReceiptsFrm_Load(sender, e);
		}
	}
}
