// Stand-in for the payment SDK's request and reply classes (namespaces Transaction and MSEnum):
// only the members that the add-in sets and reads.
namespace Transaction
{
    public enum PinPadType { MercuryPayment }

    public enum PinPadConnectionMethod { TCPIP }

    public class PinPadConfig
    {
        public PinPadType PinPadType { get; set; }
        public string MerchantID { get; set; }
        public int ComPort { get; set; }
        public string SequenceNumber { get; set; }
        public PinPadConnectionMethod PinPadConnectionMethod { get; set; }
        public string HostOrIP { get; set; }
        public string IPPort { get; set; }
    }

    public class AmountData
    {
        public double PurchaseAmount { get; set; }
        public double AuthorizeAmount { get; set; }
    }

    public class BatchInfo
    {
        public int BatchNo { get; set; }
        public int BatchItemCount { get; set; }
        public decimal NetBatchTotal { get; set; }
        public int CreditPurchaseCount { get; set; }
        public decimal CreditPurchaseAmount { get; set; }
        public int CreditReturnCount { get; set; }
        public decimal CreditReturnAmount { get; set; }
        public int DebitPurchaseCount { get; set; }
        public decimal DebitPurchaseAmount { get; set; }
        public int DebitReturnCount { get; set; }
        public decimal DebitReturnAmount { get; set; }
    }

    public class Request
    {
        public MSEnum.TenderTypes TenderType { get; set; }
        public MSEnum.TransactionTypes TransactionType { get; set; }
        public string UserID { get; set; }
        public string CanadianEMVTerminalID { get; set; }
        public bool CanadianEMVCreditManualEntry { get; set; }
        public string MerchantLanguage { get; set; }
        public string UserTraceData { get; set; }
        public string CreditServers { get; set; }
        public string MerchantID { get; set; }
        public PinPadConfig PinPadConfig { get; set; }
        public AmountData AmountData { get; set; }
        public string InvoiceNumber { get; set; }
        public string ReferenceNumber { get; set; }
        public string AuthCode { get; set; }
        public string CardType { get; set; }
        public bool Override { get; set; }
        public BatchInfo BatchInfo { get; set; }
    }

    public class Response
    {
        public string CmdStatus { get; set; }
        public string TextResponse { get; set; }
        public string SequenceNo { get; set; }
        public string AuthCode { get; set; }
        public string ReferenceNumber { get; set; }
        public string Account { get; set; }
        public string ExpDate { get; set; }
        public string CardType { get; set; }
        public string XmlResponse { get; set; }
        public AmountData AmountData { get; set; }
        public BatchInfo BatchInfo { get; set; }
    }
}

namespace MSEnum
{
    public enum TenderTypes { NotSet, PINDebit }

    public enum TransactionTypes
    {
        NotSet, Sale, Return, Credit, VoidSale, VoidReturn, BatchSummary, Batch, StatusInquiry,
        AddSignature, DownloadParameters, KeyExchange, GetParameters, GetPublicKey, GetServerVersion,
        GetStatistics, OfflineSync
    }
}
