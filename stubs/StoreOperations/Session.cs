// Stand-in for the POS host's automation objects (part of the host program stand-in): the
// session, its transaction, tenders, register, batch, cashier and store configuration, with the
// members that the add-in and QSRulesInterface call on them late-bound. They read and write the
// store database as the host does.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace StoreOperations
{
    public class Session
    {
        public readonly StoreDatabase Database;
        private readonly Dictionary<int, object> variables = new Dictionary<int, object>();

        public Session(StoreDatabase db, string sCashierNumber)
        {
            Database = db;
            Register = new Register(db, 1);
            Configuration = new Configuration(db);
            if (!LogIn(sCashierNumber, null, false))
                throw new InvalidOperationException("Unknown cashier " + sCashierNumber);
            Transaction = new Transaction(this);
        }

        public Transaction Transaction { get; private set; }
        public ReasonCodes ReasonCodes { get { return new ReasonCodes(this); } }
        public Register Register { get; private set; }
        public Cashier Cashier { get; private set; }
        public Configuration Configuration { get; private set; }

        [IndexerName("Variable")]
        public object this[int iNumber]
        {
            get { return variables.ContainsKey(iNumber) ? variables[iNumber] : ""; }
            set { variables[iNumber] = value; }
        }

        public ADODB.Recordset OpenRecordset(string sql, bool bReadOnly)
        {
            return new ADODB.Recordset(Database.Execute(sql));
        }

        /// <summary>
        /// A password is checked only when one is given; the host's own start-up logs in by
        /// number.
        /// </summary>
        public bool LogIn(string sNumber, string sPassword, bool bPunchIn)
        {
            DataTable t = Database.Execute("SELECT ID, Number, Name, SecurityLevel, Privileges, Password FROM Cashier WHERE Number = @N", "@N", sNumber);
            if (t.Rows.Count == 0 || (sPassword != null && (string)t.Rows[0]["Password"] != sPassword))
                return false;
            Cashier = new Cashier(t.Rows[0]);
            return true;
        }

        public void LogOut(bool bPunchOut)
        {
            Cashier = null;
        }

        /// <summary>
        /// Starts a new transaction numbered one past the last committed one. For a recall (1
        /// for return, 3 for void) the tenders of transaction ID are entered again, reversed.
        /// </summary>
        public void RecallTransaction(int iRecallType, int iID)
        {
            Transaction = new Transaction(this);
            Transaction.RecallType = iRecallType;
            Transaction.RecallID = iID;
            Transaction.ReturnMode = iRecallType == 1;
            foreach (DataRow r in Database.Execute("SELECT TenderID, Amount FROM TenderEntry WHERE TransactionNumber = @T ORDER BY ID", "@T", iID).Rows)
            {
                Tender t = Transaction.Tenders.Line((int)r["TenderID"]);
                decimal dAmount = (decimal)r["Amount"];
                if (dAmount > 0) t.AmountOut = dAmount; else t.AmountIn = -dAmount;
            }
            Transaction.TotalDue = Transaction.Tenders.Lines.Sum(t => (decimal)t.AmountIn - (decimal)t.AmountOut);
        }

        /// <summary>
        /// Stores the entered tenders as TenderEntry rows: Amount is AmountIn less AmountOut.
        /// </summary>
        public void Commit()
        {
            Transaction.TransactionTime = DateTime.Now;
            foreach (Tender t in Transaction.Tenders.Lines.Where(t => t.Entered))
                Database.Execute("INSERT INTO TenderEntry (TransactionNumber, TenderID, Description, Amount, AccountHolder, CreditCardNumber, CreditCardExpiration, BatchNumber) "
                    + "VALUES (@TN, @TID, @D, @A, @AH, @CC, @EXP, @B)",
                    "@TN", (int)Transaction.TransactionNumber, "@TID", t.Descriptor.TenderID, "@D", t.Descriptor.Description,
                    "@A", (decimal)t.AmountIn - (decimal)t.AmountOut, "@AH", t.AccountHolder, "@CC", t.AccountNumber,
                    "@EXP", t.AccountExpiration, "@B", Register.Batch.BatchNumber);
        }
    }

    public class Transaction
    {
        public readonly Session session;
        private decimal dTotalDue;

        public Transaction(Session s)
        {
            session = s;
            DataTable t = s.Database.Execute("SELECT ISNULL(MAX(TransactionNumber), 0) + 1 FROM TenderEntry");
            TransactionNumber = Convert.ToDouble(t.Rows[0][0]);
            Tenders = new Tenders(s.Database);
            Entries = new Entries(this);
            Customer = new Customer(this, null);
            TransactionType = 1;
            Comment = ReferenceNumber = "";
        }

        public double TransactionNumber { get; private set; }
        public bool ReturnMode { get; set; }
        public int RecallType { get; set; }
        public int RecallID { get; set; }
        public int OrderID { get { return 0; } }
        public int TransactionType { get; private set; }
        public Tenders Tenders { get; private set; }
        public Entries Entries { get; private set; }
        public Customer Customer { get; private set; }
        public ItemTaxes ItemTaxes { get { return new ItemTaxes(session.Database); } }
        public Session Session { get { return session; } }
        public string Comment { get; set; }
        public string ReferenceNumber { get; set; }
        public string PayoutRecipient { get; private set; }

        /// <summary>Null until the transaction is committed.</summary>
        public object TransactionTime { get; set; }

        public decimal Subtotal { get { return Entries.Lines.Sum(e => e.Price * (decimal)e.Quantity); } }
        public decimal TotalPurchased { get { return Entries.Lines.Sum(e => e.Price * (decimal)e.QuantityPurchased); } }
        public decimal SalesTax { get { return Math.Round(Entries.Lines.Sum(e => e.Price * (decimal)e.Quantity * e.Tax.Percentage / 100m), 2); } }
        public decimal Total { get { return Subtotal + SalesTax; } }

        /// <summary>What is left to tender: the total of the entries, or the amount the host set.</summary>
        public decimal TotalDue
        {
            get { return Entries.Lines.Count > 0 ? Total : dTotalDue; }
            set { dTotalDue = value; }
        }

        public void SetTransactionType(int iType)
        {
            TransactionType = iType;
        }

        /// <summary>Turns the transaction into a payout; returns 0 and changes nothing for an amount that is not positive.</summary>
        public int SetPayout(decimal dAmount, string sComment, string sRecipient)
        {
            if (dAmount <= 0) return 0;
            TransactionType = 12;
            dTotalDue = -dAmount;
            Comment = sComment;
            PayoutRecipient = sRecipient;
            return 1;
        }

        /// <summary>Attaches the customer, loading its row from the store again.</summary>
        public void SetCustomer(int iCustomerID)
        {
            DataTable t = session.Database.Execute("SELECT * FROM Customer WHERE ID = @ID", "@ID", iCustomerID);
            if (t.Rows.Count == 0) throw new ArgumentException("Customer " + iCustomerID + " not found");
            Customer = new Customer(this, t.Rows[0]);
        }

        public void ClearCustomer()
        {
            Customer = new Customer(this, null);
        }
    }

    public class Tenders
    {
        public readonly List<Tender> Lines;

        public Tenders(StoreDatabase db)
        {
            Lines = db.Execute("SELECT ID, Code, Description, TenderType FROM Tender ORDER BY ID").Rows.Cast<DataRow>()
                .Select(r => new Tender(new TenderDescriptor(r))).ToList();
        }

        public int Count { get { return Lines.Count; } }

        [IndexerName("Element")]
        public Tender this[int iIndex] { get { return Lines[iIndex - 1]; } }

        public Tender Add(object descriptor)
        {
            Tender t = new Tender((TenderDescriptor)descriptor);
            Lines.Add(t);
            return t;
        }

        /// <summary>The first line of that tender not yet entered, or a new line of it.</summary>
        public Tender Line(int iTenderID)
        {
            return Lines.FirstOrDefault(t => t.Descriptor.TenderID == iTenderID && !t.Entered)
                ?? Add(Lines.First(t => t.Descriptor.TenderID == iTenderID).Descriptor);
        }
    }

    public class TenderDescriptor
    {
        public TenderDescriptor(DataRow r)
        {
            TenderID = (int)r["ID"];
            Code = (string)r["Code"];
            Description = (string)r["Description"];
            TenderType = (int)r["TenderType"];
        }

        public string Key { get { return TenderID.ToString(); } }
        public int TenderID { get; private set; }
        public string Code { get; private set; }
        public string Description { get; private set; }
        public int TenderType { get; private set; }
    }

    public class Tender
    {
        private decimal dIn, dOut;

        public Tender(TenderDescriptor d)
        {
            Descriptor = d;
            AccountHolder = AccountNumber = AccountExpiration = "";
        }

        public TenderDescriptor Descriptor { get; private set; }

        public bool Entered { get { return dIn != 0 || dOut != 0; } }

        // Typed object, as the host's automation interface: callers set an int 0 or a decimal.
        public object AmountIn { get { return dIn; } set { dIn = Convert.ToDecimal(value, CultureInfo.InvariantCulture); } }
        public object AmountOut { get { return dOut; } set { dOut = Convert.ToDecimal(value, CultureInfo.InvariantCulture); } }

        public string AccountHolder { get; set; }
        public string AccountNumber { get; set; }
        public string AccountExpiration { get; set; }
    }

    public class Register
    {
        public Register(StoreDatabase db, int iID)
        {
            DataRow r = db.Execute("SELECT ID, Number, BatchNumber FROM Register WHERE ID = @ID", "@ID", iID).Rows[0];
            ID = (int)r["ID"];
            Number = (short)r["Number"];
            Batch = new Batch { BatchNumber = (int)r["BatchNumber"] };
        }

        public int ID { get; private set; }
        public int Number { get; private set; }
        public Batch Batch { get; private set; }
    }

    public class Batch
    {
        public int BatchNumber { get; set; }
    }

    public class Cashier
    {
        private readonly int iPrivileges;

        public Cashier(DataRow r)
        {
            ID = (int)r["ID"];
            Number = (string)r["Number"];
            Name = (string)r["Name"];
            SecurityLevel = (short)r["SecurityLevel"];
            iPrivileges = (int)r["Privileges"];
        }

        public int ID { get; private set; }
        public string Number { get; private set; }
        public string Name { get; private set; }
        public short SecurityLevel { get; private set; }

        /// <summary>Privilege n is bit n of the cashier's Privileges column.</summary>
        [IndexerName("HasPrivilege")]
        public bool this[int iPrivilege] { get { return (iPrivileges & (1 << iPrivilege)) != 0; } }
    }

    public class Configuration
    {
        private readonly DataRow row;

        public Configuration(StoreDatabase db)
        {
            row = db.Execute("SELECT * FROM Configuration").Rows[0];
        }

        private string Text(string sColumn)
        {
            return row[sColumn] as string;
        }

        public int StoreID { get { return (int)row["StoreID"]; } }
        public string StoreName { get { return Text("StoreName"); } }
        public string StoreAddress1 { get { return Text("StoreAddress1"); } }
        public string StoreAddress2 { get { return Text("StoreAddress2"); } }
        public string StoreCity { get { return Text("StoreCity"); } }
        public string StoreState { get { return Text("StoreState"); } }
        public string StoreCountry { get { return Text("StoreCountry"); } }
        public string StoreZip { get { return Text("StoreZip"); } }
        public string StorePhone { get { return Text("StorePhone"); } }
        public string StoreFax { get { return Text("StoreFax"); } }
        public string StoreEmail { get { return Text("StoreEmail"); } }
    }
}
