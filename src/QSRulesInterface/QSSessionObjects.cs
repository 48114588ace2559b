/*
 * Typed wrappers over late-bound session objects. Each wrapper keeps an object taken from its
 * parent through QSSession.Get: QSRegister and QSCashier from the session, QSBatch from the
 * register, and QSTenders and QSItemTaxes from a transaction. Most properties call QSSession.Get
 * or QSSession.Set again on each access and cast the result, so nothing is cached beyond the
 * objects kept in constructors. Some properties instead run SQL through QSSession.ExecSQLRead. The
 * enums give integer codes that are cast to or from these objects' values.
 */
using System;

namespace QSRulesInterface
{
    #region QSItemTaxes
    /// <summary>
    /// Keeps the transaction's ItemTaxes collection for lookups by ID. Its two dictionary
    /// properties ignore that collection and read the ItemTax table directly.
    /// </summary>
    public class QSItemTaxes
    {
		#region private
		private object itemTaxes;
		private QSTransaction thisTrans;
		private QSSession thisQS;
		#endregion

		public QSItemTaxes(QSTransaction qst)
		{
			thisTrans = qst;
            thisQS = thisTrans.thisQS;
			// Fetched once here; every later GetEntry call works on this stored collection.
			itemTaxes = QSSession.Get(qst.transaction, "ItemTaxes", null);
		}

		#region Properties
        public System.Collections.Generic.Dictionary<int, string> ItemTaxDescriptions
        {
			get
            {
                // Each read runs a new query and builds a new dictionary. A repeated ID would make
                // Add throw, and a NULL column value would not cast to string.
                ADODB.Recordset rs = QSSession.ExecSQLRead(thisQS.Session, "SELECT ID, [Description] FROM ItemTax");
                System.Collections.Generic.Dictionary<int, string> rtn = new System.Collections.Generic.Dictionary<int, string>();
                while (!rs.EOF)
                {
                    rtn.Add((int)rs.Fields[0].Value, (string)rs.Fields[1].Value);
                    rs.MoveNext();
                }
                rs.Close();
                return rtn;
            }
        }
        public System.Collections.Generic.Dictionary<int, string> ItemTaxCodes
        {
            get
            {
                // Same pattern as ItemTaxDescriptions but reads the Code column, so reading both
                // properties costs two separate queries.
                ADODB.Recordset rs = QSSession.ExecSQLRead(thisQS.Session, "SELECT ID, Code FROM ItemTax");
                System.Collections.Generic.Dictionary<int, string> rtn = new System.Collections.Generic.Dictionary<int, string>();
                while (!rs.EOF)
                {
                    rtn.Add((int)rs.Fields[0].Value, (string)rs.Fields[1].Value);
                    rs.MoveNext();
                }
                rs.Close();
                return rtn;
            }

        }
		

		#endregion
        #region Methods
        
        /// <summary>
        /// Builds a new wrapper on every call, and the lookup is done again each time.
        /// </summary>
        public QSItemTax GetEntry(int iItemTaxID)
        {
            return new QSItemTax(itemTaxes, iItemTaxID);
        }
		#endregion
    }
    #endregion

    /// <summary>
    /// Holds one item-tax object, either one that was handed in or one found by ID in a collection.
    /// </summary>
    public class QSItemTax
    {
        #region properties
        private object _itemTax;
        public object ItemTax
        {
            get
            {
                return _itemTax;
            }
        }
        #endregion
        #region constructors
        public QSItemTax(object Tax)
        {
            _itemTax = Tax;
        }
        
        public QSItemTax(object itemTaxes, int iID)
        {
            // Calls the collection's Find member with the ID and stores whatever comes back,
            // without checking it.
            this._itemTax = QSSession.Exec(itemTaxes, "Find", iID);
        }
        #endregion           
    }

    
    /// <summary>
    /// Wraps one reason-code object, either one taken as is or one found by its code in the
    /// session's ReasonCodes collection.
    /// </summary>
    public class QSTaxChangeReasonCode
    {
        #region Private
        private object _oTCRC;
        private QSSession thisQS;
        #endregion

        #region Properties
        public object oTCRC
        {
            get 
            {
                return _oTCRC;
            }
        }
        #endregion

        #region Constructors
        public QSTaxChangeReasonCode(object o)
        {
            // This constructor builds its own QSSession from the object's Session member rather
            // than taking one from the caller.
            object sess = QSSession.Get(o, "Session", null);
            thisQS = new QSSession(sess, "");
            _oTCRC = o;
        }

        public QSTaxChangeReasonCode(QSSession qs, string sReasonCode)
        {
            thisQS = qs;
            object oReasonCodes = QSSession.Get(thisQS.Session, "ReasonCodes", null);
            // Elements are read by 1-based index, so loop index i maps to element i + 1; with
            // Count 3, elements 1, 2 and 3 are read.
            int iReasonCodesCount = (int)QSSession.Get(oReasonCodes, "Count", null);

            object oFoundReasonCode = null;
            for (int i = 0; i < iReasonCodesCount; i++)
            {
                object o = QSSession.Get(oReasonCodes, "Element", i + 1); 
                string s = (string)QSSession.Get(o, "Code", null);
                // Plain string equality, so the match is case-sensitive, unlike the tender
                // lookups, and the first match wins.
                if (s == sReasonCode)
                {
                    oFoundReasonCode = o;
                    break;
                }
            }

            // If no code matches, _oTCRC stays null, and Code and Description then pass a null
            // object to QSSession.Get.
            _oTCRC = oFoundReasonCode;
        }
        #endregion  

        #region Public

        public string Code
        {
            get
            {
                return (string)QSSession.Get(_oTCRC, "Code", null);
            }
        }

        public string Description
        {
            get
            {
                return (string)QSSession.Get(_oTCRC, "Description", null);
            }
        }
        #endregion
    }




    /// <summary>
    /// Keeps the transaction's Tenders collection, whose entries are addressed from 1 to Count.
    /// </summary>
    public class QSTenders
    {
        #region Private
        public object tenders;
        private QSTransaction thisTrans;
        public QSSession thisQS;
        #endregion

        #region Properties
        public int Count
        {
            get
            {
                // Read again from the collection on each access, so the loops below re-query it on
                // every iteration.
                return (int)QSSession.Get(tenders, "Count", null);
            }
        }
        #endregion

        public QSTenders(QSTransaction qst)
        {
            thisTrans = qst;
            thisQS = qst.thisQS;
            tenders = QSSession.Get(qst.transaction, "Tenders", null);
        }

        #region Public
        /// <summary>
        /// index is 1-based, as in the loops below, and the QSTender constructor throws if that
        /// element has no descriptor.
        /// </summary>
        public QSTender GetEntry(int index)
        {
            return new QSTender(this, index);
        }

        /// <summary>
        /// Linear scan that compares codes after ToUpper, so case is ignored. Each tender's Code
        /// runs a database query, so a lookup costs up to Count queries. Returns null when nothing
        /// matches, and a null sCode throws on ToUpper.
        /// </summary>
        public QSTender GetTenderbyCode(string sCode)
        {
            QSTender rtn = null;
            for (int x = 1; x <= this.Count; x++)
            {
                QSTender tender = this.GetEntry(x);
                if (tender.Code.ToUpper() == sCode.ToUpper())
                {
                    rtn = tender;
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Same scan as GetTenderbyCode but on the cached descriptor's Description, which needs no
        /// database query.
        /// </summary>
        public QSTender GetTenderbyDescription(string sDesc)
        {
            QSTender rtn = null;
            for (int x = 1; x <= this.Count; x++)
            {
                QSTender tender = this.GetEntry(x);
                if (tender.Description.ToUpper() == sDesc.ToUpper())
                {
                    rtn = tender;
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Finds an existing tender with the code only to borrow its descriptor, then adds a new
        /// entry of that kind through the collection's Add and wraps the result. The loop stops
        /// right after the Add. When no tender has the code, nothing is added and null is returned.
        /// </summary>
        public QSTender AddNewTender(string sCode)
        {
            QSTender rtn = null;
            for (int x = 1; x <= this.Count; x++)
            {
                QSTender tender = this.GetEntry(x);
                if (tender.Code.ToUpper() == sCode.ToUpper())
                {
                    object o = QSSession.Exec(this.tenders, "Add", tender.descriptor);
                    rtn = new QSTender(this ,o);
                    break;
                }
            }
            return rtn;
        }
        #endregion
    }



    /// <summary>
    /// Wraps one tender line. Its descriptor is cached in tdesc at construction and backs TenderID,
    /// TenderType and Description, while the other properties read and write the tender object
    /// itself.
    /// </summary>
    public class QSTender
    {
        #region Private
        private QSTenders thisTenders;
        public QSSession thisQS;  
        #endregion
	
        #region Public
        public object otender;
		private object tdesc;
		#endregion
	
        #region Constructors
        /// <summary>
        /// Used for objects returned by Add; unlike the index constructor, it does not check for a
        /// missing descriptor.
        /// </summary>
        public QSTender(QSTenders qst, object tendObj)
		{
			thisTenders = qst;
			thisQS = qst.thisQS;
            this.otender = tendObj;
			tdesc = QSSession.Get(this.otender, "Descriptor", null);
		}
		public QSTender(QSTenders qst, int i)
		{
			thisTenders = qst;
			thisQS = qst.thisQS;
			// i is the collection's 1-based element index.
			this.otender = QSSession.Get(qst.tenders, "Element", i);
			tdesc = QSSession.Get(this.otender, "Descriptor", null);
			if (tdesc == null) 
			{
				throw new Exception("Invalid Tender Descriptor");
			}
				
		}
		#endregion

        #region Properties
        /// <summary>
        /// Unlike the cached tdesc, this is fetched again on every access.
        /// </summary>
        public object descriptor
        {
            get
            {
                return QSSession.Get(this.otender, "Descriptor", null);
            }
		}

        public bool Used
        {
            get
            {
                return (bool)QSSession.Get(this.otender, "Entered", null);
            }
        }
        public int TenderID
        {
			get
			{
				return (int)QSSession.Get(tdesc, "TenderID", null);
			}
		}
		public TenderTypeEnum TenderType
		{
			get
			{
                // The integer is cast without a range check, so a number not listed in
                // TenderTypeEnum becomes an unnamed enum value.
                return (TenderTypeEnum)((int)QSSession.Get(tdesc, "TenderType", null));
			}
		}
        /// <summary>
        /// Looks up the Tender table by the descriptor's TenderID with one query per access, and
        /// returns an empty string when no row matches.
        /// </summary>
        public string Code
        {
            get
            {
                string rtn = "";
                ADODB.Recordset rs = QSSession.ExecSQLRead(thisQS.Session,
                    "SELECT Code FROM Tender WHERE ID = " + this.TenderID.ToString());
                if (!rs.EOF)
                {
                    rtn = (string)rs.Fields[0].Value;
                }
                rs.Close();
                return rtn;
            }
        }
		public string Description
		{
			get
			{
				return (string)QSSession.Get(tdesc, "Description", null);
			}
		}
        /// <summary>
        /// Setters here and below write straight through to the tender object; no local copy is
        /// kept.
        /// </summary>
        public decimal AmountIn
        {
            get
            {
                return (decimal)QSSession.Get(this.otender, "AmountIn", null);
            }

            set
            {
                QSSession.Set(this.otender, "AmountIn", value);
            }
        }

        public decimal AmountOut
        {
            get
            {
                return (decimal)QSSession.Get(this.otender, "AmountOut", null);
            }

            set
            {
                QSSession.Set(this.otender, "AmountOut", value);
            }
        }
        public string AccountNumber
        {
            get 
            {
                return (string)QSSession.Get(this.otender, "AccountNumber", null);
            }

            set
            {
                QSSession.Set(this.otender, "AccountNumber", value);
            }
        }
        public string AccountExpiration
        {
            get
            {
                return (string)QSSession.Get(this.otender, "AccountExpiration", null);
            }

            set
            {
                QSSession.Set(this.otender, "AccountExpiration", value);
            }
        }
        public string AccountHolder
        {
            get
            {
                return (string)QSSession.Get(this.otender, "AccountHolder", null);
            }

            set
            {
                QSSession.Set(this.otender, "AccountHolder", value);
            }
        }
        #endregion
    }



    /// <summary>
    /// Wraps the session's Register object; reading Batch creates a new QSBatch each time.
    /// </summary>
    public class QSRegister
    {
        #region Public
        public QSSession thisQS;
        public object oregister;
        #endregion

        #region Constructors
        public QSRegister(QSSession qs)
        {
            thisQS = qs;
            oregister = QSSession.Get(qs.Session, "Register", null);
        }
        #endregion

        #region Properties
        public int Number
        {
            get
            {
                return (int)QSSession.Get(oregister, "Number", null);
            }
        }
        public int RegisterID
        {
            get
            {
                return (int)QSSession.Get(oregister, "ID", null);
            }
        }
        public QSBatch Batch
        {
            get
            {
                return new QSBatch(this);
            }
        }
        #endregion
    }

    public class QSCashier
    {
        #region Private
        private object ocashier;
        #endregion

        #region Public
        public QSSession thisQS;
        #endregion

        #region Constructors
        public QSCashier(QSSession qs)
        {
            thisQS = qs;
            ocashier = QSSession.Get(qs.Session, "Cashier", null);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The cashier Number is cast to string, whereas the register's Number is cast to int.
        /// </summary>
        public string Number
        {
            get
            {
                return (string)QSSession.Get(ocashier, "Number", null);
            }
        }
        public string Name
        {
            get
            {
                return (string)QSSession.Get(ocashier, "Name", null);
            }
        }
        public int CashierID
        {
            get
            {
                return (int)QSSession.Get(ocashier, "ID", null);
            }
        }
        /// <summary>
        /// The privilege is passed as its integer value, e.g. AdministratorRights as 16, and the
        /// result must unbox as bool.
        /// </summary>
        public bool HasPrivilege(CashierPrivilegeEnum cp)
        {
            return (bool)QSSession.Get(ocashier, "HasPrivilege", (int)cp);
        }
        public bool IsAdmin
        {
            get
            {
                return this.HasPrivilege(CashierPrivilegeEnum.AdministratorRights);
            }
        }

        public int SecurityLevel
        {
            get
            {
                // The value is unboxed as short and then widened to int, so the session must
                // supply a 16-bit value; any other boxed type throws InvalidCastException.
                return (short)QSSession.Get(ocashier, "SecurityLevel", null);
            }
        }
        #endregion

    }



    /// <summary>
    /// Wraps the Batch object of the register it is built from.
    /// </summary>
    public class QSBatch
    {
        #region Private
        private object obatch;
        #endregion

        #region Public
        public QSSession thisQS;
        #endregion

        #region Constructors
        public QSBatch(QSRegister qRegister)
        {
            thisQS = qRegister.thisQS;
            obatch = QSSession.Get(qRegister.oregister, "Batch", null);
        }
        #endregion

        #region Properties
        public int BatchNumber
        {
            get
            {
                return (int)QSSession.Get(obatch, "BatchNumber", null);
            }
        }
        #endregion
    }


    public enum RecallTypeEnum
    {
        recallNone = 0,
        RecallTransactionForReturn = 1,
        recallTransactionForRepost = 2,
        recallTransactionForVoid = 3,
        recallOrder = 4,
        recallTransactionOnHold = 5
    }



    /// <summary>
    /// These numbers go as integers to the cashier's HasPrivilege, so each must match the session's
    /// own privilege numbering; IsAdmin depends on AdministratorRights being 16.
    /// </summary>
    public enum CashierPrivilegeEnum
    {
        AccessCost = 0,
        AccessJournal = 1,
        AllowExitPOS = 2,
        AllowViewGraphs = 3,
        AllowXReports = 4,
        AllowTimeClockEdit = 5,
        AllowTimeClockViewOthers = 6,
        AllowOpeningAmountsEntry = 7,
        AllowClosingAmountsEntry = 8,
        ManagerRights = 9,
        AccessPricing = 10,
        AccessTaxing = 11,
        AllowNoSales = 12,
        AllowPayouts = 13,
        AllowHolds = 14,
        BlindCloseout = 15,
        AdministratorRights = 16,
        AllowZReports = 17,
        AllowTransactionEntryDeletion = 18,
        AllowViewAllCustomers = 19,
        AllowEmptyTransactions = 20,
        AllowEmployeeDiscounts = 21,
        AllowAborts = 22
    }

    /// <summary>
    /// TenderType casts the descriptor's integer to this enum, so these values must keep the
    /// numbers the session uses.
    /// </summary>
    public enum TenderTypeEnum
    {
        Account = 0,
        Cash = 1,
        Check = 2,
        CreditCard = 3,
        DebitCard = 4,
        ECCashCard = 5,
        FoodStamp = 6,
        Other = 7,
        Voucher = 8
    }

    /// <summary>
    /// Every member has an explicit value, so removing or reordering members does not renumber the
    /// rest.
    /// </summary>
    public enum TransactionTypeEnum
    {
        Zero = 0,
        Sales = 1,
        WorkOrder = 2,
        Quote = 3,
        BackOrder = 4,
        Layaway = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Ten = 10,
        Drop = 11,
        PayOut = 12,
        NoSale = 13,
        AbortedTransaction = 14,
        AccountPayment = 15,
        XReport = 16,
        ZReport = 17,
        ZZReport = 18,
        BlindCloseout = 19,
        AccountAdjustment = 20,
        FinanceCharge = 21
    }

}
