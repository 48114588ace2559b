using System;
using ADODB;

namespace QSRulesInterface
{
    /// <summary>
    /// Wraps the register's entry collection for one transaction. Every member forwards to the
    /// underlying COM object through QSSession, so results reflect the live sale, not a snapshot.
    /// </summary>
    public class QSTransactionEntries
    {
        public Object transactionEntries;

        public QSTransaction thisTrans;

        public QSSession thisQS;

        public QSTransactionEntries(QSTransaction qst)
        {
            thisTrans = qst;
            thisQS = qst.thisQS;
            // Resolved once at construction. Entries added later are still reached through this
            // same collection object.
            transactionEntries = QSSession.Get(qst.transaction, "Entries",null);
        }

        /// <summary>
        /// Returns the number of entries in the transaction.
        /// </summary>
        public int Count
        {
            // Read from the register on every call, so it changes as entries are added.
            get { return ((int)QSSession.Get(transactionEntries, "Count",null)); }
        }

        /// <summary>
        /// Returns the entry using a one-based index.
        /// </summary>
        public QSTransactionEntry GetEntry(int index)
        {
            // No range check here. The index goes straight to the register's "Element" lookup,
            // which is one-based, so 0 or a value past Count is left to the register to reject.
            return new QSTransactionEntry(this, index);
        }

        /// <summary>
        /// Adds an item to the transaction by the item's internal quickserve ID, and the price the item will be sold for.
        /// </summary>
        /// <param name="iID">Integer representing the SQL ID of the item sold. 0 if you want to look up by copy and pasting the item lookup code</param>
        /// <param name="dPrice">The price the item was sold for</param>
        /// <param name="dQty">Value from 0-1 representing the percentage of the item that was sold</param>
        public QSTransactionEntry AddEntry(int iID, decimal dPrice, double dQty = 1d)
        {
            object newEntry;
            // On order-type transactions the quantity goes in the fourth "Add" argument (on
            // order), with the third (purchased) set to 0. Every other type swaps the two. Keep
            // this split in step with the Quantity setter on QSTransactionEntry.
            switch (thisTrans.TransactionType)
            {
                case TransactionTypeEnum.WorkOrder:
                case TransactionTypeEnum.Layaway:
                case TransactionTypeEnum.Quote:
                case TransactionTypeEnum.BackOrder:
                    // An iID of 0 with an empty lookup code gives the register nothing to find the
                    // item by. Use the string overload to add by lookup code.
                    newEntry = QSSession.Exec(transactionEntries, "Add", iID, "", 0, dQty, false, dPrice, "", "", false);
                    break;
                default:
                    newEntry = QSSession.Exec(transactionEntries, "Add", iID, "", dQty, 0, false, dPrice, "", "", false);
                    break;
            }
            
            // The price is passed to "Add" and then set again with "SetPrice", so the line ends up
            // at dPrice even if "Add" applied the item's own price.
            QSSession.Exec(newEntry, "SetPrice", dPrice, false, true);
            return new QSTransactionEntry(this, newEntry);
        }

        /// <summary>
        /// Adds an item to the transaction by the item's internal quickserve lookup code, and the price the item will be sold for.
        /// </summary>
        /// <param name="sILC">The item lookup code of the item sold</param>
        /// <param name="dPrice">The price the item was sold for</param>
        /// <param name="dQty">Value from 0-1 representing the percentage of the item that was sold</param>
        public QSTransactionEntry AddEntry(string sILC, decimal dPrice, double dQty = 1d)
        {
            object newEntry;
            switch (thisTrans.TransactionType)
            {
                case TransactionTypeEnum.WorkOrder:
                case TransactionTypeEnum.Layaway:
                case TransactionTypeEnum.Quote:
                case TransactionTypeEnum.BackOrder:
                    newEntry = QSSession.Exec(transactionEntries, "Add", 0, sILC, 0, dQty, false, dPrice, "", "", false);
                    break;
                default:
                    newEntry = QSSession.Exec(transactionEntries, "Add", 0, sILC, dQty, 0, false, dPrice, "", "", false);
                    break;
            }

            // Re-applies dPrice after adding, for the same reason as the ID overload.
            QSSession.Exec(newEntry, "SetPrice", dPrice, false, true);
            return new QSTransactionEntry(this, newEntry);
        }

        //override methods for add with default prices

        /// <summary>
        /// Adds an item to the transaction by the item's internal quickserve ID.
        /// </summary>
        /// <param name="iID">Integer representing the SQL ID of the item sold. 0 if you want to look up by copy and pasting the item lookup code</param>
        /// <param name="dQty">Value from 0-1 representing the percentage of the item that was sold</param>
        public QSTransactionEntry AddEntry(int iID, double dQty = 1d)
        {
            object newEntry;
            switch (thisTrans.TransactionType)
            {
                case TransactionTypeEnum.WorkOrder:
                case TransactionTypeEnum.Layaway:
                case TransactionTypeEnum.Quote:
                case TransactionTypeEnum.BackOrder:
                    // A price argument of 0 with no later "SetPrice" call leaves pricing to the
                    // register's default for the item.
                    newEntry = QSSession.Exec(transactionEntries, "Add", iID, "", 0, dQty, false, 0, "", "", false);
                    break;
                default:
                    newEntry = QSSession.Exec(transactionEntries, "Add", iID, "", dQty, 0, false, 0, "", "", false);
                    break;
            }

            return new QSTransactionEntry(this, newEntry);
        }

        /// <summary>
        /// Adds an item to the transaction by the item's internal quickserve lookup code, using the default price of the item.
        /// </summary>
        /// <param name="sILC">The item lookup code of the item sold</param>
        /// <param name="dQty">Value from 0-1 representing the percentage of the item that was sold</param>
        public QSTransactionEntry AddEntry(string sILC, double dQty = 1d)
        {
            object newEntry;
            switch (thisTrans.TransactionType)
            {
                case TransactionTypeEnum.WorkOrder:
                case TransactionTypeEnum.Layaway:
                case TransactionTypeEnum.Quote:
                case TransactionTypeEnum.BackOrder:
                    newEntry = QSSession.Exec(transactionEntries, "Add", 0, sILC, 0, dQty, false, 0, "", "", false);
        
                    break;
                default:
                    newEntry = QSSession.Exec(transactionEntries, "Add", 0, sILC, dQty, 0, false, 0, "", "", false);
        
                    break;
            }

            return new QSTransactionEntry(this, newEntry);
        }

    }
}
