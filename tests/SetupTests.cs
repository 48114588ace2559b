using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MercuryPaymentAddin;
using QSRulesInterface;
using StoreOperations;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 16 and 18: the setup window with its checks, and the failed receipts window.</summary>
    public class SetupTests
    {
        [Fact]
        public void SetupChecksSavesPicksThePrinterAndUpdatesTemplatesOnce()
        {
            Pos pos = new Pos().Start();
            string sLoaded = null;
            Ui ui = pos.Press("btnSetup", f => f is PaymentBridgeConfigFrm ? Ui.Do(f, () =>
                {
                    sLoaded = Ui.Get<TextBox>(f, "tbMerchantID").Text;
                    Ui.Get<TextBox>(f, "tbUserID").Text = "";
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                    Ui.Get<TextBox>(f, "tbUserID").Text = "user2";
                    Ui.Get<TextBox>(f, "tbPort").Text = "12ab";
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                    Ui.Get<TextBox>(f, "tbPort").Text = "9100";
                    Ui.Get<NumericUpDown>(f, "nudSessionVar2").Value = 1;
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                    Ui.Get<NumericUpDown>(f, "nudSessionVar2").Value = 3;
                    Ui.Get<TextBox>(f, "tbPrinter").Text = "";
                    Ui.Get<Button>(f, "btnSelPrinter").PerformClick();
                    Ui.Get<Button>(f, "btnReceipts").PerformClick();
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                })
                : !Ui.IsMessage(f) && Ui.Click(f, "OK"));
            Assert.Equal("M200", sLoaded);
            Assert.Equal(new[] { "All Fields Required", "NETePay Port must be numeric", "The session variables cannot have the same number",
                "Receipt templates have been updated." }, ui.Messages);
            QSSession qs = new QSSession(pos.Session, "MercuryPaymentBridge");
            Assert.Equal("user2", qs.GetRSetting("UserID"));
            Assert.Equal("9100", qs.GetRSetting("NETePayPort"));
            Assert.Equal("3", qs.GetRSetting("SessionVariable2"));
            Assert.Equal("PDF", qs.GetRSetting("PrinterName"));
            Assert.Equal("2", pos.Scalar("SELECT COUNT(*) FROM Receipt"));
            string sSale = pos.Scalar("SELECT TemplateSale FROM Receipt WHERE ID = 1");
            Assert.Contains("<SUB name=\"PrintCreditCardSlip\">", sSale);
            Assert.Contains("LEN(Session.Variable3)", sSale);
            Assert.Contains("<CALL> \"PrintCreditCardSlip\" </CALL>", sSale);
            Assert.Equal("Receipt-b", pos.Scalar("SELECT SUBSTRING(Title, 1, 9) FROM Receipt WHERE ID = 2"));
            Assert.DoesNotContain("PrintCreditCardSlip", pos.Scalar("SELECT TemplateSale FROM Receipt WHERE ID = 2"));

            // Templates already updated get no second backup and no second SUB.
            pos.Press("btnSetup", f => f is PaymentBridgeConfigFrm && Ui.Do(f, () =>
            {
                Ui.Get<Button>(f, "btnReceipts").PerformClick();
                Ui.Get<Button>(f, "btnCancel").PerformClick();
            }));
            Assert.Equal("2", pos.Scalar("SELECT COUNT(*) FROM Receipt"));
            Assert.Equal(sSale, pos.Scalar("SELECT TemplateSale FROM Receipt WHERE ID = 1"));
        }

        [Fact]
        public void ClerkCannotConfigureTheRegister()
        {
            Pos pos = new Pos("2");
            using (Ui ui = new Ui())
            {
                Assert.False(Host.RunHooks(pos.Session, Host.HookStartPOS));
                Assert.Equal(new[] { "The custom button for this add-in has been installed. Please restart POS to use it.",
                    "Administrative rights are required.", "Mercury Payment Bridge will not work until configured." }, ui.Messages);
            }
            Assert.Equal("0", pos.Scalar("SELECT COUNT(*) FROM MercuryPaymentBridge WHERE Field = 'MerchantID'"));
        }

        [Fact]
        public void FailedReceiptsListNewestFirstPrintAndPurge()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 25m, "MPS-MC", 10m);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            foreach (string sCode in new[] { "MPS-VS", "MPS-MC" })
            {
                Thread.Sleep(1100);
                pos.Next().Enter(sCode, sCode == "MPS-VS" ? 25m : 10m);
                using (new Ui(f => Pos.Swipe(f) || Ui.IsMessage(f, "override") && Ui.Click(f, "No")))
                    Assert.False(Host.Tender(pos.Session));
            }

            string[] tenders = null;
            bool bClerkPurge = true;
            int iRowsLeft = -1;
            pos.Next("2").Press("btnFailedReceipts", f => f is FailedReceiptsFrm && Ui.Do(f, () =>
            {
                bClerkPurge = Ui.Get<Button>(f, "btnPurge").Enabled;
                f.Close();
            }));
            Assert.False(bClerkPurge);

            // A receipt whose register row is gone is listed with no register number.
            pos.Session.Database.Execute("INSERT INTO MPSFailedTransactions (RegisterID, TransactionTime, TenderDescription, ReceiptText, Amount) VALUES (9, '2020/01/01 00:00:00', 'Debit', 'x\n', 5)");
            string sRegister = null;
            int iPdfs = TenderBranchTests.Pdfs().Length;
            pos.Next("1").Press("btnFailedReceipts", f => f is PurgeFrm ? Ui.Do(f, () =>
                {
                    Ui.Get<DateTimePicker>(f, "dtpPurge").Value = DateTime.Today.AddDays(1);
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                })
                : f is FailedReceiptsFrm && Ui.Do(f, () =>
                {
                    DataGridView grid = Ui.Get<DataGridView>(f, "dgvReceipts");
                    tenders = grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[1].Value).ToArray();
                    sRegister = (string)grid.Rows[2].Cells[4].Value;
                    grid.Rows[0].Selected = true;
                    Ui.Get<Button>(f, "btnPrint").PerformClick();
                    Ui.Get<Button>(f, "btnPurge").PerformClick();
                    iRowsLeft = grid.Rows.Count;
                    f.Close();
                }));
            Assert.Equal(new[] { "MasterCard", "Visa", "Debit" }, tenders);
            Assert.Equal("", sRegister);
            Assert.Equal(0, iRowsLeft);
            Assert.Equal("0", pos.Scalar("SELECT COUNT(*) FROM MPSFailedTransactions"));
            for (int i = 0; i < 100 && TenderBranchTests.Pdfs().Length == iPdfs; i++) Thread.Sleep(100);
            Assert.True(TenderBranchTests.Pdfs().Length > iPdfs, "the failed receipt was not printed");
        }
    }
}
