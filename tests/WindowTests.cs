using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MercuryPaymentAddin;
using MercuryShield;
using QSRulesInterface;
using StoreOperations;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 8 to 19: the custom button's management window and what its buttons open.</summary>
    public class WindowTests
    {
        static Pos Sold(params object[] codeAmounts)
        {
            Pos pos = new Pos().Start();
            pos.Next().Enter(codeAmounts);
            using (new Ui(Pos.Swipe))
                Assert.True(Host.Tender(pos.Session));
            return pos.Next();
        }

        static bool Enabled(Pos pos, string sButton)
        {
            return pos.Control<Button>(sButton).Enabled;
        }

        [Fact]
        public void WindowEnablesButtonsByRightsAndSecurityLevels()
        {
            Pos pos = new Pos().Start();
            pos.Press(null);
            Assert.Equal(typeof(PaymentBridgeFrm).Assembly.GetName().Version.ToString(), pos.Control<Label>("lblVersion").Text);
            Assert.True(new[] { "btnCloseBatch", "btnPrintTotals", "btnForcePost", "btnSetup" }.All(b => Enabled(pos, b)));

            QSSession qs = new QSSession(pos.Session, "MercuryPaymentBridge");
            qs.SetSetting("SLForcePost", "5");
            pos.Next("2").Press(null);
            Assert.False(Enabled(pos, "btnForcePost"));
            Assert.False(Enabled(pos, "btnSetup"));
            Assert.True(Enabled(pos, "btnCloseBatch"));

            // Under maximum security a level counts up to the setting, not from it.
            qs.SetSetting("SecurityLevel", "Maximum");
            pos.Next("1").Press(null);
            Assert.False(Enabled(pos, "btnForcePost"));
            Assert.False(Enabled(pos, "btnCloseBatch"));
            pos.Next("2").Press(null);
            Assert.True(Enabled(pos, "btnForcePost"));
        }

        [Fact]
        public void PrintCurrentBatchPreviewsItsTotals()
        {
            Pos pos = Sold("MPS-VS", 25m, "MPS-DB", 5m);
            pos.Press("btnPrintTotals", Pos.ClosePreview);
            string sText = (string)Ui.Field(pos.Window, "PrinterOutput");
            Assert.Contains("Mercury Batch #: 1", sText);
            Assert.Contains("Credit Purchase:    1", sText);
            Assert.Contains("Debit Purchase:     1", sText);
            Assert.Contains("Total:              2", sText);
        }

        [Fact]
        public void LicenceCodeIsStoredAndItsCheckStaysInForce()
        {
            Pos pos = new Pos().Start();
            string sShown = null;
            Ui ui = pos.Press("btnSetup", f => f is PaymentBridgeConfigFrm ? Ui.Do(f, () =>
                {
                    Ui.Get<Button>(f, "btnLicense").PerformClick();
                    Ui.Get<Button>(f, "btnCancel").PerformClick();
                })
                : f is LicensingFrm && Ui.Do(f, () =>
                {
                    sShown = Ui.Get<Label>(f, "lblMerchantID").Text + " " + Ui.Get<Label>(f, "lblTerminalID").Text;
                    Ui.Get<TextBox>(f, "tbLicenseCode").Text = "123456789012345678901234";
                    Ui.Get<Button>(f, "btnSave").PerformClick();
                    Ui.Get<Button>(f, "btnClose").PerformClick();
                }));
            Assert.Equal("M200 T100", sShown);
            Assert.Contains("The license code is not valid for this merchant and terminal ID.", ui.Messages);
            QSSession qs = new QSSession(pos.Session, "MercuryPaymentBridge");
            Assert.Equal("123456789012345678901234", qs.GetRSetting("LicenseCode"));

            Assert.Equal(new[] { "Mercury Payment Bridge is not licensed" }, pos.Press("btnCloseBatch").Messages);
            Assert.Equal(new[] { "Mercury Payment Bridge is not licensed" }, pos.Press("btnReports").Messages);
            Assert.Empty(ProcessorState.Load().Records);
        }

        [Fact]
        public void PrintPreviousBatchShowsTheSavedTotals()
        {
            string sFile = Path.GetDirectoryName(typeof(PaymentBridgeFrm).Assembly.GetModules()[0].FullyQualifiedName) + @"\LastBatchTotals.txt";
            File.Delete(sFile);
            Pos pos = new Pos().Start();
            Assert.Equal(new[] { "No totals to print. File LastBatchTotals.txt not found." }, pos.Press("btnPrintLastBatch").Messages);
            File.WriteAllText(sFile, "Corner Store\nTotal:    3     $30.00\n");
            try
            {
                Assert.Equal(new[] { "PrintPreviewDialog" }, pos.Press("btnPrintLastBatch", Pos.ClosePreview).Seen.Skip(1));
                Assert.Equal("Corner Store\nTotal:    3     $30.00\n", Ui.Field(pos.Window, "PrinterOutput"));
            }
            finally
            {
                File.Delete(sFile);
            }
        }

        [Fact]
        public void ForcePostTakesAValidAmountAndPostsACredit()
        {
            Pos pos = new Pos().Start();
            Ui ui = pos.Press("btnForcePost", f =>
            {
                if (!(f is ForcePostFrm)) return Pos.Swipe(f);
                return Ui.Do(f, () =>
                {
                    Ui.Get<TextBox>(f, "tbAmount").Text = "0";
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                    Ui.Get<TextBox>(f, "tbAmount").Text = "15.50";
                    Ui.Get<RadioButton>(f, "rbDebit").Checked = true;
                    Ui.Get<Button>(f, "btnOK").PerformClick();
                });
            });
            Assert.Equal("Please enter an amount greater than zero.", ui.Messages[0]);
            Assert.StartsWith("Tendered successfully. AUTH #: ", ui.Messages[1]);
            ProcessorRecord rec = ProcessorState.Load().Records.Single();
            Assert.Equal(MSEnum.TransactionTypes.Credit, rec.Type);
            Assert.Equal(15.50m, rec.Amount);
            Assert.Equal("DEBIT", rec.Card);
        }

        [Fact]
        public void PinPadResetInitialiseAndOfflineSync()
        {
            Pos pos = new Pos().Start();
            QSSession qs = new QSSession(pos.Session, "MercuryPaymentBridge");
            Assert.Equal(new[] { "PIN Pad successfully reset" }, pos.Press("btnReset").Messages);
            Assert.Equal("0010010012", qs.GetRSetting("SequenceNumber"));

            Assert.Empty(pos.Press("btnKeyChange").Messages);
            ProcessorState state = ProcessorState.Load();
            Assert.True(state.ParametersLoaded);
            Assert.NotEqual("", state.PublicKey);
            Assert.Equal("0010010014", qs.GetRSetting("SequenceNumber"));

            string sReply = null;
            pos.Press("btnOfflineSync", f =>
            {
                return f is OfflineSyncFrm && Ui.Do(f, () =>
                {
                    Ui.Get<Button>(f, "btnSync").PerformClick();
                    sReply = Ui.Get<TextBox>(f, "tbReply").Text;
                    f.Close();
                });
            });
            Assert.Equal("Success: NO OFFLINE TRANSACTIONS TO SEND, BATCH 1 HOLDS 0 ITEMS", sReply);
            Assert.Equal("0010010015", qs.GetRSetting("SequenceNumber"));
        }
    }
}
