using ADODB;

namespace QSRulesInterface
{
    /// <summary>
    /// One line of the sale. It holds the register's entry object plus the collection it belongs
    /// to, which the Quantity setter needs to learn the transaction type.
    /// </summary>
    public class QSTransactionEntry
    {
        private QSTransactionEntries thisTEs;

        public QSSession thisQS;

        public object transactionEntry;

        public QSTransactionEntry(QSTransactionEntries qstes, object transEntry)
        {
            thisTEs = qstes;
            thisQS = qstes.thisQS;
            transactionEntry = transEntry;
        }

        /// <summary>
        /// Looks the entry up by one-based position.
        /// </summary>
        public QSTransactionEntry(QSTransactionEntries qstes, int i)
        {
            thisTEs = qstes;
            thisQS = qstes.thisQS;
            transactionEntry = QSSession.Get(qstes.transactionEntries, "Element",i);
        }

	    /// <summary>
	    /// Gets the price of the transaction entry, or sets the price.
	    /// </summary>
        public decimal Price
        {
            get { return ((decimal)QSSession.Get(transactionEntry, "Price",null)); }
            // The two trailing flags match those AddEntry passes to "SetPrice".
            set { QSSession.Exec(transactionEntry, "SetPrice", value, false, true); }
        }

        /// <summary>
        /// Gets the Post ID of the transaction entry. A Post ID of 0 means it has never been posted in the database, which means it will not have an ID.
        /// </summary>
        public int PostID
        {
            // 0 means the entry has not yet been posted to the database.
            get { return ((int)QSSession.Get(transactionEntry, "PostID",null)); }
        }

        /// <summary>
        /// Gets the number of units ready to deliver.
        /// </summary>
        public double QuantityRTD
        {
            get { return ((double)QSSession.Get(transactionEntry, "QuantityRTD",null)); }
        }

        /// <summary>
        /// Gets and sets the number of units on order. Used for back orders, layaways, quotes, and work orders.
        /// </summary>
        public double QuantityOnOrder
        {
            get { return ((double)QSSession.Get(transactionEntry, "QuantityOnOrder",null)); }
            set { QSSession.Exec(transactionEntry, "SetQuantityOnOrder", value); }
        }

        /// <summary>
        /// Gets the number of units that have been purchased. Used for normal sales and returns.
        /// </summary>
        public double QuantityPurchased
        {
            get { return ((double)QSSession.Get(transactionEntry, "QuantityPurchased",null)); }
            set{QSSession.Exec(transactionEntry, "SetQuantityPurchased", value); }
        }

        /// <summary>
        /// Returns the number of units purchased or on order, whichever is applicable.
        /// </summary>
        public double Quantity
        {
            // The getter asks the register, which picks purchased or on-order by itself. The
            // setter has to choose explicitly from the transaction type.
            get { return ((double)QSSession.Get(transactionEntry, "Quantity",null)); }
            set
            {
                // The order types must match the list in AddEntry. If an order type were missing
                // here, its quantity would be written to the purchased field instead.
                switch (thisTEs.thisTrans.TransactionType)
                {
                    case TransactionTypeEnum.WorkOrder:
                    case TransactionTypeEnum.Layaway:
                    case TransactionTypeEnum.Quote:
                    case TransactionTypeEnum.BackOrder:
                        QSSession.Exec(transactionEntry, "SetQuantityOnOrder", value);
                        break;
                    default:
                        QSSession.Exec(transactionEntry, "SetQuantityPurchased", value);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the item in the transaction entry.
        /// </summary>
        public QSItem Item
        {
            // Builds a new wrapper on every access, so repeated reads each go back to the
            // register.
            get { return new QSItem(this); }
        }

        /// <summary>
        /// Gets and sets the comment related to the transaction entry.
        /// </summary>
        public string Comment
        {
            get { return ((string)QSSession.Get(transactionEntry, "Comment",null)); }
            set { QSSession.Set(transactionEntry, "Comment", value); }
        }
        public void SetItemTax(QSItemTax qItemTax)
        {
            QSSession.Exec(transactionEntry, "SetItemTax", qItemTax.ItemTax);
        }

        public void SetTaxChangeReasonCode(QSTaxChangeReasonCode qtCRC)
        {
            // TaxChangeReasonCode is a property, set as the string overload below sets it.
            QSSession.Set(transactionEntry, "TaxChangeReasonCode", qtCRC.oTCRC);
        }

        public void SetTaxChangeReasonCode(string sReasonCode)
        {
            QSTaxChangeReasonCode qtReasonCode = new QSTaxChangeReasonCode(thisQS, sReasonCode);
            QSSession.Set(transactionEntry, "TaxChangeReasonCode", qtReasonCode.oTCRC);
        }


        /// <summary>
        /// Gets and sets the tax status of the transaction entry. Tax status determines whether a transaction entry is taxable and if so, what tax group it belongs to.
        /// </summary>
        public QSItemTax Taxes
        {
            // Reads the tax status from the entry's item, while the setter writes it on the entry
            // itself. A value set here may therefore not be what a later get returns.
            get { return Item.Taxes; }
            set { QSSession.Exec(transactionEntry, "SetItemTax", value.ItemTax); }
        }
        
        /// <summary>
        /// Returns the preceding tag behind entry if applicable.
        /// </summary>
        public QSTransactionEntry TagBehindEntry
        {
            get {
                object oTE = QSSession.Get(transactionEntry, "TagBehindEntry", null);

                // Returns null when the register reports no tag-behind entry.
                if (oTE == null)
                    return null;

                return new QSTransactionEntry(thisTEs, oTE);
            }
        }


    }
}
