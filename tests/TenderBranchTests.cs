using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MercuryShield;
using QSRulesInterface;
using StoreOperations;
using Xunit;

namespace Tests
{
    /// <summary>The rules and error paths of Start POS and Tender End.</summary>
    public class TenderBranchTests
    {
        internal static string[] Pdfs()
        {
            string sDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            return Directory.Exists(sDir) ? Directory.GetFiles(sDir, "*.pdf") : new string[0];
        }

        [Fact]
        public void DuplicateIsDeclinedStoredPrintedAndGoesThroughOnOverride()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 25m);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            int iPdfs = Pdfs().Length;
            // A long store address makes the failed receipt run over more than one page.
            pos.Session.Database.Execute("UPDATE Configuration SET StoreAddress2 = @A", "@A", new string('\n', 150));
            pos.Next().Enter("MPS-VS", 25m);
            using (Ui ui = new Ui(f => Pos.Swipe(f) || Ui.IsMessage(f, "override") && Ui.Click(f, "Yes")))
            {
                Assert.True(Host.Tender(pos.Session));
                Assert.Contains("AP DUPE\nWould you like to override the duplicate?", ui.Messages);
            }
            Assert.Equal(2, ProcessorState.Load().Records.Count);
            Assert.Contains("DECLINED: AP DUPE", pos.Scalar("SELECT ReceiptText FROM MPSFailedTransactions WHERE TenderDescription = 'Visa' AND Amount = 25"));
            for (int i = 0; i < 100 && Pdfs().Length == iPdfs; i++) Thread.Sleep(100);
            Assert.True(Pdfs().Length > iPdfs, "the failed receipt was not printed");
        }

        [Fact]
        public void DeclineNotRetriedRefusesTheTender()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 25m);
            using (new Ui(Pos.Swipe))
                Host.Tender(pos.Session);
            // The failed receipt is stored and the retry offered with no second address line, on a
            // register with a decimal comma.
            pos.Session.Database.Execute("UPDATE Configuration SET StoreAddress2 = NULL");
            pos.Next().Enter("MPS-VS", 25m);
            TestDir.InCulture("de-DE", () =>
            {
                using (Ui ui = new Ui(f => Pos.Swipe(f) || Ui.IsMessage(f, "override") && Ui.Click(f, "No")))
                {
                    Assert.False(Host.Tender(pos.Session));
                    Assert.Contains("AP DUPE\nWould you like to override the duplicate?", ui.Messages);
                }
            });
            Assert.Equal("1", pos.Scalar("SELECT COUNT(*) FROM MPSFailedTransactions WHERE Amount = 25"));
            Assert.Equal("1", pos.Scalar("SELECT COUNT(*) FROM TenderEntry"));
        }

        [Fact]
        public void CancelledSecondCardVoidsTheFirst()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 25m, "MPS-MC", 10m);
            int iSwipes = 0;
            using (Ui ui = new Ui(f => f is MercuryPaymentAddin.SwipeCardDlg && Ui.Click(f, ++iSwipes == 2 ? "btnCancel" : "btnOK")))
            {
                Assert.False(Host.Tender(pos.Session));
                Assert.Contains("Voided successfully", ui.Messages);
            }
            Assert.True(ProcessorState.Load().Records.Single().Voided);
            Assert.Equal("0", pos.Scalar("SELECT COUNT(*) FROM TenderEntry"));
        }

        [Fact]
        public void CardOfTheOtherBrandSwapsTheTender()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 20m);
            Environment.SetEnvironmentVariable("PINPAD_CARD", "M/C");
            try
            {
                using (new Ui(Pos.Swipe))
                    Assert.True(Host.Tender(pos.Session));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PINPAD_CARD", null);
            }
            Assert.Equal("MasterCard 20", pos.Scalar("SELECT [Description] + ' ' + CONVERT(NVARCHAR, Amount) FROM TenderEntry"));
        }

        [Fact]
        public void MoreThanFiveCardsOrNothingDue()
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter("MPS-VS", 1m, "MPS-VS", 2m, "MPS-VS", 3m, "MPS-MC", 4m, "MPS-MC", 5m, "MPS-DB", 6m);
            using (Ui ui = new Ui())
            {
                Assert.False(Host.Tender(pos.Session));
                Assert.Equal(new[] { "Cannot tender more than 5 cards in a single transaction" }, ui.Messages);
            }
            pos.Next();
            using (Ui ui = new Ui())
            {
                Assert.True(Host.Tender(pos.Session));
                Assert.Empty(ui.Seen);
            }
            Assert.Empty(ProcessorState.Load().Records);
        }

        [Fact]
        public void UnconfiguredRegisterRefusesCards()
        {
            Pos pos = new Pos();
            pos.Enter("MPS-VS", 10m);
            using (Ui ui = new Ui(f => f is MercuryPaymentAddin.PaymentBridgeConfigFrm && Ui.Click(f, "btnCancel")))
            {
                Assert.False(Host.Tender(pos.Session));
                Assert.Contains("Mercury Payment Bridge will not work until configured.", ui.Messages);
            }
        }

        [Fact]
        public void FailedPinPadCheckIsReportedAndKeepsTheSequence()
        {
            Pos pos = new Pos().Start();
            new QSSession(pos.Session, "MercuryPaymentBridge").SetRSetting("MerchantID", "");
            using (Ui ui = new Ui())
            {
                Assert.True(Host.RunHooks(pos.Next().Session, Host.HookStartPOS));
                Assert.Equal(new[] { "Unable to connect to PIN Pad: Error\nMERCHANT ID REQUIRED" }, ui.Messages);
            }
            Assert.Equal("0010010011", pos.Scalar("SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SequenceNumber'"));
        }
    }
}
