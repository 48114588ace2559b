/*
 * Main window of a point-of-sale payment add-in. Most buttons build a request with
 * Objs.CreateRequest from the host session qs, send it through MercuryShieldUI with no processor
 * UI, store the reply's sequence number with Objs.SaveSequenceNumber and report the result in a
 * message box. The requests cover batch summary and close, force post, PIN pad status and key
 * exchange, and reports. Printing works through two shared fields: a caller fills PrinterOutput
 * and opens a print preview, and pd_PrintPage copies it into PrinterString and pulls lines off it
 * through NextPrinterLine. qs must be set before the form loads, because Load reads the cashier
 * and settings from it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;

using Transaction;
using MSEnum;
using MercuryShield;

namespace MercuryPaymentAddin
{
	/// <summary>
	/// Summary description for PaymentBridgeFrm.
	/// </summary>
	public class PaymentBridgeFrm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnForcePost;

		private System.Windows.Forms.Button btnCloseBatch;
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSetup;
        /// <summary>
        /// Covers almost the whole client area and is anchored on all sides. Handlers show it while
        /// a request is running, so the buttons underneath cannot be clicked.
        /// </summary>
        private System.Windows.Forms.Panel pnlProcessing;
        private System.Windows.Forms.Label lblProcessing;
        private System.Windows.Forms.Button btnPrintTotals;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnPrintLastBatch;
        private System.Windows.Forms.Button btnKeyChange;
        private System.Windows.Forms.Button btnOfflineSync;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private Button btnFailedReceipts;
		private PictureBox progressImg;
        private Button btnReports;
		private System.ComponentModel.IContainer components;
		
		//members for printing totals
		private Font	printFont = new System.Drawing.Font("Courier New", 10);
		/// <summary>
		/// Host session shared with every dialog this form opens. It supplies requests, settings,
		/// cashier data and SQL execution.
		/// </summary>
		public QSRulesInterface.QSSession qs;
		/// <summary>
		/// Null between print runs. On the first page of a render, pd_PrintPage fills it from
		/// PrinterOutput, and NextPrinterLine then consumes it from the front.
		/// </summary>
		private string	PrinterString; 	// (long) string printed out one page at a time.
		/// <summary>
		/// Complete text of the sheet to print. PrintTotals, the reprint handler and the reports
		/// handler set it just before a preview opens. Printing does not change it, so the same
		/// sheet can be rendered again.
		/// </summary>
		private string PrinterOutput;

		/// <summary>
		/// InitializeComponent adds pnlProcessing last, which puts it at the back of the z-order.
		/// Bringing it to the front lets it hide the group boxes whenever a handler makes it
		/// visible.
		/// </summary>
		public PaymentBridgeFrm()
		{
			InitializeComponent();

			//bring the processing label to front initially
			this.pnlProcessing.BringToFront();

		}

		#region Event Handlers

		private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Escape also reaches this handler, because the designer makes this button the form's
            // CancelButton.
            Close();
		}

		private void btnSetup_Click(object sender, System.EventArgs e)
		{
			// The setup dialog shares the same session. Nothing here reloads settings after it
			// closes, so the button states set in Load stay as they were.
			PaymentBridgeConfigFrm frm = new PaymentBridgeConfigFrm();
			frm.qs = this.qs;
			frm.ShowDialog();
		}

		private void btnCloseBatch_Click(object sender, System.EventArgs e)
		{
			// Closing the batch and Reports are the only actions here that check the licence
			// first.
			if(!qs.Licensed())
			{				
				MessageBox.Show("Mercury Payment Bridge is not licensed", PaymentBridge.AddinName);

				return;
			}

			// Yes prints and saves the totals to LastBatchTotals.txt before the batch is closed,
			// which is what Print Previous Batch later reads. No closes without saving; Cancel
			// stops before any request is sent.
			DialogResult res = MessageBox.Show("Do you want to print transaction totals before closing?", 
											    PaymentBridge.AddinName, MessageBoxButtons.YesNoCancel);
			if(res == DialogResult.Cancel) 
				return;
			else if(res == DialogResult.Yes) 
				PrintTotals(true);
            	
			// The panel is shown before the requests and hidden again on every way out.
			pnlProcessing.Visible = true;

			// A null request ends the close without a message. The panel is hidden first so the
			// form stays usable.
			Request request = Objs.CreateRequest(qs);
			if (request == null) 
			{
				pnlProcessing.Visible = false;
				return;
			}

			// A batch summary is not tied to a card tender, so the tender type is cleared.
			request.TenderType = TenderTypes.NotSet;
            request.TransactionType = TransactionTypes.BatchSummary;
			MercuryShieldUI mercuryShieldUI = new MercuryShieldUI(request);
			// The request runs without processor dialogs, and the reply is then read from
			// MercuryShieldResponse.
			mercuryShieldUI.ProcessTransactionNoUI();
			Response resp = mercuryShieldUI.MercuryShieldResponse;

            // Every processor reply carries a sequence number that is stored before the status is
            // checked, so a failed summary still advances it.
            Objs.SaveSequenceNumber(qs, resp.SequenceNo);
			// The summary's BatchInfo is what the second request submits, so the batch posted is
			// the one just summarised.
			BatchInfo batchinfo = resp.BatchInfo;
			// The status is upper-cased before the comparison, so "Success" and "SUCCESS" both
			// pass.
			if(resp.CmdStatus.ToUpper() != "SUCCESS")
			{
                MessageBox.Show("There was an error closing the batch: " + resp.TextResponse,
                                PaymentBridge.AddinName);
				pnlProcessing.Visible = false;
				return;
            }

			// The close is a second round trip: BatchSummary first, then Batch with those totals.
			// It is reached only when the summary succeeded.
			request = Objs.CreateRequest(qs);
			if (request == null) 
			{
				pnlProcessing.Visible = false;
				return;
			}

            request.TenderType = TenderTypes.NotSet;
            request.TransactionType = TransactionTypes.Batch;
			// Passing the summary's BatchInfo unchanged is what ties the Batch request to the
			// totals just fetched.
			request.BatchInfo = batchinfo;

			mercuryShieldUI = new MercuryShieldUI(request);
			mercuryShieldUI.ProcessTransactionNoUI();
			resp = mercuryShieldUI.MercuryShieldResponse;

            Objs.SaveSequenceNumber(qs, resp.SequenceNo);
			// The panel is hidden before either message, so the result appears over the normal
			// buttons.
			pnlProcessing.Visible = false;
			if (resp.CmdStatus.ToUpper() != "SUCCESS") {
				MessageBox.Show("There was an error closing the batch: " + resp.TextResponse,
                    PaymentBridge.AddinName);
				return;
			}

            MessageBox.Show("Batch closed successfully", PaymentBridge.AddinName);

            // closed tenders: AccountHolder "auth|reference|0" becomes "auth|reference|1"
            qs.SQLCommand = "UPDATE TenderEntry SET AccountHolder = " +
                            "SUBSTRING(AccountHolder, 1, LEN(AccountHolder) - 1) + '1' " +
                            "WHERE RIGHT(AccountHolder, 2) = '|0' ";
            // This runs only after the second reply succeeds. The WHERE clause selects every
            // TenderEntry row whose AccountHolder ends in "|0". SUBSTRING with LEN - 1 keeps
            // everything but the final 0, and then '1' is appended.
            qs.ExecSQLQuery();
		}


		private void btnForcePost_Click(object sender, System.EventArgs e)
		{
			ForcePostFrm postFrm = new ForcePostFrm();
			DialogResult res = postFrm.ShowDialog();
			// dAmount and bDebit are read only after OK, so a cancelled ForcePostFrm sends
			// nothing.
			if(res != DialogResult.OK) return;

			decimal dAmount = postFrm.dAmount;
			bool bDebit = postFrm.bDebit;

            Response response = null;
            Request request;
            AmountData amtData;
            // Seeding res with Retry gives it a defined value before the do-while, which runs at
            // least once.
            res = DialogResult.Retry;
            SwipeCardDlg frmSwipe;

            // Each pass builds a fresh request and swipe dialog. The loop repeats only while the
            // cashier answers Yes to a retry, and leaves on the first approval.
            do
            {                
                // A null request leaves with no message, even on a retry pass.
                request = Objs.CreateRequest(qs);
                if (request == null)
                    return;

                request.TransactionType = TransactionTypes.Credit;

				amtData = new AmountData();
				// PurchaseAmount is a double, so the decimal entered in ForcePostFrm is cast.
				amtData.PurchaseAmount = (double)dAmount;
				request.AmountData = amtData;
                
		        // Fixed invoice and reference numbers are sent for every force post.
		        request.InvoiceNumber = "1";
		        request.ReferenceNumber = "1";

                frmSwipe = new SwipeCardDlg();
                frmSwipe.qs = this.qs;                

                // The card type string sent to the processor and the label shown in the swipe
                // dialog are set as a pair from the same flag.
                if (bDebit) {
                    request.CardType = "DEBIT";
                    frmSwipe.sCardType = "Debit Card";
                }else{
                    request.CardType = "CREDIT";
                    frmSwipe.sCardType = "Credit Card";
                }

                // Formatted with the current culture's currency for display only. For example,
                // 12.5 shows as "$12.50" under en-US.
                frmSwipe.sAmount = dAmount.ToString("C");
                frmSwipe.bCredit = !bDebit;
                frmSwipe.sTitle = "Card Entry - Tender";
                frmSwipe.sMsg = "Tendering " + frmSwipe.sCardType + ", please wait for authorization.";
                // The swipe dialog receives the prepared request, and after OK the reply is read
                // back from frmSwipe.resp.
                frmSwipe.req = request;

                // Closing the swipe dialog without OK abandons the whole force post with no
                // message.
                if(frmSwipe.ShowDialog() != DialogResult.OK) return;

                response = frmSwipe.resp;                
                // The sequence number is stored for declines too, before the approval test.
                Objs.SaveSequenceNumber(qs, response.SequenceNo);

                // The approval test is a case-sensitive substring match on CmdStatus, unlike the
                // "SUCCESS" checks elsewhere.
                if(response.CmdStatus.Contains("Approved"))
                {
                    break;
                }else{
                    // Yes repeats the loop with a new request and a new swipe dialog. No leaves
                    // the loop with response still holding the declined reply.
                    res = MessageBox.Show("Tender Failed: " + response.TextResponse + "\nRetry?",
                                    PaymentBridge.AddinName, MessageBoxButtons.YesNo);
                }

            } while (res == DialogResult.Yes);

            // Reached after an approval or after a No to retry; only an approval shows the auth
            // code.
            if (!response.CmdStatus.Contains("Approved")) return;
            // The auth code comes from the last reply, which is the approved one.
            MessageBox.Show("Tendered successfully. AUTH #: " + response.AuthCode, PaymentBridge.AddinName);			
		}

        

		#endregion

		#region print totals

        /// <summary>
        /// Fetches the current batch summary, formats a fixed-width totals sheet and shows it in
        /// print preview. When bSavetoFile is true the text also replaces LastBatchTotals.txt next
        /// to the add-in assembly.
        /// </summary>
        private void PrintTotals(bool bSavetoFile)
        {
            // The panel stays up from the summary request until the preview window closes.
            pnlProcessing.Visible = true;

            Request request = Objs.CreateRequest(qs);
            if (request == null)
            {
                pnlProcessing.Visible = false;
                return;
            }

            request.TenderType = TenderTypes.NotSet;
            request.TransactionType = TransactionTypes.BatchSummary;
            MercuryShieldUI mercuryShieldUI = new MercuryShieldUI(request);
            mercuryShieldUI.ProcessTransactionNoUI();
            Response response = mercuryShieldUI.MercuryShieldResponse;

            // As in the close handler, the sequence number is stored before the status is checked.
            Objs.SaveSequenceNumber(qs, response.SequenceNo);

            if (response.CmdStatus.ToUpper() != "SUCCESS")
            {
                MessageBox.Show("There was an error getting the batch summary: " + response.TextResponse,
                    PaymentBridge.AddinName);
                pnlProcessing.Visible = false;
                return;
            }

            // Only the summary is read here. No Batch request follows, so printing current totals
            // leaves the batch open.
            BatchInfo batchinfo = response.BatchInfo;

            String CompanyName = qs.Configuration.storeName;
            String Address1 = qs.Configuration.storeAddress;
            String Address2 = qs.Configuration.storeAddress2;            
            // A blank second address line is skipped instead of producing an empty line.
            if ((Address2 != null) && (Address2 != ""))
            	Address1 = Address1 + "\n" + Address2;

            String City	 = qs.Configuration.storeCity;
            String State = qs.Configuration.storeState;
            String Country = qs.Configuration.storeCountry;
            String Zip = qs.Configuration.storeZip;
            String Telephone = qs.Configuration.storePhone;
            String Fax = qs.Configuration.storeFax;
            String Email = qs.Configuration.storeEmail;

            //transaction summary info
            int iRegister = qs.Register.Number;
            string strCashier = qs.Cashier.Number;
            int BatchNbr = qs.Register.Batch.BatchNumber;

            // City and State are joined with ", " even when either is empty. Each optional field
            // below adds its own line only when it is non-empty.
            PrinterOutput = CompanyName + "\n" + Address1 + "\n" + City + ", " + State + "\n";
            if ((Country != null) && (Country != "")) PrinterOutput = PrinterOutput + Country + "\n";
            if ((Zip != null) && (Zip != "")) PrinterOutput = PrinterOutput + Zip + "\n";
            if ((Telephone != null) && (Telephone != "")) PrinterOutput = PrinterOutput + "Telephone #: " + Telephone + "\n";
            if ((Fax != null) && (Fax != "")) PrinterOutput = PrinterOutput + "Fax #: " + Fax + "\n";
            if ((Email != null) && (Email != "")) PrinterOutput = PrinterOutput + "Email Address: " + Email + "\n";

            // Counts are padded to 4 and amounts to 12 characters, so the columns line up in
            // Courier New. For example 7 items and $1,234.56 give "   7" and "   $1,234.56".
            int iLenCount = 4;   //Number padding length
            int iLenmoney = 12;  //padding length for money, .NET will not remove the dollar sign from currency
            // The date uses the current culture's general format. A reprint from the file shows
            // the time the file was saved, not the time of the reprint.
            PrinterOutput = PrinterOutput + "\n" + DateTime.Now.ToString() + "\n";
            PrinterOutput = PrinterOutput + "Register #: " + iRegister.ToString() + "\n";
            PrinterOutput = PrinterOutput + "Cashier #: " + strCashier + "\n";
            PrinterOutput = PrinterOutput + "RMS Batch #: " + BatchNbr.ToString() + "\n\n";
            
            // This is the processor's batch number, printed under the host's own batch number
            // above.
            PrinterOutput = PrinterOutput + "Mercury Batch #: " + batchinfo.BatchNo.ToString() + "\n";

            // Each label is padded to 17 characters so every count column starts at the same
            // place. PadLeft never truncates, so an amount longer than 12 characters, such as
            // "$1,234,567.89" (13), shifts its row one place right.
            PrinterOutput = PrinterOutput + "Total:           " + 
                            batchinfo.BatchItemCount.ToString().PadLeft(iLenCount) + 
                            batchinfo.NetBatchTotal.ToString("C").PadLeft(iLenmoney) +
                            "\n\n";
            
             PrinterOutput = PrinterOutput + "Credit Purchase: " + 
                            batchinfo.CreditPurchaseCount.ToString().PadLeft(iLenCount) + 
                            batchinfo.CreditPurchaseAmount.ToString("C").PadLeft(iLenmoney) + "\n";
            
             PrinterOutput = PrinterOutput + "Credit Return:   " + 
                            batchinfo.CreditReturnCount.ToString().PadLeft(iLenCount) + 
                            batchinfo.CreditReturnAmount.ToString("C").PadLeft(iLenmoney) + "\n";
            
             PrinterOutput = PrinterOutput + "Debit Purchase:  " + 
                            batchinfo.DebitPurchaseCount.ToString().PadLeft(iLenCount) + 
                            batchinfo.DebitPurchaseAmount.ToString("C").PadLeft(iLenmoney) + "\n";
            
             PrinterOutput = PrinterOutput + "Debit Return:    " + 
                            batchinfo.DebitReturnCount.ToString().PadLeft(iLenCount) + 
                            batchinfo.DebitReturnAmount.ToString("C").PadLeft(iLenmoney) + "\n";
             
            // The closing "_" line ends in a newline so NextPrinterLine returns it; it keeps the
            // last line from being dropped.
            PrinterOutput = PrinterOutput + "\n_\n" ;
            	

            if (bSavetoFile)
            {
                // The folder comes from the add-in assembly's first module, so the file sits
                // beside the add-in DLL.
                string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
                StreamWriter strmWriter = null;
                try
                {
                    // false overwrites the file, so it only ever holds the last totals saved. A
                    // write failure is ignored and printing goes on.
                    strmWriter = new StreamWriter(exePath + @"\LastBatchTotals.txt", false);
                    strmWriter.Write(PrinterOutput);
                    strmWriter.Close();
                }
                catch
                {
                    // On failure the writer is closed only if its constructor had already
                    // succeeded.
                    if (strmWriter != null)
                    {
                        strmWriter.Close();
                    }
                }
            }

			// The printer name is a register-level setting shared by all three print paths in this
			// form.
			string printerName = qs.GetRSetting("PrinterName");
            PrintPreviewDialog pdlg2 = new PrintPreviewDialog();
            pdlg2.ClientSize = new System.Drawing.Size(800, 600);
            // Name only identifies the control; the preview window's caption is not changed.
            pdlg2.Name = "Transaction Information";
            PrintDocument pd = new PrintDocument();
			// An empty PrinterName setting keeps the system default printer.
			if(printerName != "")		
				pd.PrinterSettings.PrinterName = printerName;
		
			// Zero margins let the 80x40-ish text use the whole page; pd_PrintPage draws from
			// MarginBounds, so these values set where lines start.
			pd.DefaultPageSettings.Margins.Left = 0;
			pd.DefaultPageSettings.Margins.Right = 0;
			pd.DefaultPageSettings.Margins.Top = 0;
			pd.DefaultPageSettings.Margins.Bottom = 0;
			
			// Tell the PrintDocument to raise the PrintPage event for each page.
			pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
			pdlg2.Document = pd;
			// Zoom 1.0 shows the page at actual size inside the 800x600 preview window.
			pdlg2.PrintPreviewControl.Zoom = 1.0;
			// ShowDialog blocks until the cashier closes the preview. Rendering, and any printing
			// started from the preview, happen inside this call through pd_PrintPage.
			pdlg2.ShowDialog();
			
            pnlProcessing.Visible = false;
		}

		private void btnPrintTotals_Click(object sender, System.EventArgs e)
		{
			// Totals are shown without saving, so LastBatchTotals.txt keeps what the last close
			// with print-out wrote.
			PrintTotals(false);
		}

		/// <summary>
		/// Reprints the text saved by the last close with print-out, without contacting the
		/// processor.
		/// </summary>
		private void btnPrintLastBatch_Click(object sender, System.EventArgs e)
		{
            string exePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
			// In this form, only the Yes path of btnCloseBatch_Click writes this file.
			if(!File.Exists(exePath + @"\LastBatchTotals.txt"))
			{
                MessageBox.Show("No totals to print. File LastBatchTotals.txt not found.", PaymentBridge.AddinName);
				return;
			}

			StreamReader  readr;
			try
			{
                // Without a byte order mark, StreamReader reads UTF-8, which matches the
                // StreamWriter default used when the file was saved.
                readr = new StreamReader(exePath + @"\LastBatchTotals.txt");

			}
			catch(System.Exception e1)
			{
                MessageBox.Show("There was an error reading the file: " + e1.Message, PaymentBridge.AddinName);
				return;
			}

			string sInput = readr.ReadToEnd();
			readr.Close();
			// ReadToEnd returns "" for an empty file, not null, so an empty file goes on to an
			// empty preview.
			if(sInput == null) {
                MessageBox.Show("File is empty. ", PaymentBridge.AddinName);
				return;
			}
            
            // pd_PrintPage reads PrinterOutput, so it must be set before the document is shown.
            this.PrinterOutput = sInput;

            string printerName = qs.GetRSetting("PrinterName");
              
            PrintPreviewDialog pdlg2 = new PrintPreviewDialog();            
            pdlg2.ClientSize = new System.Drawing.Size(800, 600);
            pdlg2.Name = "Transaction Information";
            // This is set up the same way as in PrintTotals: the configured printer, zero margins
            // and the shared page handler.
            PrintDocument pd = new PrintDocument();
			if(printerName != "")		
				pd.PrinterSettings.PrinterName = printerName;

			pd.DefaultPageSettings.Margins.Left = 0;
			pd.DefaultPageSettings.Margins.Right = 0;
			pd.DefaultPageSettings.Margins.Top = 0;
			pd.DefaultPageSettings.Margins.Bottom = 0;
			
			// Tell the PrintDocument to raise the PrintPage event for each page.
			pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
			pdlg2.Document = pd;
			pdlg2.PrintPreviewControl.Zoom = 1.0;
			pdlg2.ShowDialog();
			

		}

		private void pd_PrintPage(object sender, PrintPageEventArgs ev)
		{
			float linesPerPage = 0;
			float yPos = 0;
			int count = 0;
			float leftMargin = ev.MarginBounds.Left;
			float topMargin = ev.MarginBounds.Top;
			string line=null;
            // MarginBounds and the font height are both in page units, so the quotient is the
            // number of lines that fit. The quotient is a float and is compared against an integer
            // count.
            linesPerPage = ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics);

			// Print each line of the file.
			if(PrinterString == null) PrinterString = this.PrinterOutput;

            // A page holds at most linesPerPage lines, a float count; at 0 margins and 11in page,
            // 1100 / ~15.7 gives about 70 lines. A line is taken only when there is room, so none
            // is lost between pages.
            while (count < linesPerPage && ((line=NextPrinterLine()) != null)) 
			{
                // Each line sits one line height below the last, starting at the top margin. Lines
                // are not wrapped, so a line wider than the page is cut off at the edge.
                yPos = topMargin + (count * printFont.GetHeight(ev.Graphics));
                ev.Graphics.DrawString(line, printFont, Brushes.Black, leftMargin, yPos, new StringFormat());
                count++;
			}

			// If more lines exist, print another page.
			if (line != null)
				ev.HasMorePages = true;
			else
			{
				ev.HasMorePages = false;
                // Reset so the next print run or preview pass copies PrinterOutput again; without
                // it a second render would start from an empty buffer and print nothing.
                PrinterString = null;
			}
		}

		private string NextPrinterLine()
		{
			// Text after the last "\n" is never returned, so every producer of PrinterOutput must
			// end with a newline; the report path appends one for this reason.
			if(PrinterString.IndexOf("\n") == -1) return null;
			string substr;
			// A leading newline produces an empty line. Otherwise the text up to the first newline
			// is returned, without the newline.
			if(PrinterString.IndexOf("\n") == 0) 
				substr = "";
			else
				substr = PrinterString.Substring(0, PrinterString.IndexOf("\n"));

			// Consumes the returned line and its newline, so the next call starts at the following
			// line. An empty line ("\n\n") returns "" rather than null and keeps printing.
			PrinterString = PrinterString.Substring(PrinterString.IndexOf("\n") + 1);
			// Each call removes exactly one line. For example, "A\n\nB\n" returns "A", then "",
			// then "B", then null.
			return substr;
		}
		#endregion


        private void PaymentBridgeFrm_Load(object sender, EventArgs e)
        {
            // The version shown is the add-in assembly's own version.
            lblVersion.Text = this.GetType().Assembly.GetName().Version.ToString();
            
            // The cashier's numeric level is compared below against three per-action levels from
            // settings.
            int iLevel = qs.Cashier.SecurityLevel;
            // Setup is tied to the admin flag only, not to any of the SL levels below.
            btnSetup.Enabled = qs.Cashier.IsAdmin;
            
            //security settings are backwards in QS
            bool bMaxSecurity = (qs.GetSetting("SecurityLevel") == "Maximum");
            int iCloseBatchLevel = 0;
            string sLevel = qs.GetSetting("SLCloseBatch");
            // A non-numeric setting is caught and leaves the level at 0. Convert.ToInt32 also
            // returns 0 for a null string.
            try { iCloseBatchLevel = Convert.ToInt32(sLevel); } catch { }

            sLevel = qs.GetSetting("SLPrintTotals");
            int iPrintTotalsLevel = 0;
            try { iPrintTotalsLevel = Convert.ToInt32(sLevel); } catch { }

            sLevel = qs.GetSetting("SLForcePost");
            int iForcePostLevel = 0;
            try { iForcePostLevel = Convert.ToInt32(sLevel); } catch { }

            // Example: a cashier at level 3 with SLCloseBatch 5 gets Close Batch disabled under
            // normal security (3 >= 5 is false), while under Maximum the same values enable it (3
            // <= 5).
            if (!bMaxSecurity)
            {
                btnCloseBatch.Enabled = (iLevel >= iCloseBatchLevel);
                btnPrintTotals.Enabled = (iLevel >= iPrintTotalsLevel);
                // Print Previous Batch uses the print-totals level, not a level of its own.
                btnPrintLastBatch.Enabled = (iLevel >= iPrintTotalsLevel);
                // Reset, Initialize, Offline Sync, Failed Receipts and Reports are not touched
                // here and keep their designer default of enabled.
                btnForcePost.Enabled = (iLevel >= iForcePostLevel);
            }else{
                btnCloseBatch.Enabled = (iLevel <= iCloseBatchLevel);
                btnPrintTotals.Enabled = (iLevel <= iPrintTotalsLevel);
                btnPrintLastBatch.Enabled = (iLevel <= iPrintTotalsLevel);
                btnForcePost.Enabled = (iLevel <= iForcePostLevel);
            }                        
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            pnlProcessing.Visible = true;

            Request request = Objs.CreateRequest(qs);
            if (request == null)
            {
                pnlProcessing.Visible = false;
                return;
            }
            
            // Only a status inquiry is sent. TenderType is left as CreateRequest set it.
            request.TransactionType = MSEnum.TransactionTypes.StatusInquiry;
            MercuryShieldUI mercuryShieldUI = new MercuryShieldUI(request);
            mercuryShieldUI.ProcessTransactionNoUI();
            Response response = mercuryShieldUI.MercuryShieldResponse;
            // Unlike the other checks this comparison is case-sensitive, and the sequence number
            // is saved only on success.
            if (response.CmdStatus != "Success")
            {
                // The raw CmdStatus is shown together with the text so the cashier sees the
                // processor's own status word.
                MessageBox.Show("Unable to connect to PIN Pad: " + response.CmdStatus + "\n" + response.TextResponse,
                    PaymentBridge.AddinName);
            }else{
                Objs.SaveSequenceNumber(qs, response.SequenceNo);

                MessageBox.Show("PIN Pad successfully reset", PaymentBridge.AddinName);
            }
           
            // The panel is hidden after either message has been dismissed.
            pnlProcessing.Visible = false;
        }

        private void btnKeyChange_Click(object sender, EventArgs e)
        {
            pnlProcessing.Visible = true;

            Request request = Objs.CreateRequest(qs);
            if (request == null)
            {
                pnlProcessing.Visible = false;
                return;
            }

            // Parameters must download successfully before the key exchange is tried; a failure
            // stops here.
            request.TransactionType = MSEnum.TransactionTypes.DownloadParameters;
            MercuryShieldUI mercuryShieldUI = new MercuryShieldUI(request);
            mercuryShieldUI.ProcessTransactionNoUI();
            Response response = mercuryShieldUI.MercuryShieldResponse;
            // A failed download also returns without storing its sequence number, like the failure
            // paths in btnReset_Click.
            if (response.CmdStatus != "Success")
            {
                MessageBox.Show("Unable to download parameters: " + response.CmdStatus + "\n" + response.TextResponse,
                    PaymentBridge.AddinName);

                pnlProcessing.Visible = false;
                return;
            }
            
            Objs.SaveSequenceNumber(qs, response.SequenceNo);

            // A fresh request is built for the key exchange instead of reusing the download
            // request.
            request = Objs.CreateRequest(qs);
            if (request == null)
            {
                pnlProcessing.Visible = false;
                return;
            }

            request.TransactionType = MSEnum.TransactionTypes.KeyExchange;
            mercuryShieldUI = new MercuryShieldUI(request);
            mercuryShieldUI.ProcessTransactionNoUI();
            response = mercuryShieldUI.MercuryShieldResponse;
            if (response.CmdStatus != "Success")
            {
                MessageBox.Show("Unable to initialize PIN Pad: " + response.CmdStatus + "\n" + response.TextResponse,
                    PaymentBridge.AddinName);
            }else{
                // The key exchange's sequence number is stored only on success.
                Objs.SaveSequenceNumber(qs, response.SequenceNo);                
            }
            
            pnlProcessing.Visible = false;
        }

        private void btnOfflineSync_Click(object sender, EventArgs e)
        {
            // The dialog shares the session and runs modally; this form does nothing after it
            // closes.
            OfflineSyncFrm frm = new OfflineSyncFrm();
            frm.qs = this.qs;
            frm.ShowDialog();
        }

        private void btnFailedReceipts_Click(object sender, EventArgs e)
        {
            // Opened the same way as the offline sync dialog, with the shared session and a modal
            // call.
            FailedReceiptsFrm frm = new FailedReceiptsFrm();
            frm.qs = this.qs;
            frm.ShowDialog();
        }       

        private void btnReports_Click(object sender, EventArgs e)
        {
            if (!qs.Licensed())
            {
                MessageBox.Show("Mercury Payment Bridge is not licensed", PaymentBridge.AddinName);
                return;
            }

            ReportsFrm frm = new ReportsFrm();
            // sReportType is read only after the report dialog returns OK.
            if (frm.ShowDialog() != DialogResult.OK)
                return;

            pnlProcessing.Visible = true;

            Request request = Objs.CreateRequest(qs);
            if (request == null)
            {
                pnlProcessing.Visible = false;
                return;
            }

            // Reports are not card tenders, so the tender type is cleared, as for the batch
            // summary.
            request.TenderType = TenderTypes.NotSet;
            // A report type outside these four leaves the request's TransactionType at whatever
            // CreateRequest set.
            switch (frm.sReportType)
            {
                case "Parameters":
                    request.TransactionType = TransactionTypes.GetParameters;
                    break;
                case "Public Key":
                    request.TransactionType = TransactionTypes.GetPublicKey;
                    break;
                case "Server Version":
                    request.TransactionType = TransactionTypes.GetServerVersion;
                    break;
                case "Statistics":
                    request.TransactionType = TransactionTypes.GetStatistics;
                    break;
            }
            
            MercuryShieldUI mercuryShieldUI = new MercuryShieldUI(request);
            mercuryShieldUI.ProcessTransactionNoUI();
            Response response = mercuryShieldUI.MercuryShieldResponse;

            // Report requests also advance the sequence number before the status check.
            Objs.SaveSequenceNumber(qs, response.SequenceNo);

            if (response.CmdStatus.ToUpper() != "SUCCESS")
            {
                MessageBox.Show("There was an error getting the report: " + response.TextResponse,
                    PaymentBridge.AddinName);
                pnlProcessing.Visible = false;
                return;
            }

            // The text ParseXML builds from the reply's XML replaces any earlier sheet in
            // PrinterOutput.
            this.PrinterOutput = Objs.ParseXML(response.XmlResponse);
            // Guarantees the parsed report ends with a newline so its last line is printed.
            this.PrinterOutput += "\n";

            string printerName = qs.GetRSetting("PrinterName");
            PrintPreviewDialog pdlg2 = new PrintPreviewDialog();
            pdlg2.ClientSize = new System.Drawing.Size(800, 600);
            // Name only identifies the control; it does not set the window caption.
            pdlg2.Name = "Report";
            PrintDocument pd = new PrintDocument();
            if (printerName != "")
                pd.PrinterSettings.PrinterName = printerName;

            pd.DefaultPageSettings.Margins.Left = 0;
            pd.DefaultPageSettings.Margins.Right = 0;
            pd.DefaultPageSettings.Margins.Top = 0;
            pd.DefaultPageSettings.Margins.Bottom = 0;

            // Tell the PrintDocument to raise the PrintPage event for each page.
            pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
            pdlg2.Document = pd;
            pdlg2.PrintPreviewControl.Zoom = 1.0;
            pdlg2.ShowDialog();

            // The panel stays up from the request until the preview window closes.
            pnlProcessing.Visible = false;

        }



        #region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose; base.Dispose then releases the
            // form and its child controls.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MercuryPaymentAddin.PaymentBridgeFrm));
            this.btnForcePost = new System.Windows.Forms.Button();
            this.btnCloseBatch = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSetup = new System.Windows.Forms.Button();
            this.pnlProcessing = new System.Windows.Forms.Panel();
            this.lblProcessing = new System.Windows.Forms.Label();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnPrintTotals = new System.Windows.Forms.Button();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btnPrintLastBatch = new System.Windows.Forms.Button();
            this.btnKeyChange = new System.Windows.Forms.Button();
            this.btnOfflineSync = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnFailedReceipts = new System.Windows.Forms.Button();
            this.btnReports = new System.Windows.Forms.Button();
            this.progressImg = new System.Windows.Forms.PictureBox();
            
            this.pnlProcessing.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressImg)).BeginInit();
            this.SuspendLayout();
            
            this.btnForcePost.Location = new System.Drawing.Point(403, 22);
            this.btnForcePost.Name = "btnForcePost";
            this.btnForcePost.Size = new System.Drawing.Size(120, 23);
            this.btnForcePost.TabIndex = 3;
            this.btnForcePost.Text = "&Force Post";
            this.btnForcePost.UseVisualStyleBackColor = true;
            this.btnForcePost.Click += new System.EventHandler(this.btnForcePost_Click);
            
            this.btnCloseBatch.Location = new System.Drawing.Point(271, 22);
            this.btnCloseBatch.Name = "btnCloseBatch";
            this.btnCloseBatch.Size = new System.Drawing.Size(120, 23);
            this.btnCloseBatch.TabIndex = 2;
            this.btnCloseBatch.Text = "&Close Batch";
            this.btnCloseBatch.UseVisualStyleBackColor = true;
            this.btnCloseBatch.Click += new System.EventHandler(this.btnCloseBatch_Click);
            
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(411, 170);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            
            this.btnSetup.Location = new System.Drawing.Point(403, 30);
            this.btnSetup.Name = "btnSetup";
            this.btnSetup.Size = new System.Drawing.Size(120, 23);
            this.btnSetup.TabIndex = 3;
            this.btnSetup.Text = "&Setup";
            this.btnSetup.UseVisualStyleBackColor = true;
            this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);

            this.pnlProcessing.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProcessing.BackColor = System.Drawing.Color.White;
            this.pnlProcessing.Controls.Add(this.progressImg);
            this.pnlProcessing.Controls.Add(this.lblProcessing);
            this.pnlProcessing.Location = new System.Drawing.Point(2, 2);
            this.pnlProcessing.Name = "pnlProcessing";
            this.pnlProcessing.Size = new System.Drawing.Size(546, 193);
            this.pnlProcessing.TabIndex = 12;
            this.pnlProcessing.Visible = false;
            
            this.lblProcessing.AutoSize = true;
            this.lblProcessing.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProcessing.Location = new System.Drawing.Point(15, 17);
            this.lblProcessing.Name = "lblProcessing";
            this.lblProcessing.Size = new System.Drawing.Size(95, 20);
            this.lblProcessing.TabIndex = 2;
            this.lblProcessing.Text = "Processing..";
            
            this.btnReset.Location = new System.Drawing.Point(7, 30);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(120, 23);
            this.btnReset.TabIndex = 0;
            this.btnReset.Text = "&Reset PIN Pad";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            
            this.btnPrintTotals.Location = new System.Drawing.Point(7, 22);
            this.btnPrintTotals.Name = "btnPrintTotals";
            this.btnPrintTotals.Size = new System.Drawing.Size(120, 23);
            this.btnPrintTotals.TabIndex = 0;
            this.btnPrintTotals.Text = "&Print Current Batch";
            this.btnPrintTotals.UseVisualStyleBackColor = true;
            this.btnPrintTotals.Click += new System.EventHandler(this.btnPrintTotals_Click);

            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblVersion.AutoSize = true;
            this.lblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.Location = new System.Drawing.Point(3, 183);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(40, 13);
            this.lblVersion.TabIndex = 14;
            this.lblVersion.Text = "0.0.0.0";

            this.btnPrintLastBatch.Location = new System.Drawing.Point(139, 22);
            this.btnPrintLastBatch.Name = "btnPrintLastBatch";
            this.btnPrintLastBatch.Size = new System.Drawing.Size(120, 23);
            this.btnPrintLastBatch.TabIndex = 1;
            this.btnPrintLastBatch.Text = "Print Previous &Batch\r\n";
            this.btnPrintLastBatch.UseVisualStyleBackColor = true;
            this.btnPrintLastBatch.Click += new System.EventHandler(this.btnPrintLastBatch_Click);
            
            this.btnKeyChange.Location = new System.Drawing.Point(139, 30);
            this.btnKeyChange.Name = "btnKeyChange";
            this.btnKeyChange.Size = new System.Drawing.Size(120, 23);
            this.btnKeyChange.TabIndex = 1;
            this.btnKeyChange.Text = "&Initialize PIN Pad";
            this.btnKeyChange.UseVisualStyleBackColor = true;
            this.btnKeyChange.Click += new System.EventHandler(this.btnKeyChange_Click);

            this.btnOfflineSync.Location = new System.Drawing.Point(271, 30);
            this.btnOfflineSync.Name = "btnOfflineSync";
            this.btnOfflineSync.Size = new System.Drawing.Size(120, 23);
            this.btnOfflineSync.TabIndex = 2;
            this.btnOfflineSync.Text = "Sync &Offline DB";
            this.btnOfflineSync.UseVisualStyleBackColor = true;
            this.btnOfflineSync.Click += new System.EventHandler(this.btnOfflineSync_Click);
            
            this.groupBox1.Controls.Add(this.btnPrintTotals);
            this.groupBox1.Controls.Add(this.btnPrintLastBatch);
            this.groupBox1.Controls.Add(this.btnCloseBatch);
            this.groupBox1.Controls.Add(this.btnForcePost);
            this.groupBox1.Location = new System.Drawing.Point(8, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(533, 60);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Daily Tasks";
            
            this.groupBox2.Controls.Add(this.btnReset);
            this.groupBox2.Controls.Add(this.btnKeyChange);
            this.groupBox2.Controls.Add(this.btnOfflineSync);
            this.groupBox2.Controls.Add(this.btnSetup);
            this.groupBox2.Location = new System.Drawing.Point(8, 78);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(533, 80);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Maintenance";
            
            this.btnFailedReceipts.Location = new System.Drawing.Point(147, 170);
            this.btnFailedReceipts.Name = "btnFailedReceipts";
            this.btnFailedReceipts.Size = new System.Drawing.Size(120, 23);
            this.btnFailedReceipts.TabIndex = 4;
            this.btnFailedReceipts.Text = "&Failed Receipts";
            this.btnFailedReceipts.UseVisualStyleBackColor = true;
            this.btnFailedReceipts.Click += new System.EventHandler(this.btnFailedReceipts_Click);

            this.btnReports.Location = new System.Drawing.Point(279, 170);
            this.btnReports.Name = "btnReports";
            this.btnReports.Size = new System.Drawing.Size(120, 23);
            this.btnReports.TabIndex = 15;
            this.btnReports.Text = "Re&ports";
            this.btnReports.UseVisualStyleBackColor = true;
            this.btnReports.Click += new System.EventHandler(this.btnReports_Click);
            
            this.progressImg.Image = ((System.Drawing.Image)(resources.GetObject("progressImg.Image")));
            this.progressImg.Location = new System.Drawing.Point(485, 10);
            this.progressImg.Name = "progressImg";
            this.progressImg.Size = new System.Drawing.Size(50, 50);
            this.progressImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.progressImg.TabIndex = 4;
            this.progressImg.TabStop = false;
            
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(548, 200);
            this.Controls.Add(this.btnReports);
            this.Controls.Add(this.btnFailedReceipts);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.pnlProcessing);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(564, 238);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(564, 238);
            this.Name = "PaymentBridgeFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mercury Payment Bridge";
            this.Load += new System.EventHandler(this.PaymentBridgeFrm_Load);
            
            this.pnlProcessing.ResumeLayout(false);
            this.pnlProcessing.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressImg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}
}
