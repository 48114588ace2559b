using System.IO;
using System.Linq;
using MercuryShield;
using StoreOperations;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 3 to 7: the Start POS, Tender End and Print Receipt hooks run by the host stand-in.</summary>
    public class HookTests
    {
        [Fact]
        public void StartPOSInstallsButtonTablesConfigurationAndSequenceNumber()
        {
            Pos pos = new Pos();
            using (Ui ui = new Ui(Pos.Configure))
            {
                Assert.True(Host.RunHooks(pos.Session, Host.HookStartPOS));
                Assert.Equal(new[] { "message", "PaymentBridgeConfigFrm" }, ui.Seen);
            }
            Assert.Equal("MercuryPaymentAddin.PaymentBridge", pos.Scalar("SELECT Command FROM CustomButtons"));
            Assert.Equal("0", pos.Scalar("SELECT COUNT(*) FROM MPSFailedTransactions"));
            Assert.Equal("M200", pos.Scalar("SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'MerchantID' AND RegisterID = 1"));
            Assert.Equal("0010010011", pos.Scalar("SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SequenceNumber'"));

            // A second start neither installs the button again nor asks for the configuration.
            using (Ui ui = new Ui())
            {
                Assert.True(Host.RunHooks(pos.Next().Session, Host.HookStartPOS));
                Assert.Empty(ui.Seen);
            }
            Assert.Equal("1", pos.Scalar("SELECT COUNT(*) FROM CustomButtons"));
            Assert.Equal("0010010012", pos.Scalar("SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SequenceNumber'"));
        }

        [Fact]
        public void SaleAuthorisesEachCardAndKeepsTheReceipts()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 25m, "MPS-MC", 10m, "CASH", 5m);
            using (Ui ui = new Ui(Pos.Swipe))
            {
                Assert.True(Host.Tender(pos.Session));
                Assert.Equal(2, ui.Messages.Count(m => m.StartsWith("Tendered successfully. AUTH #: ")));
            }
            string sReceipts = (string)pos.Session[1];
            Assert.Contains("CARD: VISA XXXXXXXXXXXX4111", sReceipts);
            Assert.Contains("CARD: M/C XXXXXXXXXXXX5454", sReceipts);
            Assert.Equal("1", pos.Session[2]);
            Assert.Equal("3", pos.Scalar("SELECT COUNT(*) FROM TenderEntry WHERE TransactionNumber = 1"));
            Assert.EndsWith("|0", pos.Scalar("SELECT AccountHolder FROM TenderEntry WHERE TenderID = 2"));
            Assert.Equal(2, ProcessorState.Load().Records.Count(r => r.Type == MSEnum.TransactionTypes.Sale));
        }

        [Fact]
        public void PrintReceiptStoresApprovalAndStateWithoutResignForDebit()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-DB", 12.5m);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            ProcessorRecord rec = ProcessorState.Load().Records.Single();
            Assert.Equal("DEBIT", rec.Card);
            Assert.Equal(rec.AuthCode, pos.Scalar("SELECT CreditCardApprovalCode FROM TenderEntry"));
            Assert.Equal(rec.Reference.ToString(), pos.Scalar("SELECT [State] FROM TenderEntry"));
            Assert.Equal("", pos.Session[2]);
        }

        [Fact]
        public void VoidOfARecalledTransactionVoidsItsCards()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 25.50m, "MPS-MC", 10m);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            // A cancelled swipe stops the void without an error.
            pos.Next().Session.RecallTransaction(3, 1);
            using (Ui ui = new Ui(f => f is MercuryPaymentAddin.SwipeCardDlg && Ui.Click(f, "btnCancel")))
            {
                Assert.False(Host.Tender(pos.Session));
                Assert.Empty(ui.Messages);
            }
            // The original tender rows are found on a register with a decimal comma too.
            pos.Next().Session.RecallTransaction(3, 1);
            TestDir.InCulture("de-DE", () =>
            {
                using (Ui ui = new Ui(Pos.Swipe))
                {
                    Assert.True(Host.Tender(pos.Session));
                    Assert.Empty(ui.Messages);
                }
            });
            Assert.All(ProcessorState.Load().Records, r => Assert.True(r.Voided));
            Assert.Contains("VOID SALE", (string)pos.Session[1]);
        }

        [Fact]
        public void ReturnOfARecalledTransactionRefundsItsCards()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 25m);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            pos.Next().Session.RecallTransaction(1, 1);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            ProcessorRecord refund = ProcessorState.Load().Records.Single(r => r.Type == MSEnum.TransactionTypes.Return);
            Assert.Equal(25m, refund.Amount);
            Assert.Equal("-25", pos.Scalar("SELECT Amount FROM TenderEntry WHERE TransactionNumber = 2"));

            // Stored auth data without its separators stops the return before later cards are refunded.
            pos.Next().Enter("MPS-VS", 30m, "MPS-MC", 10m);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            pos.Next().Session.RecallTransaction(1, 3);
            pos.Session.Database.Execute("INSERT INTO TenderEntry (TransactionNumber, TenderID, Amount, AccountHolder) VALUES (4, 2, 30, 'X')");
            using (Ui ui = new Ui(Pos.Swipe))
            {
                Assert.False(Host.Tender(pos.Session));
                Assert.Contains("cannot find auth code", ui.Messages);
            }
            Assert.Single(ProcessorState.Load().Records, r => r.Type == MSEnum.TransactionTypes.Return);
        }
    }
}
