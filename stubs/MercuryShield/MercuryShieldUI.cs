// Stand-in for the payment SDK's transaction runner, the PIN pad and the card processor (a device
// and a payment server, so a plain stand-in with no network). Each call computes its reply from
// the request and from the processor's open batch, which is kept in processor.xml in the current
// directory so that it lasts across runs. The card held to the PIN pad follows the request's
// CardType, unless the environment variable PINPAD_CARD (VISA, M/C or DEBIT) names another one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using MSEnum;
using Transaction;

namespace MercuryShield
{
    public class ProcessorRecord
    {
        public int Reference;
        public string AuthCode;
        public TransactionTypes Type;
        public string Card;
        public string Account;
        public decimal Amount;
        public bool Voided;
    }

    public class ProcessorState
    {
        public int BatchNo = 1;
        public int NextReference = 1;
        public bool ParametersLoaded;
        public string PublicKey = "";
        public List<ProcessorRecord> Records = new List<ProcessorRecord>();

        public const string FileName = "processor.xml";

        public static ProcessorState Load()
        {
            if (!File.Exists(FileName)) return new ProcessorState();
            using (FileStream fs = File.OpenRead(FileName))
                return (ProcessorState)new XmlSerializer(typeof(ProcessorState)).Deserialize(fs);
        }

        public void Save()
        {
            using (FileStream fs = File.Create(FileName))
                new XmlSerializer(typeof(ProcessorState)).Serialize(fs, this);
        }
    }

    public class MercuryShieldUI
    {
        private readonly Request req;

        public Response MercuryShieldResponse { get; private set; }

        public MercuryShieldUI(Request request)
        {
            req = request;
        }

        public void ProcessTransactionNoUI()
        {
            ProcessorState state = ProcessorState.Load();
            Response resp = new Response { CmdStatus = "Success", TextResponse = "", AuthCode = "", ReferenceNumber = "", Account = "", ExpDate = "", CardType = "", AmountData = new AmountData() };
            List<string> lines = new List<string>();
            if (string.IsNullOrEmpty(req.MerchantID))
            {
                resp.CmdStatus = "Error";
                resp.TextResponse = "MERCHANT ID REQUIRED";
            }
            else
            {
                switch (req.TransactionType)
                {
                    case TransactionTypes.Sale:
                    case TransactionTypes.Return:
                    case TransactionTypes.Credit:
                        Authorize(state, resp, lines);
                        break;
                    case TransactionTypes.VoidSale:
                    case TransactionTypes.VoidReturn:
                        Void(state, resp, lines);
                        break;
                    case TransactionTypes.BatchSummary:
                        resp.BatchInfo = Summary(state);
                        resp.TextResponse = "BATCH " + state.BatchNo + " SUMMARY";
                        break;
                    case TransactionTypes.Batch:
                        CloseBatch(state, resp);
                        break;
                    default:
                        Maintenance(state, resp, lines);
                        break;
                }
            }
            state.Save();
            resp.SequenceNo = NextSequence(req.PinPadConfig == null ? null : req.PinPadConfig.SequenceNumber);
            resp.XmlResponse = BuildXml(resp, lines);
            MercuryShieldResponse = resp;
        }

        private string CardRead()
        {
            string sCard = Environment.GetEnvironmentVariable("PINPAD_CARD");
            if (string.IsNullOrEmpty(sCard)) sCard = (req.CardType ?? "").ToUpper();
            if (sCard.Contains("DEBIT")) return "DEBIT";
            if (sCard.Contains("M/C") || sCard.Contains("MASTER")) return "M/C";
            return "VISA";
        }

        private static string AccountOf(string sCard)
        {
            return "XXXXXXXXXXXX" + (sCard == "VISA" ? "4111" : sCard == "M/C" ? "5454" : "6011");
        }

        private decimal Amount()
        {
            return req.AmountData == null ? 0 : Math.Round((decimal)req.AmountData.PurchaseAmount, 2);
        }

        private void Authorize(ProcessorState state, Response resp, List<string> lines)
        {
            string sCard = CardRead();
            decimal dAmount = Amount();
            resp.CardType = sCard;
            resp.Account = AccountOf(sCard);
            resp.ExpDate = "1230";
            lines.Add(req.TransactionType.ToString().ToUpper());
            lines.Add("CARD: " + sCard + " " + resp.Account);
            lines.Add("ENTRY: " + (req.CanadianEMVCreditManualEntry ? "MANUAL" : "SWIPED"));
            lines.Add("AMOUNT: " + dAmount.ToString("F2", CultureInfo.InvariantCulture));
            lines.Add("INVOICE: " + req.InvoiceNumber);
            bool bDupe = req.TransactionType == TransactionTypes.Sale && !req.Override && state.Records.Any(r =>
                r.Type == TransactionTypes.Sale && !r.Voided && r.Card == sCard && r.Amount == dAmount);
            if (bDupe)
            {
                resp.CmdStatus = "Declined";
                resp.TextResponse = "AP DUPE";
                lines.Add("DECLINED: AP DUPE");
                return;
            }
            ProcessorRecord rec = new ProcessorRecord
            {
                Reference = state.NextReference++, Type = req.TransactionType, Card = sCard,
                Account = resp.Account, Amount = dAmount
            };
            rec.AuthCode = (100000 + (rec.Reference * 7919 + state.BatchNo * 104729) % 900000).ToString();
            state.Records.Add(rec);
            Approve(resp, rec, lines);
            if (sCard != "DEBIT")
            {
                lines.Add("");
                lines.Add("x_______________________________________");
            }
        }

        private void Approve(Response resp, ProcessorRecord rec, List<string> lines)
        {
            resp.CmdStatus = "Approved";
            resp.TextResponse = "AP";
            resp.AuthCode = rec.AuthCode;
            resp.ReferenceNumber = rec.Reference.ToString();
            resp.AmountData.AuthorizeAmount = (double)rec.Amount;
            lines.Add("AUTH: " + rec.AuthCode + "  REF: " + rec.Reference);
            lines.Add("APPROVED");
        }

        private void Void(ProcessorState state, Response resp, List<string> lines)
        {
            TransactionTypes original = req.TransactionType == TransactionTypes.VoidSale ? TransactionTypes.Sale : TransactionTypes.Return;
            ProcessorRecord rec = state.Records.FirstOrDefault(r => !r.Voided && r.AuthCode == req.AuthCode
                && r.Reference.ToString() == req.ReferenceNumber
                && (r.Type == original || (original == TransactionTypes.Sale && r.Type == TransactionTypes.Credit)));
            lines.Add(req.TransactionType == TransactionTypes.VoidSale ? "VOID SALE" : "VOID RETURN");
            lines.Add("AMOUNT: " + Amount().ToString("F2", CultureInfo.InvariantCulture));
            if (rec == null)
            {
                resp.CmdStatus = "Declined";
                resp.TextResponse = "NO MATCHING TRANSACTION";
                lines.Add("DECLINED: NO MATCHING TRANSACTION");
                return;
            }
            rec.Voided = true;
            resp.CardType = rec.Card;
            resp.Account = rec.Account;
            resp.ExpDate = "1230";
            lines.Add("CARD: " + rec.Card + " " + rec.Account);
            Approve(resp, rec, lines);
        }

        private static BatchInfo Summary(ProcessorState state)
        {
            BatchInfo bi = new BatchInfo { BatchNo = state.BatchNo };
            foreach (ProcessorRecord r in state.Records.Where(r => !r.Voided))
            {
                bool bReturn = r.Type == TransactionTypes.Return;
                if (r.Card == "DEBIT" && bReturn) { bi.DebitReturnCount++; bi.DebitReturnAmount += r.Amount; }
                else if (r.Card == "DEBIT") { bi.DebitPurchaseCount++; bi.DebitPurchaseAmount += r.Amount; }
                else if (bReturn) { bi.CreditReturnCount++; bi.CreditReturnAmount += r.Amount; }
                else { bi.CreditPurchaseCount++; bi.CreditPurchaseAmount += r.Amount; }
                bi.BatchItemCount++;
                bi.NetBatchTotal += bReturn ? -r.Amount : r.Amount;
            }
            return bi;
        }

        private void CloseBatch(ProcessorState state, Response resp)
        {
            BatchInfo now = Summary(state);
            BatchInfo sent = req.BatchInfo;
            if (sent == null || sent.BatchNo != now.BatchNo || sent.BatchItemCount != now.BatchItemCount || sent.NetBatchTotal != now.NetBatchTotal)
            {
                resp.CmdStatus = "Error";
                resp.TextResponse = "BATCH TOTALS DO NOT MATCH";
                return;
            }
            resp.TextResponse = "BATCH " + state.BatchNo + " CLOSED, " + now.BatchItemCount + " ITEMS";
            resp.BatchInfo = now;
            state.BatchNo++;
            state.Records.Clear();
        }

        private void Maintenance(ProcessorState state, Response resp, List<string> lines)
        {
            PinPadConfig pp = req.PinPadConfig ?? new PinPadConfig();
            switch (req.TransactionType)
            {
                case TransactionTypes.StatusInquiry:
                case TransactionTypes.AddSignature:
                    resp.TextResponse = "PIN PAD READY AT " + (string.IsNullOrEmpty(pp.HostOrIP) ? "COM" + pp.ComPort : pp.HostOrIP + ":" + pp.IPPort);
                    break;
                case TransactionTypes.DownloadParameters:
                    state.ParametersLoaded = true;
                    resp.TextResponse = "PARAMETERS DOWNLOADED FOR " + req.MerchantID;
                    break;
                case TransactionTypes.KeyExchange:
                    if (!state.ParametersLoaded)
                    {
                        resp.CmdStatus = "Error";
                        resp.TextResponse = "PARAMETERS NOT DOWNLOADED";
                        break;
                    }
                    state.PublicKey = ((uint)(req.MerchantID + req.CanadianEMVTerminalID + pp.SequenceNumber).GetHashCode()).ToString("X8");
                    resp.TextResponse = "KEY EXCHANGED";
                    break;
                case TransactionTypes.GetParameters:
                    lines.Add("MERCHANT ID: " + req.MerchantID);
                    lines.Add("TERMINAL ID: " + req.CanadianEMVTerminalID);
                    lines.Add("USER ID: " + req.UserID);
                    lines.Add("SERVERS: " + req.CreditServers);
                    lines.Add("LANGUAGE: " + req.MerchantLanguage);
                    lines.Add("PARAMETERS LOADED: " + (state.ParametersLoaded ? "YES" : "NO"));
                    break;
                case TransactionTypes.GetPublicKey:
                    lines.Add("PUBLIC KEY: " + (state.PublicKey == "" ? "NONE" : state.PublicKey));
                    break;
                case TransactionTypes.GetServerVersion:
                    lines.Add("SERVER VERSION: " + typeof(MercuryShieldUI).Assembly.GetName().Version);
                    break;
                case TransactionTypes.GetStatistics:
                    lines.Add("BATCH: " + state.BatchNo);
                    foreach (var g in state.Records.GroupBy(r => r.Type))
                        lines.Add(g.Key.ToString().ToUpper() + ": " + g.Count() + " (" + g.Count(r => r.Voided) + " VOIDED)");
                    break;
                case TransactionTypes.OfflineSync:
                    resp.TextResponse = "NO OFFLINE TRANSACTIONS TO SEND, BATCH " + state.BatchNo + " HOLDS " + state.Records.Count + " ITEMS";
                    break;
                default:
                    resp.CmdStatus = "Error";
                    resp.TextResponse = "UNSUPPORTED TRANSACTION " + req.TransactionType;
                    break;
            }
        }

        private static string NextSequence(string sSequence)
        {
            long lSeq;
            if (string.IsNullOrEmpty(sSequence) || !long.TryParse(sSequence, out lSeq)) return "";
            return (lSeq + 1).ToString().PadLeft(sSequence.Length, '0');
        }

        private static string BuildXml(Response resp, List<string> lines)
        {
            StringBuilder sb = new StringBuilder("<RStream><CmdResponse><CmdStatus>" + SecurityElement.Escape(resp.CmdStatus)
                + "</CmdStatus><TextResponse>" + SecurityElement.Escape(resp.TextResponse) + "</TextResponse></CmdResponse>");
            if (lines.Count > 0)
            {
                sb.Append("<TranResponse><PrintData>");
                for (int i = 0; i < lines.Count; i++)
                    sb.Append("<Line" + (i + 1) + ">." + SecurityElement.Escape(lines[i]) + "</Line" + (i + 1) + ">");
                sb.Append("</PrintData></TranResponse>");
            }
            return sb.Append("</RStream>").ToString();
        }
    }
}
