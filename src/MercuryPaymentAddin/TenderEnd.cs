/*
 * Runs card payments through an external payment bridge when a point-of-sale transaction is
 * tendered, and saves and prints a receipt for declined attempts. Process is the entry point. It
 * stores the session, the qs wrapper and the transaction handle in fields, clears two session
 * variables named by per-register settings, and then picks ProcessVoid, ProcessReturn or
 * ProcessSale from the recall type, the return mode and the sign of the total. Each path walks the
 * entered tenders whose Tender.Code contains MPS, sends requests through SwipeCardDlg with a retry
 * prompt, writes card data back onto the tender, and appends each approved response to a summary
 * kept in a session variable. The sale and return paths send voids for their approved charges when
 * a later tender is abandoned. PrintFailedReceipt, CenterJustify, NextPrinterLine and pd_PrintPage
 * share PrinterString and iMaxWidth to build and print the declined-response receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Transaction;
using ADODB;
using System.Drawing.Printing;
using System.Drawing;

namespace MercuryPaymentAddin
{
    /// <summary>
    /// Registers the class for COM under this ProgId. ClassInterfaceType.None means no class
    /// interface is generated for it.
    /// </summary>
    [ProgId("MercuryPaymentAddin.TenderEnd")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class TenderEnd 
    {
        /// <summary>
        /// Used as the caption of every message box the class shows.
        /// </summary>
        public static string AddinName = "Mercury Payment Bridge";

        // Tender at the end of the transaction
        public bool Process(object sess)
        {
            session = sess;     // used around the class

            // Stays true only on the zero-total early return; otherwise the chosen path or the
            // exception handler sets it.
            bool result = true;
            try
            {
                // qs object accesses the transactions in quickscreen
                qs = new QSRulesInterface.QSSession(session, "MercuryPaymentBridge");
                // the transaction object
                transaction = Objs.Get(session, "Transaction");

                // These unboxing casts throw if the host returns another type; the catch below
                // turns that into a message and a false result.
                bool returnMode = (bool)Objs.Get(transaction, "ReturnMode");
                int recallType = (int)Objs.Get(transaction, "RecallType");
                decimal total = (decimal)Objs.Get(transaction, "TotalDue");

                // get the register
                object register = Objs.Get(session, "Register");
                int RegisterID = (int)Objs.Get(register, "ID");

                // The setting rows name which session variables to use. The defaults 1 and 2 are
                // kept when no row exists for this register, or when the stored text is not an
                // integer, because the empty catch swallows the parse failure. For example, a
                // stored "7" makes variable 7 the one cleared here and later given the summary.
                int iBridgeVariable = 1;
                string sql = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SessionVariable1' AND RegisterID = " + RegisterID.ToString();
                Recordset rsSetting = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                if (!rsSetting.EOF)
                {
                    string sBridgeVariable = (string)rsSetting.Fields[0].Value;
                    try
                    {
                        iBridgeVariable = Convert.ToInt32(sBridgeVariable);
                    }
                    catch { }
                }
                rsSetting.Close();

                int iBridgeVariable2 = 2;
                sql = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SessionVariable2' AND RegisterID = " + RegisterID.ToString();
                rsSetting = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                if (!rsSetting.EOF)
                {
                    string sBridgeVariable2 = (string)rsSetting.Fields[0].Value;
                    try
                    {
                        iBridgeVariable2 = Convert.ToInt32(sBridgeVariable2);
                    }
                    catch { }
                }
                rsSetting.Close();

                // clear both session variables
                Objs.Set(session, "Variable", iBridgeVariable, "");
                Objs.Set(session, "Variable", iBridgeVariable2, "");

                // A zero total needs no card traffic, so the method succeeds here after only the
                // clearing above.
                if (total == 0)
                    return true;

                // determine if transaction is a sale, return or void
                if (recallType == (int)QSRulesInterface.RecallTypeEnum.recallTransactionForVoid)
                {
                    // process a void here
                    result = ProcessVoid();
                }
                else if (recallType == (int)QSRulesInterface.RecallTypeEnum.RecallTransactionForReturn)
                {
                    // Recalls are tested before the return-mode flag, so a recalled return takes
                    // this path whatever the sign of its total.
                    result = ProcessReturn();
                }
                else if (returnMode || total < 0)
                {
                    // Reached only for transactions that are not recalls: the return-mode flag, or
                    // any negative total such as -15.00, sends the transaction to the refund path.
                    result = ProcessReturn();
                }
                else
                {
                    // Every remaining case, a positive total not in return mode, is charged as a
                    // sale.
                    result = ProcessSale();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the host calls, the casts or a path method ends here; the
                // user sees the message and the host gets false.
                System.Windows.Forms.MessageBox.Show("There was an error: " + ex.Message, AddinName);
                result = false;
            }

            return result;
        }



        /// <summary>
        /// Charges each entered MPS tender as a sale, one request per tender in collection order.
        /// It relies on session, qs and transaction having been set by Process. It returns true
        /// only when every such tender is approved. When the cashier cancels or declines a retry,
        /// it voids the charges already approved, newest first, and returns false.
        /// </summary>
        public bool ProcessSale()
        {
            try
            {
                // now for the sales tender...
                // adds line items to the transaction

                int TransNum = Convert.ToInt32((double)Objs.Get(transaction, "TransactionNumber"));


                // tender logic

                object tenders = Objs.Get(transaction, "Tenders");
                // now to loop through the tender looking for entered tenders

                int Count = (int)Objs.Get(tenders, "Count");


                // Counts entered tenders in the first pass, which only checks the limit and
                // captures descriptors; no request is sent yet.
                int entered = 0;

                // Hold the descriptors whose code is exactly MPS-MC or MPS-VS, found on any tender
                // whether entered or not; when several match, the last one in the collection is
                // kept. They are used later to move an amount onto the other tender type when the
                // card read reports a different brand.
                object masterCard = null;
                object visaCard = null;

                for (int i = 0; i < Count; i++)
                {
                    // The tender collection is indexed from 1, hence i + 1.
                    object tender = Objs.Get(tenders, "Element", i + 1);
                    bool isEntered = (bool)Objs.Get(tender, "Entered");

                    object Descriptor = Objs.Get(tender, "Descriptor");
                    string Key = (string)Objs.Get(Descriptor, "Key");
                    // The tender's code comes from the Tender table by the descriptor key; a
                    // missing row leaves code empty, so the tender is treated as not a card
                    // tender.
                    string sql = "SELECT Code FROM Tender WHERE ID = " + Key;
                    Recordset rs = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                    string code = "";
                    if (!rs.EOF)
                    {
                        code = (string)rs.Fields[0].Value;
                    }
                    rs.Close();

                    // The comparisons upper-case the code first, so the match ignores letter case.
                    if (code.ToUpper() == "MPS-MC")
                    {
                        masterCard = Descriptor;
                    }
                    else if (code.ToUpper() == "MPS-VS")
                    {
                        visaCard = Descriptor;
                    }

                    if (isEntered && code.Contains("MPS"))
                    {
                        entered++;
                    }

                }


                // At most five card tenders are accepted; a sixth stops the sale before any
                // request is sent.
                if (entered > 5)
                {
                    MessageBox.Show("Cannot tender more than 5 cards in a single transaction", AddinName);
                    return false;
                }

                // check register

                object register = Objs.Get(session, "Register");
                int RegisterID = (int)Objs.Get(register, "ID");
                // Unlike in Process, a non-numeric setting here makes Convert.ToInt32 throw, which
                // the method's catch turns into an error message and a false result.
                int iBridgeVariable = 1;

                string sql1 = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SessionVariable1' AND RegisterID = " + RegisterID.ToString();
                Recordset rsSetting = (Recordset)Objs.Exec(session, "OpenRecordset", sql1, true);
                if (!rsSetting.EOF)
                {
                    string sBridgeVariable = (string)rsSetting.Fields[0].Value;
                    iBridgeVariable = Convert.ToInt32(sBridgeVariable);
                }
                rsSetting.Close();
                // we have  < 6
                // get the tenders

                Stack<TenderInfo> tenderStack = new Stack<TenderInfo>();

                // Set when a tender is abandoned. It stops the tender loop and triggers the voids
                // of everything pushed on tenderStack.
                bool VoidRest = false;

                // Collects one block per approved tender; it is written to the session variable
                // only if the whole sale succeeds.
                string summaryString = "";

                // The second pass does the charging; only entered tenders are considered.
                for (int i = 0; i < Count; i++)
                {
                    object tender = Objs.Get(tenders, "Element", i + 1);
                    bool isEntered = (bool)Objs.Get(tender, "Entered");
                    if (isEntered)
                    {
                        object Descriptor = Objs.Get(tender, "Descriptor");
                        string Key = (string)Objs.Get(Descriptor, "Key");
                        string sql = "SELECT Code FROM Tender WHERE ID = " + Key;
                        Recordset rs = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                        string code = "";
                        if (!rs.EOF)
                        {
                            code = (string)rs.Fields[0].Value;
                        }
                        rs.Close();

                        if (code.ToUpper().Contains("MPS"))
                        {
                            string sTenderDesc = (string)Objs.Get(Descriptor, "Description");
                            decimal dAmountIn = (decimal)Objs.Get(tender, "AmountIn");
                            decimal dAmountOut = (decimal)Objs.Get(tender, "AmountOut");
                            // The net charge is amount in minus amount out. For example, AmountIn
                            // 50.00 and AmountOut 10.00 send a PurchaseAmount of 40.00.
                            decimal dAmount = dAmountIn - dAmountOut;

                            Response resp = null;

                            // False on the first attempt; it becomes true only after a duplicate
                            // response that the cashier chose to override, and it stays true for
                            // later retries of this tender.
                            bool bOverride = false;
                            // Each pass builds a new request and dialog. The loop ends on
                            // approval, on cancel, or when the cashier declines to retry.
                            while (true)
                            {
                                // setup request variables
                                Request req = Objs.CreateRequest(qs);
                                // A null request ends the method with false at once; the rollback
                                // block below is not reached.
                                if (req == null)
                                {
                                    return false;
                                }

                                //      Set following VALID txn type specific to type of Transaction:
                                //          MSEnum.TransactionTypes.Sale
                                //          MSEnum.TransactionTypes.PreAuth
                                //          MSEnum.TransactionTypes.ForcePost
                                req.TransactionType = MSEnum.TransactionTypes.Sale;

                                //      Set following VALID AmountData variables specific to type of Transaction:
                                //                  aqAmountData.PurchaseAmount
                                //                  aqAmountData.Gratuity
                                //                  aqAmountData.CashbackAmount
                                //                  aqAmountData.Adjusted
                                Transaction.AmountData amountData = new Transaction.AmountData();
                                // The bridge amount is a double, so the decimal is converted here.
                                amountData.PurchaseAmount = (double)dAmount;
                                req.AmountData = amountData;

                                // The transaction number is the invoice number. A fixed reference
                                // of "1" is used because a new sale has no earlier reference.
                                req.InvoiceNumber = TransNum.ToString();
                                req.ReferenceNumber = "1";

                                // The card type sent is the tender description in upper case.
                                req.CardType = sTenderDesc.ToUpper();
                                req.Override = bOverride;


                                SwipeCardDlg scDlg = new SwipeCardDlg();
                                scDlg.qs = qs;
                                scDlg.sCardType = sTenderDesc;
                                scDlg.sAmount = dAmount.ToString("C");
                                // Only the two exact codes are flagged as credit; any other MPS
                                // code is presented as non-credit.
                                scDlg.bCredit = (code.ToUpper() == "MPS-MC" || code.ToUpper() == "MPS-VS");

                                scDlg.sTitle = "Card Entry - Tender";
                                scDlg.sMsg = "Tendering " + sTenderDesc + ", please wait for authorization.";
                                scDlg.req = req;

                                // Any dialog result other than OK counts as abandoning this
                                // tender. resp then keeps the value from the previous attempt, or
                                // null on the first attempt.
                                if (scDlg.ShowDialog() != DialogResult.OK)
                                {
                                    VoidRest = true;
                                    break;
                                }

                                resp = scDlg.resp;

                                // The sequence number is saved after every response, declined or
                                // approved, before the approval test.
                                Objs.SaveSequenceNumber(qs, resp.SequenceNo);

                                // Approval is detected by the substring "Approved" in CmdStatus;
                                // anything else counts as a decline and prints a receipt.
                                if (!resp.CmdStatus.Contains("Approved"))
                                {
                                    PrintFailedReceipt(resp, sTenderDesc, dAmount);


                                    string sMessage = "Tender Failed: " + resp.TextResponse + "\nRetry?";
                                    // The response text "AP DUPE" gets its own prompt. Answering
                                    // Yes to it resends the request with Override set.
                                    if (resp.TextResponse == "AP DUPE")
                                        sMessage = resp.TextResponse + "\nWould you like to override the duplicate?";

                                    DialogResult dlgResult = System.Windows.Forms.MessageBox.Show(sMessage, AddinName, MessageBoxButtons.YesNo);
                                    if (dlgResult != DialogResult.Yes)
                                    {
                                        VoidRest = true;
                                        break;  // tender failed and don't want to try again
                                    }
                                    else
                                    {
                                        if (resp.TextResponse == "AP DUPE")
                                        {
                                            bOverride = true;
                                        }
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // The null check covers the case where the dialog was cancelled before
                            // any response arrived.
                            if (resp != null && resp.CmdStatus.Contains("Approved"))
                            {
                                System.Windows.Forms.MessageBox.Show("Tendered successfully. AUTH #: " + resp.AuthCode, AddinName);
                            }

                            // This break leaves the outer tender loop, so later tenders are not
                            // charged and the rollback below runs.
                            if (VoidRest)   // if the void rest is here, then the above tender failed and they decided NOT to retry.
                                break;
                            // When a tender coded MPS-MC is read as "VISA", or one coded MPS-VS is
                            // read as "M/C", a tender with the other captured descriptor is added
                            // and takes over the amounts. The original is zeroed. For example, an
                            // MPS-MC tender of 40.00 becomes 0/0, and a new MPS-VS tender holds
                            // 40.00 and receives the card data below.
                            object Item = null;
                            // need to reassign the tender type, and the transaction changed so the tender object is <<deleted>> and no longer valid
                            if (code.ToUpper() == "MPS-MC" && resp.CardType.ToUpper() == "VISA")
                            {
                                // the card read is a Visa, change the tender
                                Item = Objs.Exec(tenders, "Add", visaCard);
                                sTenderDesc = (string)Objs.Get(visaCard, "Description");
                            }
                            else if (code.ToUpper() == "MPS-VS" && resp.CardType.ToUpper() == "M/C")
                            {
                                // the card read is a MasterCard, change the tender
                                Item = Objs.Exec(tenders, "Add", masterCard);
                                sTenderDesc = (string)Objs.Get(masterCard, "Description");
                            }
                            // Item stays null when the card read matches the tender's code, so the
                            // original tender keeps its amounts.
                            if (Item != null)
                            {
                                Objs.Set(Item, "AmountIn", dAmountIn);
                                Objs.Set(Item, "AmountOut", dAmountOut);

                                // now update the old tender
                                Objs.Set(tender, "AmountIn", 0);
                                Objs.Set(tender, "AmountOut", 0);

                                // From here on, tender means the added tender, so the account
                                // fields below are written to it rather than to the zeroed one.
                                tender = Item;
                            }

                            TenderInfo tenderData = new TenderInfo();

                            // The rollback uses the amount the bridge authorized, which may differ
                            // from the amount requested.
                            tenderData.dAmount = (decimal)resp.AmountData.AuthorizeAmount;
                            tenderData.sAuthCode = resp.AuthCode;
                            tenderData.sTender = sTenderDesc;
                            tenderData.sRefNum = resp.ReferenceNumber;
                            tenderData.sAccountNumber = resp.Account;
                            // A stack gives last-in, first-out order, so a rollback voids the most
                            // recent charge first.
                            tenderStack.Push(tenderData);


                            Objs.Set(tender, "AccountNumber", resp.Account);
                            Objs.Set(tender, "AccountExpiration", resp.ExpDate);

                            // The stored form is auth code, reference number and a literal 0,
                            // separated by "|". ProcessVoid and ProcessReturn split this later.
                            // For example, "123456|42|0" yields auth code "123456" and reference
                            // "42".
                            Objs.Set(tender, "AccountHolder", resp.AuthCode + "|" + resp.ReferenceNumber + "|0");


                            // Each receipt block starts with a non-breaking space and a newline,
                            // then the text ParseXML extracts from the response XML.
                            string rec = "\xa0\n" + Objs.ParseXML(resp.XmlResponse);

                            summaryString += rec;
                        }
                    }
                }


                // The rollback path: each approved charge from this run is voided with the dialog
                // locked against cancel.
                if (VoidRest)
                {
                    // Set when a void fails and the cashier declines to retry; it stops the
                    // rollback, and the remaining charges are left unvoided.
                    bool NotTry = false;
                    while (tenderStack.Count > 0)
                    {
                        // Pops the newest approval first.
                        TenderInfo tenderData = tenderStack.Pop();

                        do
                        {
                            // setup request variables
                            Request req = Objs.CreateRequest(qs);
                            if (req == null)
                            {
                                return false;
                            }

                            // The void quotes the auth code, authorized amount and reference
                            // number kept in TenderInfo, under the same invoice number as the
                            // sale.
                            req.TransactionType = MSEnum.TransactionTypes.VoidSale;

                            req.AuthCode = tenderData.sAuthCode;

                            Transaction.AmountData amountData = new Transaction.AmountData();
                            amountData.PurchaseAmount = (double)tenderData.dAmount;
                            req.AmountData = amountData;

                            req.InvoiceNumber = TransNum.ToString();
                            req.ReferenceNumber = tenderData.sRefNum;

                            SwipeCardDlg scDlg = new SwipeCardDlg();
                            scDlg.qs = qs;
                            scDlg.sCCNum = tenderData.sAccountNumber;
                            scDlg.sAmount = tenderData.dAmount.ToString("C");
                            scDlg.bReversal = true;
                            // Locks the dialog against cancel, so its result is not checked and
                            // the response is read straight away.
                            scDlg.bCannotCancel = true;
                            // Here credit is decided from the tender description, not from the
                            // code: any description other than DEBIT counts as credit.
                            scDlg.bCredit = (tenderData.sTender.ToUpper() != "DEBIT");
                            scDlg.sCardType = tenderData.sTender;

                            scDlg.sTitle = "Card Entry - Void";
                            scDlg.sMsg = "Voiding " + tenderData.sTender + ", please wait for authorization.";
                            scDlg.req = req;
                            scDlg.ShowDialog();

                            Response resp = scDlg.resp;

                            Objs.SaveSequenceNumber(qs, resp.SequenceNo);

                            // A declined void asks for a retry; Yes repeats the do loop with a new
                            // request for the same TenderInfo.
                            if (!resp.CmdStatus.Contains("Approved"))
                            {
                                DialogResult dlgResult = System.Windows.Forms.MessageBox.Show("Void Failed: " + resp.TextResponse + "\nRetry?", AddinName, MessageBoxButtons.YesNo);
                                if (dlgResult != DialogResult.Yes)
                                {
                                    NotTry = true;
                                    break;  // void failed and don't want to try again
                                }

                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show("Voided successfully", AddinName);

                                break;
                            }


                        }
                        while (true);

                        if (NotTry)
                            break;
                    }

                    // After a rollback the sale always returns false, whether every void succeeded
                    // or not, and the summary variable keeps the empty value Process gave it.
                    return false;

                }
                else
                {
                    // store the receipts for the dump down stream...
                    Objs.Set(session, "Variable", iBridgeVariable, summaryString);

                    // The summary is written to the session variable only when every MPS tender
                    // was approved.
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("There was an error: " + ex.Message, AddinName);

                return false;
            }
        }

        /// <summary>
        /// Print handler called once per page by PrintDocument.Print. It draws lines pulled from
        /// PrinterString until the page is full or no complete line remains.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {


            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;

            // Margins are zero in PrintFailedReceipt, so MarginBounds starts at the page's edge.
            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;

            string line = null;

            // get the max number of lines by the page height / the required font height

            linesPerPage = ev.MarginBounds.Height /
                 printFont.GetHeight(ev.Graphics);

            // Print each line of the receipt.
            while (count < linesPerPage && ((line = NextPrinterLine()) != null))
            {
                // Lines are stacked by font height. With a top of 0 and a height of 10, the fourth
                // line (count 3) is drawn at y 30.
                yPos = topMargin + (count *
                   printFont.GetHeight(ev.Graphics));

                ev.Graphics.DrawString(line, printFont,
                   Brushes.Black, leftMargin,
                   yPos, new StringFormat());
                // The loop stops either because the page is full, leaving line non-null, or
                // because NextPrinterLine returned null. Only the first case, with a newline still
                // left in PrinterString, asks for another page.
                count++;
            }
            // If more lines exist, print another page.
            if (line != null && PrinterString.IndexOf("\n") != -1)
                ev.HasMorePages = true;
            else
                ev.HasMorePages = false;
        }

        /// <summary>
        /// Holds the text still to be printed; NextPrinterLine shortens it as each line is taken.
        /// </summary>
        String PrinterString;
        /// <summary>
        /// Keeps the full receipt text after PrinterString has been consumed.
        /// </summary>
        String PrinterOutput;
        /// <summary>
        /// The receipt width in characters, used by CenterJustify. It stays 40 until
        /// PrintFailedReceipt recomputes it from the printer.
        /// </summary>
        public int iMaxWidth = 40;
        /// <summary>
        /// A fixed-width font, so a character count per line maps to a printed width.
        /// </summary>
        private Font printFont = new Font("Courier New", 7);

        //return a line from the printer string
        private string NextPrinterLine()
        {

            // Returns the text up to the next newline and removes that text and the newline from
            // PrinterString. When no newline is left it returns null, so any text after the last
            // newline is not returned.
            String ReturnLine;
            int ind = PrinterString.IndexOf("\n");
            if (ind == -1)
                return null;
            else
            {
                // A leading newline yields an empty string, which prints as a blank line instead
                // of ending the page loop.
                if (ind == 0)
                {
                    ReturnLine = "";
                }
                else
                {
                    ReturnLine = PrinterString.Substring(0, ind);
                }
                PrinterString = PrinterString.Substring(ind + 1);
                return ReturnLine;
            }
        }



        /// <summary>
        /// Keeps what a later void needs for one approved charge: auth code, authorized amount,
        /// tender description, reference number and account number. Instances live only in the
        /// sale's stack or the return's queue.
        /// </summary>
        public struct TenderInfo
        {
            public string sAuthCode;
            public decimal dAmount;
            public string sTender;
            public string sRefNum;
            public string sAccountNumber;
        }


        /// <summary>
        /// Voids each entered MPS tender of a recalled transaction. It looks up the original
        /// entry's stored auth code and reference number in TenderEntry, then sends a void sale or
        /// a void return depending on the amount's sign. It returns false as soon as one void is
        /// cancelled or abandoned, and sends no reversal for voids already approved earlier in the
        /// loop.
        /// </summary>
        public bool ProcessVoid()
        {
            try
            {
                // The recall ID is the original transaction number: it selects TenderEntry rows
                // and is sent as the invoice number.
                int iRecallID = (int)Objs.Get(transaction, "RecallID");       // use this for the void!

                object register = Objs.Get(session, "Register");
                int RegisterID = (int)Objs.Get(register, "ID");
                int iBridgeVariable = 1;

                string sql1 = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SessionVariable1' AND RegisterID = " + RegisterID.ToString();
                Recordset rsSetting = (Recordset)Objs.Exec(session, "OpenRecordset", sql1, true);
                if (!rsSetting.EOF)
                {
                    string sBridgeVariable = (string)rsSetting.Fields[0].Value;
                    iBridgeVariable = Convert.ToInt32(sBridgeVariable);
                }
                rsSetting.Close();

                // The summary variable is cleared again here, so it is empty if the method ends
                // early.
                Objs.Set(session, "Variable", iBridgeVariable, "");


                object tenders = Objs.Get(transaction, "Tenders");

                int Count = (int)Objs.Get(tenders, "Count");

                // Same counting pass and five-card limit as the sale; it also captures the two
                // descriptors used for the card-type swap.
                int entered = 0;

                object masterCard = null;
                object visaCard = null;

                for (int i = 0; i < Count; i++)
                {
                    object tender = Objs.Get(tenders, "Element", i + 1);
                    bool isEntered = (bool)Objs.Get(tender, "Entered");

                    object Descriptor = Objs.Get(tender, "Descriptor");
                    string Key = (string)Objs.Get(Descriptor, "Key");
                    string sql = "SELECT Code FROM Tender WHERE ID = " + Key;
                    Recordset rs = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                    string code = "";
                    if (!rs.EOF)
                    {
                        code = (string)rs.Fields[0].Value;
                    }
                    rs.Close();

                    if (code.ToUpper() == "MPS-MC")
                    {
                        masterCard = Descriptor;
                    }
                    else if (code.ToUpper() == "MPS-VS")
                    {
                        visaCard = Descriptor;
                    }


                    if (isEntered && code.Contains("MPS"))
                    {
                        entered++;
                    }
                }

                if (entered > 5)
                {
                    MessageBox.Show("Cannot tender more than 5 cards in a single transaction", AddinName);
                    return false;
                }


                // we have  < 6
                // get the tenders
                string summaryString = "";

                // Save off the account numbers for each responce, but if there are this combination
                // multiple times then only pull the same number of responses back.
                List<int> AccountIDs = new List<int>();

                // The tender collection and count are read again before the void pass.
                tenders = Objs.Get(transaction, "Tenders");

                Count = (int)Objs.Get(tenders, "Count");
                for (int i = 0; i < Count; i++)
                {
                    object tender = Objs.Get(tenders, "Element", i + 1);
                    bool isEntered = (bool)Objs.Get(tender, "Entered");
                    if (isEntered)
                    {
                        object Descriptor = Objs.Get(tender, "Descriptor");
                        string Key = (string)Objs.Get(Descriptor, "Key");
                        string sql = "SELECT Code FROM Tender WHERE ID = " + Key;
                        Recordset rs = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                        string code = "";
                        if (!rs.EOF)
                        {
                            code = (string)rs.Fields[0].Value;
                        }
                        rs.Close();

                        if (code.Contains("MPS"))
                        {
                            string sTenderDesc = (string)Objs.Get(Descriptor, "Description");
                            decimal dAmountIn = (decimal)Objs.Get(tender, "AmountIn");
                            decimal dAmountOut = (decimal)Objs.Get(tender, "AmountOut");



                            // The sign is reversed from the sale. For example, AmountOut 20.00 and
                            // AmountIn 0 give 20.00, a void of a sale, while AmountIn 20.00 gives
                            // -20.00, a void of a return.
                            decimal dAmount = dAmountOut - dAmountIn;


                            Response resp = null;



                            // Finds the original entries by tender, original transaction and exact
                            // amount, oldest first by ID.
                            string sql2 = "SELECT AccountHolder, ID, CreditCardNumber FROM TenderEntry WHERE TenderID = " + Key;
                            sql2 += " AND TransactionNumber = " + iRecallID.ToString();
                            // The match needs exact equality with the stored Amount, so the
                            // decimal text is written with "." whatever the culture.
                            sql2 += " AND Amount = " + dAmount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            sql2 += " ORDER BY ID";


                            Recordset rsEntries = (Recordset)Objs.Exec(session, "OpenRecordset", sql2, true);
                            string sAccountHolder = "";
                            string sCreditCardNumber = "";
                            // AccountIDs records every row already matched in this run. When two
                            // tenders share the same tender ID and amount, the second takes the
                            // next stored entry instead of reusing the first. When no row matches,
                            // the strings stay empty.
                            while (!rsEntries.EOF)
                            {
                                sAccountHolder = (string)rsEntries.Fields[0].Value;
                                int ID = (int)rsEntries.Fields[1].Value;
                                sCreditCardNumber = (string)rsEntries.Fields[2].Value;
                                if (AccountIDs.Contains(ID))
                                {
                                    rsEntries.MoveNext();
                                    continue;
                                }
                                AccountIDs.Add(ID);
                                break;
                            }
                            rsEntries.Close();

                            // An empty or malformed stored value has no "|", so the tender is
                            // skipped with a message and the loop moves on to the next tender.
                            int Pos1 = sAccountHolder.IndexOf("|");
                            if (Pos1 == -1)
                            {
                                MessageBox.Show("cannot find auth code", AddinName);

                                continue;
                            }
                            string AuthCode = sAccountHolder.Substring(0, Pos1);
                            int Pos2 = sAccountHolder.IndexOf("|", Pos1 + 1);

                            if (Pos2 == -1)
                            {
                                MessageBox.Show("cannot find reference number", AddinName);
                                continue;
                            }
                            // The reference is the text between the first and second "|". For
                            // example, "123456|42|0" gives "42".
                            string ReferenceNumber = sAccountHolder.Substring(Pos1 + 1, Pos2 - Pos1 - 1);

                            bool NotTry = false;
                            do
                            {
                                // setup request variables
                                Request req = Objs.CreateRequest(qs);
                                if (req == null)
                                {
                                    return false;
                                }


                                // Zero counts as a sale, so a zero amount is sent as a void sale.
                                if (dAmount >= 0)
                                {
                                    req.TransactionType = MSEnum.TransactionTypes.VoidSale;
                                }
                                else
                                {
                                    req.TransactionType = MSEnum.TransactionTypes.VoidReturn;
                                }


                                req.AuthCode = AuthCode;

                                Transaction.AmountData amountData = new Transaction.AmountData();
                                // The bridge is always sent a positive amount; the transaction
                                // type carries the direction.
                                amountData.PurchaseAmount = System.Math.Abs((double)dAmount);
                                req.AmountData = amountData;

                                // The invoice number is the original transaction's number, so the
                                // void refers to the same invoice as the charge.
                                req.InvoiceNumber = iRecallID.ToString();
                                req.ReferenceNumber = ReferenceNumber;

                                SwipeCardDlg scDlg = new SwipeCardDlg();
                                scDlg.qs = qs;
                                // The stored card number is passed to the dialog, so no new card
                                // read is required for the void.
                                scDlg.sCCNum = sCreditCardNumber;
                                scDlg.sAmount = dAmount.ToString("C");
                                scDlg.bReversal = true;
                                scDlg.bCredit = (code.ToUpper() == "MPS-MC" || code.ToUpper() == "MPS-VS");
                                scDlg.sCardType = sTenderDesc;

                                scDlg.sTitle = "Card Entry - Void";
                                scDlg.sMsg = "Voiding " + sTenderDesc + ", please wait for authorization.";
                                scDlg.req = req;
                                scDlg.ShowDialog();

                                resp = scDlg.resp;   // this will be null if they canceled out.
                                if (resp == null)
                                {
                                    NotTry = true;
                                    break;  // cancelled: stop as for a void not retried
                                }

                                // Saved on every response that arrives, approved or not.
                                Objs.SaveSequenceNumber(qs, resp.SequenceNo);

                                // A declined void prints and saves a failed receipt before asking
                                // whether to retry.
                                if (!resp.CmdStatus.Contains("Approved"))
                                {
                                    PrintFailedReceipt(resp, sTenderDesc, dAmount);


                                    DialogResult dlgResult = System.Windows.Forms.MessageBox.Show("Void Failed: " + resp.TextResponse + "\nRetry?", AddinName, MessageBoxButtons.YesNo);
                                    if (dlgResult != DialogResult.Yes)
                                    {
                                        NotTry = true;
                                        break;  // void failed and don't want to try again
                                    }

                                }
                                else
                                {
                                    break;
                                }


                            }
                            while (true);

                            // One abandoned void ends the whole method with false; later tenders
                            // get no void, and the summary variable stays empty.
                            if (NotTry)
                            {
                                return false;

                            }


                            // rework the tender to be the changed tender like Visa
                            // need to reassign the tender type, and the transaction changed so the tender object is <<deleted>> and no longer valid
                            object Item = null;
                            // The same card-type swap as in the sale is applied after an approved
                            // void, using the descriptors captured in the first pass.
                            if (code.ToUpper() == "MPS-MC" && resp.CardType.ToUpper() == "VISA")
                            {
                                // the card read is a Visa, change the tender
                                Item = Objs.Exec(tenders, "Add", visaCard);
                                sTenderDesc = (string)Objs.Get(visaCard, "Description");
                            }
                            else if (code.ToUpper() == "MPS-VS" && resp.CardType.ToUpper() == "M/C")
                            {
                                // the card read is a MasterCard, change the tender
                                Item = Objs.Exec(tenders, "Add", masterCard);
                                sTenderDesc = (string)Objs.Get(masterCard, "Description");
                            }
                            if (Item != null)
                            {
                                Objs.Set(Item, "AmountIn", dAmountIn);
                                Objs.Set(Item, "AmountOut", dAmountOut);

                                // now update the old tender
                                Objs.Set(tender, "AmountIn", 0);
                                Objs.Set(tender, "AmountOut", 0);

                                tender = Item;
                            }

                            // The tender is given the void's account data and a new auth/reference
                            // value in the same "|" format.
                            Objs.Set(tender, "AccountNumber", resp.Account);
                            Objs.Set(tender, "AccountExpiration", resp.ExpDate);

                            Objs.Set(tender, "AccountHolder", resp.AuthCode + "|" + resp.ReferenceNumber + "|0");


                            string rec = "\xa0\n" + Objs.ParseXML(resp.XmlResponse);

                            // Each approved void adds its receipt block; tenders skipped for a
                            // missing auth code add nothing.
                            summaryString += rec;
                        }
                    }

                }


                // store the voids for the dump down stream...
                Objs.Set(session, "Variable", iBridgeVariable, summaryString);
                // Reached when no void was abandoned, including when some tenders were skipped for
                // malformed stored data.
                return true;

            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("There was an error: " + ex.Message, AddinName);

                return false;
            }
        }

        /// <summary>
        /// Refunds each entered MPS tender as a return, using the auth code and reference number of
        /// a stored entry under this transaction's number when one exists. It returns true when
        /// every refund is approved. When one is abandoned, or a stored value is malformed, it
        /// voids the refunds already approved, oldest first, and returns false.
        /// </summary>
        public bool ProcessReturn()
        {
            try
            {
                // The host gives the transaction number as a double; it is converted to an int for
                // the SQL and the invoice number.
                int TransNum = Convert.ToInt32((double)Objs.Get(transaction, "TransactionNumber"));

                // get the register
                object register = Objs.Get(session, "Register");
                int RegisterID = (int)Objs.Get(register, "ID");
                int iBridgeVariable = 1;

                string sql1 = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SessionVariable1' AND RegisterID = " + RegisterID.ToString();
                Recordset rsSetting = (Recordset)Objs.Exec(session, "OpenRecordset", sql1, true);
                if (!rsSetting.EOF)
                {
                    string sBridgeVariable = (string)rsSetting.Fields[0].Value;
                    iBridgeVariable = Convert.ToInt32(sBridgeVariable);
                }
                rsSetting.Close();

                // Cleared up front, so the variable is empty unless the method reaches its success
                // path.
                Objs.Set(session, "Variable", iBridgeVariable, "");

                // now for the returns tender...
                // adds line items to the transaction


                object tenders = Objs.Get(transaction, "Tenders");
                // now to loop through the tender looking for entered tenders

                int Count = (int)Objs.Get(tenders, "Count");

                // Same counting pass and five-card limit as the sale and the void.
                int entered = 0;

                object masterCard = null;
                object visaCard = null;

                for (int i = 0; i < Count; i++)
                {
                    object tender = Objs.Get(tenders, "Element", i + 1);
                    bool isEntered = (bool)Objs.Get(tender, "Entered");

                    object Descriptor = Objs.Get(tender, "Descriptor");
                    string Key = (string)Objs.Get(Descriptor, "Key");
                    string sql = "SELECT Code FROM Tender WHERE ID = " + Key;
                    Recordset rs = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                    string code = "";
                    if (!rs.EOF)
                    {
                        code = (string)rs.Fields[0].Value;
                    }
                    rs.Close();

                    if (code.ToUpper() == "MPS-MC")
                    {
                        masterCard = Descriptor;
                    }
                    else if (code.ToUpper() == "MPS-VS")
                    {
                        visaCard = Descriptor;
                    }

                    if (isEntered && code.Contains("MPS"))
                    {
                        entered++;
                    }
                }


                if (entered > 5)
                {
                    MessageBox.Show("Cannot tender more than 5 cards in a single transaction", AddinName);
                    return false;
                }


                string summaryString = "";

                // Save off the account numbers for each responce, but if there are this combination
                // multiple times then only pull the same number of responses back.
                List<int> AccountIDs = new List<int>();

                // A queue gives first-in, first-out order, so a rollback here voids the oldest
                // refund first, the reverse of the sale's stack.
                Queue<TenderInfo> tenderQueue = new Queue<TenderInfo>();

                bool VoidRest = false;

                // The tender collection and count are read again before the refund pass.
                tenders = Objs.Get(transaction, "Tenders");
                Count = (int)Objs.Get(tenders, "Count");


                for (int i = 0; i < Count; i++)
                {
                    object tender = Objs.Get(tenders, "Element", i + 1);
                    bool isEntered = (bool)Objs.Get(tender, "Entered");
                    if (isEntered)
                    {
                        object Descriptor = Objs.Get(tender, "Descriptor");
                        string Key = (string)Objs.Get(Descriptor, "Key");
                        string sql = "SELECT Code FROM Tender WHERE ID = " + Key;
                        Recordset rs = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
                        string code = "";
                        if (!rs.EOF)
                        {
                            code = (string)rs.Fields[0].Value;
                        }
                        rs.Close();

                        if (code.Contains("MPS"))
                        {
                            string sTenderDesc = (string)Objs.Get(Descriptor, "Description");
                            decimal dAmountIn = (decimal)Objs.Get(tender, "AmountIn");
                            decimal dAmountOut = (decimal)Objs.Get(tender, "AmountOut");
                            // As in the void, the amount is out minus in, so a tender paying money
                            // back gives a positive refund amount.
                            decimal dAmount = dAmountOut - dAmountIn;

                            Response resp = null;


                            // Matching uses the current transaction number, not a recall ID, so
                            // only entries stored under this transaction are found.
                            string sql2 = "SELECT AccountHolder, ID FROM TenderEntry WHERE TenderID = " + Key;
                            sql2 += " AND TransactionNumber = " + TransNum.ToString();
                            sql2 += " AND Amount = " + dAmount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            sql2 += " ORDER BY ID";


                            Recordset rsEntries = (Recordset)Objs.Exec(session, "OpenRecordset", sql2, true);
                            string sAccountHolder = "";
                            // The same row-reuse guard as in ProcessVoid. When no row matches,
                            // sAccountHolder stays empty and the refund goes out with no auth
                            // code.
                            while (!rsEntries.EOF)
                            {
                                sAccountHolder = (string)rsEntries.Fields[0].Value;
                                int ID = (int)rsEntries.Fields[1].Value;
                                if (AccountIDs.Contains(ID))
                                {
                                    rsEntries.MoveNext();
                                    continue;
                                }
                                AccountIDs.Add(ID);
                                break;
                            }
                            rsEntries.Close();

                            string AuthCode = "";
                            string ReferenceNumber = "";
                            // An empty value is allowed here; only a non-empty value without the
                            // two separators is treated as an error.
                            if (sAccountHolder != "")
                            {



                                int Pos1 = sAccountHolder.IndexOf("|");
                                if (Pos1 == -1)
                                {
                                    MessageBox.Show("cannot find auth code", AddinName);
                                    // A malformed stored value stops here and rolls back the
                                    // refunds already approved; later cards are not refunded.
                                    VoidRest = true; // void the rest of the tenders
                                    break;
                                }
                                AuthCode = sAccountHolder.Substring(0, Pos1);
                                int Pos2 = sAccountHolder.IndexOf("|", Pos1 + 1);

                                if (Pos2 == -1)
                                {
                                    MessageBox.Show("cannot find reference number", AddinName);
                                    VoidRest = true;
                                    break;
                                }
                                ReferenceNumber = sAccountHolder.Substring(Pos1 + 1, Pos2 - Pos1 - 1);
                            }

                            bool bOverride = false;
                            while (true)
                            {
                                // setup request variables
                                Request req = Objs.CreateRequest(qs);
                                if (req == null)
                                {
                                    return false;
                                }


                                // The amount is sent as computed above, without Math.Abs, unlike
                                // the void path.
                                req.TransactionType = MSEnum.TransactionTypes.Return;

                                Transaction.AmountData amountData = new Transaction.AmountData();
                                amountData.PurchaseAmount = (double)dAmount;
                                req.AmountData = amountData;

                                req.InvoiceNumber = TransNum.ToString();
                                // Without a stored reference the request falls back to "1", the
                                // same value a new sale uses.
                                if (ReferenceNumber != "")
                                {
                                    req.ReferenceNumber = ReferenceNumber;
                                }
                                else
                                {
                                    req.ReferenceNumber = "1";
                                }
                                // The auth code is set only when one was found; otherwise the
                                // request property is left at its default.
                                if (AuthCode != "")
                                {
                                    req.AuthCode = AuthCode;
                                }

                                req.CardType = sTenderDesc.ToUpper();
                                req.Override = bOverride;

                                SwipeCardDlg scDlg = new SwipeCardDlg();
                                scDlg.qs = qs;
                                scDlg.sCardType = sTenderDesc;
                                scDlg.sAmount = dAmount.ToString("C");

                                // Credit is flagged only for the two exact codes, as in the sale.
                                scDlg.bCredit = (code.ToUpper() == "MPS-MC" || code.ToUpper() == "MPS-VS");

                                scDlg.sTitle = "Card Entry - Tender";
                                scDlg.sMsg = "Tendering " + sTenderDesc + ", please wait for authorization.";
                                scDlg.req = req;

                                // Cancelling the dialog abandons this refund and starts the
                                // rollback.
                                if (scDlg.ShowDialog() != DialogResult.OK)
                                {
                                    VoidRest = true;
                                    break;
                                }

                                resp = scDlg.resp;

                                Objs.SaveSequenceNumber(qs, resp.SequenceNo);


                                if (!resp.CmdStatus.Contains("Approved"))
                                {
                                    PrintFailedReceipt(resp, sTenderDesc, dAmount);

                                    // The prompt works as in the sale: the text "AP DUPE" offers
                                    // an override, and answering Yes makes the next attempt set
                                    // Override.
                                    string sMessage = "Return Failed: " + resp.TextResponse + "\nRetry?";
                                    if (resp.TextResponse == "AP DUPE")
                                        sMessage = resp.TextResponse + "\nWould you like to override the duplicate?";


                                    DialogResult dlgResult = System.Windows.Forms.MessageBox.Show(sMessage, AddinName, MessageBoxButtons.YesNo);
                                    if (dlgResult != DialogResult.Yes)
                                    {
                                        VoidRest = true;
                                        break;  // tender failed and don't want to try again
                                    }
                                    else
                                    {
                                        if (resp.TextResponse == "AP DUPE")
                                        {
                                            bOverride = true;
                                        }
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // The success message appears only when a response exists and contains
                            // "Approved".
                            if (resp != null && resp.CmdStatus.Contains("Approved"))
                            {
                                System.Windows.Forms.MessageBox.Show("Returned successfully. AUTH #: " + resp.AuthCode, AddinName);
                            }

                            // Breaking here leaves the tender loop, so later tenders are not
                            // refunded.
                            if (VoidRest)   // if the void rest is here, then the above tender failed and they decided NOT to retry.
                            {
                                break;
                            }

                            // The card-type swap moves the amounts to a tender of the other
                            // captured type when the card read differs from the tender's code.
                            object Item = null;
                            // need to reassign the tender type, and the transaction changed so the tender object is deleted and no longer valid
                            if (code.ToUpper() == "MPS-MC" && resp.CardType.ToUpper() == "VISA")
                            {
                                // the card read is a Visa, change the tender
                                Item = Objs.Exec(tenders, "Add", visaCard);
                                sTenderDesc = (string)Objs.Get(visaCard, "Description");
                            }
                            else if (code.ToUpper() == "MPS-VS" && resp.CardType.ToUpper() == "M/C")
                            {
                                // the card read is a MasterCard, change the tender
                                Item = Objs.Exec(tenders, "Add", masterCard);

                                sTenderDesc = (string)Objs.Get(masterCard, "Description");
                            }
                            if (Item != null)
                            {
                                Objs.Set(Item, "AmountIn", dAmountIn);
                                Objs.Set(Item, "AmountOut", dAmountOut);

                                // now update the old tender
                                Objs.Set(tender, "AmountIn", 0);
                                Objs.Set(tender, "AmountOut", 0);

                                tender = Item;
                            }

                            TenderInfo tenderData = new TenderInfo();

                            // The amount kept for a rollback is the authorized amount from the
                            // response.
                            tenderData.dAmount = (decimal)resp.AmountData.AuthorizeAmount;
                            tenderData.sAuthCode = resp.AuthCode;
                            tenderData.sTender = sTenderDesc;
                            tenderData.sRefNum = resp.ReferenceNumber;
                            // sAccountNumber is not filled on this path, so the rollback dialog
                            // gets the struct's default for sCCNum.
                            tenderQueue.Enqueue(tenderData);


                            Objs.Set(tender, "AccountNumber", resp.Account);
                            Objs.Set(tender, "AccountExpiration", resp.ExpDate);

                            Objs.Set(tender, "AccountHolder", resp.AuthCode + "|" + resp.ReferenceNumber + "|0");


                            string rec = "\xa0\n" + Objs.ParseXML(resp.XmlResponse);

                            summaryString += rec;
                        }
                    }
                }

                // Rollback of approved refunds; it ends as soon as a failed void is not retried.
                if (VoidRest)
                {
                    bool NotTry = false;
                    while (tenderQueue.Count > 0)
                    {
                        // Dequeue takes the earliest approved refund first.
                        TenderInfo tenderData = tenderQueue.Dequeue();

                        do
                        {
                            // setup request variables
                            Request req = Objs.CreateRequest(qs);
                            if (req == null)
                            {
                                return false;
                            }

                            // A refund is reversed with a void return that quotes the refund's own
                            // auth code and reference number.
                            req.TransactionType = MSEnum.TransactionTypes.VoidReturn;
                            req.AuthCode = tenderData.sAuthCode;
                            Transaction.AmountData amountData = new Transaction.AmountData();
                            amountData.PurchaseAmount = (double)tenderData.dAmount;
                            req.AmountData = amountData;

                            req.InvoiceNumber = TransNum.ToString(); 
                            req.ReferenceNumber = tenderData.sRefNum;

                            SwipeCardDlg scDlg = new SwipeCardDlg();
                            scDlg.qs = qs;
                            scDlg.sCCNum = tenderData.sAccountNumber;
                            scDlg.sAmount = tenderData.dAmount.ToString("C");
                            scDlg.bReversal = true;
                            scDlg.bCannotCancel = true;
                            // Credit is decided from the description, not the code, as in the
                            // sale's rollback.
                            scDlg.bCredit = (tenderData.sTender.ToUpper() != "DEBIT");
                            scDlg.sCardType = tenderData.sTender;

                            scDlg.sTitle = "Card Entry - Void";
                            scDlg.sMsg = "Voiding " + tenderData.sTender + ", please wait for authorization.";
                            scDlg.req = req;
                            scDlg.ShowDialog();

                            Response resp = scDlg.resp;

                            Objs.SaveSequenceNumber(qs, resp.SequenceNo);

                            if (!resp.CmdStatus.Contains("Approved"))
                            {
                                DialogResult dlgResult = System.Windows.Forms.MessageBox.Show("Void Failed: " + resp.TextResponse + "\nRetry?", AddinName, MessageBoxButtons.YesNo);
                                if (dlgResult != DialogResult.Yes)
                                {
                                    NotTry = true;
                                    break;  // void failed and don't want to try again
                                }

                            }
                            else
                            {
                                break;
                            }


                        }
                        while (true);

                        if (NotTry)
                            break;



                    }


                    // Always false after a rollback, whatever the outcome of each void.
                    return false;

                }

                // store the receipts for the dump down stream...
                Objs.Set(session, "Variable", iBridgeVariable, summaryString);

                // The receipts reach the session variable only when every refund was approved.
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("There was an error: " + ex.Message, AddinName);

                return false;
            }
        }




        /// <summary>
        /// Saves a receipt for a declined response in MPSFailedTransactions and prints it. The
        /// receipt has a store header built from the configuration, followed by the parsed
        /// response, and is printed twice under customer and merchant headings. iMaxWidth is
        /// recomputed first, because every CenterJustify call below depends on it.
        /// </summary>
        private void PrintFailedReceipt(Response response, string sTenderDesc, decimal dAmount)
        {
            object register = Objs.Get(session, "Register");
            int RegisterID = (int)Objs.Get(register, "ID");

            string printername = "";
            // The register's printer setting is optional; an empty value leaves PrintDocument on
            // the system default printer.
            string sql = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'PrinterName' AND RegisterID = " + RegisterID.ToString();
            Recordset rsPrinter = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);
            if (!rsPrinter.EOF)
            {
                printername = (string)rsPrinter.Fields[0].Value;
            }
            rsPrinter.Close();

            PrintDocument pd = new PrintDocument();
            // Zero margins let the printable width drive the character count and put the first
            // line at the top of the page.
            pd.DefaultPageSettings.Margins.Left = 0;
            pd.DefaultPageSettings.Margins.Right = 0;
            pd.DefaultPageSettings.Margins.Top = 0;
            pd.DefaultPageSettings.Margins.Bottom = 0;



            if (printername != "")
            {
                pd.PrinterSettings.PrinterName = printername;
            }


            // Fallback width value, used when reading the printer's area throws. With the 7-point
            // font, floor(329 / 7) gives 47 characters per line.
            decimal max = 329;

            try
            {
                RectangleF rec = pd.PrinterSettings.DefaultPageSettings.PrintableArea;

                // The printable width is scaled by a fixed factor; the result is divided by the
                // font size below to get iMaxWidth.
                max = (decimal)(rec.Width * 1.15664f);
            }
            catch { }


            // get the max number of characters by the page width / the required font width.
            iMaxWidth = (int)Decimal.Floor(max / (decimal)printFont.Size);

            // pd_PrintPage reads PrinterString, which is set just before Print is called.
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);

            // store info comes from the configuration object

            object config = Objs.Get(session, "Configuration");

            // Store details come from the host's configuration object and are centred to
            // iMaxWidth.
            string StoreName = (string)Objs.Get(config, "StoreName");

            // The second address line is added on its own line only when non-empty, since
            // CenterJustify returns "" for a null or empty value.
            string StoreAddress = CenterJustify((string)Objs.Get(config, "StoreAddress1"));
            string StoreAddr2 = CenterJustify((string)Objs.Get(config, "StoreAddress2"));
            if (StoreAddr2 != null && StoreAddr2 != "")
            {
                StoreAddress += "\n" + StoreAddr2;
            }

            string StoreCity = (string)Objs.Get(config, "StoreCity");

            string StoreState = (string)Objs.Get(config, "StoreState");

            string StoreCountry = (string)Objs.Get(config, "StoreCountry");

            string StoreZip = (string)Objs.Get(config, "StoreZip");

            string StorePhone = (string)Objs.Get(config, "StorePhone");

            string StoreFax = (string)Objs.Get(config, "StoreFax");



            DateTime dt = System.DateTime.Now;

            // A null zip becomes empty; a non-empty zip gets a leading space, so the line reads as
            // city, state and zip, for example "Town, ST 12345".
            if (StoreZip == null)
                StoreZip = "";
            if (StoreZip != "")
                StoreZip = " " + StoreZip;

            // Four newlines lead the header, followed by the centred name, the address and the
            // city line.
            string rec1 = "\n\n\n\n" + CenterJustify(StoreName) + "\n" + StoreAddress + "\n" +
                        CenterJustify(StoreCity + ", " + StoreState + StoreZip) + "\n";
            // Phone and fax lines are added only when present.
            if (StorePhone != null && StorePhone != "")
            {
                rec1 += CenterJustify(StorePhone) + "\n";
            }

            if (StoreFax != null && StoreFax != "")
            {
                rec1 += CenterJustify(StoreFax) + "\n";

            }


            // A blank line separates the header from the receipt text ParseXML extracts from the
            // declined response.
            rec1 += "\n" + Objs.ParseXML(response.XmlResponse);


            // The two copies carry identical text under different centred headings and are joined
            // with a blank line into one print job.
            string customerCopy = CenterJustify("Copie Client / Customer Copy") + rec1;
            string merchantCopy = CenterJustify("Copie Marchande / Merchant Copy") + rec1;

            rec1 = customerCopy + "\n\n" + merchantCopy;

            // The INSERT is built as SQL text. The trailing SELECT 0 rides in the same batch, and
            // the recordset returned is closed without being read.
            sql = "INSERT INTO MPSFailedTransactions (RegisterID, TransactionTime, TenderDescription, ReceiptText, Amount) VALUES (";
            sql += RegisterID.ToString() + ", ";
            // The separators are quoted in the format so culture settings cannot change them: the
            // time prints as year/month/day followed by 24-hour time.
            sql += "'" + dt.ToString("yyyy'/'MM'/'dd' 'HH':'mm':'ss") + "', ";


            // Single quotes are doubled so that text containing an apostrophe stays inside its SQL
            // string literal.
            sql += "'" + sTenderDesc.Replace("'", "''") + "', ";
            sql += "'" + rec1.Replace("'", "''") + "', ";
            // Two decimal places with a "." separator in every culture; for example, -12.5 is
            // written as -12.50.
            sql += dAmount.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ") SELECT 0";


            Recordset savetransaction;

            savetransaction = (Recordset)Objs.Exec(session, "OpenRecordset", sql, true);

            savetransaction.Close();

            // The full text is kept in PrinterOutput, while PrinterString becomes the working
            // copy.
            PrinterOutput = rec1;
            // Loaded once for the whole print run; NextPrinterLine consumes it page by page.
            PrinterString = PrinterOutput;

            // Print calls pd_PrintPage repeatedly until it reports no more pages.
            pd.Print();

        }

        /// <summary>
        /// Pads a line to exactly iMaxWidth characters when shorter, with no newline added. A line
        /// of exactly iMaxWidth characters gets a newline. A longer line is cut after iMaxWidth
        /// characters and its remainder padded, with a newline after each part.
        /// </summary>
        private string CenterJustify(string sLine)
        {
            // Empty or null input returns empty so that blank address lines add no padding.
            if (sLine == null || sLine == "")
                return "";

            string out1 = "";

            if (sLine.Length < iMaxWidth)
            {
                // Extra space goes on the right. With iMaxWidth 40, a 3-character line gets 37
                // spaces of padding: 18 on the left and 19 on the right.
                int iPadding = iMaxWidth - sLine.Length;
                int Lspace = iPadding / 2;
                int Rspace = iPadding - Lspace;
                out1 = "".PadLeft(Lspace) + sLine + "".PadRight(Rspace);
            }
            else if (sLine.Length > iMaxWidth)
            {
                // Only one cut is made: PadRight never shortens, so a remainder longer than
                // iMaxWidth stays on one line.
                out1 = sLine.Substring(0, iMaxWidth) + "\n" +
                    sLine.Substring(iMaxWidth).PadRight(iMaxWidth) + "\n";
            }
            else
            {
                // A line exactly iMaxWidth long gets only a newline.
                out1 = sLine + "\n";
            }

            return out1;
        }

        /// <summary>
        /// Set by Process and used by every other method for host calls and recordsets.
        /// </summary>
        public object session;
        /// <summary>
        /// Created in Process and passed to every request and dialog; the other methods depend on
        /// Process having set it.
        /// </summary>
        QSRulesInterface.QSSession qs;
        /// <summary>
        /// The host's transaction object, set in Process; the three path methods read the tenders
        /// and numbers from it.
        /// </summary>
        public object transaction;
    }
}
