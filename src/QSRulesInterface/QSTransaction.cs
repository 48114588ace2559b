/*
 * Wraps the session's current host transaction and exposes totals, flags and text fields that are
 * read or written by name through QSSession's reflection helpers. The constructor also copies
 * every entry into TransEntries. Entries, Tenders, ItemTaxes and Customer build fresh wrappers on
 * each access, so TransEntries can fall behind later changes. RecentlyAddedEntries walks back from
 * the last entry while entries carry a TagBehindEntry and returns that run in index order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QSRulesInterface
{
    public class QSTransaction
    {
        public Object transaction;
        public QSSession thisQS;

        /// <summary>
        /// Filled once by the constructor and never refreshed.
        /// </summary>
        public List<QSTransactionEntry> TransEntries;

        public QSTransaction(QSSession qs)
        {
            thisQS = qs;
            transaction = QSSession.Get(qs.Session, "Transaction", null);

            QSTransactionEntries e = new QSTransactionEntries(this);
            TransEntries = new List<QSTransactionEntry>();
            // GetEntry is called with 1 through Count, so host indexes start at 1 while the list
            // starts at 0.
            for (int i = 0; i < e.Count ; i++)
            {
                QSTransactionEntry c = e.GetEntry(i + 1);
                TransEntries.Add(c);
            }
        }

        public int TransactionNumber
        {
            get
            {
                int i = 0;
                try
                {
                    // The host value is cast to double and then rounded to int. Any failure, such
                    // as null or another boxed type, leaves the result at 0 instead of throwing.
                    i = Convert.ToInt32((double)QSSession.Get(transaction,
                    "TransactionNumber", null));
                }
                catch
                {
                }
                return i;
            }
        }

        public decimal TotalPurchased
        {
            get
            {
                return (decimal)QSSession.Get(transaction,
                "TotalPurchased", null);
            }
        }

        public bool ReturnMode
        {
            get
            {
                return (bool)QSSession.Get(transaction, "ReturnMode", null);
            }
        }
        public RecallTypeEnum RecallType
        {
            get
            {
                return (RecallTypeEnum)(int)QSSession.Get(transaction, "RecallType", null);
            }
        }
        public QSRulesInterface.QSTenders Tenders
        {
            get
            {
                return new QSRulesInterface.QSTenders(this);
            }
        }
        public decimal SalesTax
        {
            get
            {
                return (decimal)QSSession.Get(transaction, "SalesTax", null);
            }
        }
        public decimal SubTotal
        {
            get
            {
                return (decimal)QSSession.Get(transaction, "Subtotal", null);
            }
        }
        public decimal Total
        {
            get
            {
                return (decimal)QSSession.Get(transaction, "Total", null);
            }
        }
        public decimal TotalDue
        {
            get
            {
                return (decimal)QSSession.Get(transaction, "TotalDue", null);
            }
        }

        public QSRulesInterface.QSItemTaxes ItemTaxes
        {
            get
            {
                return new QSRulesInterface.QSItemTaxes(this);
            }
        }

        public int RecallID
        {
            get
            {
                return (int)QSSession.Get(transaction, "RecallID", null);
            }
        }
        public int OrderID
        {
            get
            {
                return (int)QSSession.Get(transaction, "OrderID", null);
            }
        }

        public QSRulesInterface.QSTransactionEntries Entries
        {
            get
            {
                return new QSRulesInterface.QSTransactionEntries(this);
            }
        }

        public QSRulesInterface.QSCustomer Customer
        {
            get
            {
                return new QSRulesInterface.QSCustomer(this);
            }
            set
            {

            }
        }

        public QSRulesInterface.TransactionTypeEnum TransactionType
        {
            get
            {
                return (QSRulesInterface.TransactionTypeEnum)(int)QSSession.Get(transaction, "TransactionType", null);
            }
            set
            {

                // Changes the type through the host's SetTransactionType method rather than by
                // setting a property, passing the enum's int value.
                QSSession.Exec(transaction, "SetTransactionType", new object[] { (int)value });
            }
        }
        public string Comment
        {
            get
            {
                return (string)QSSession.Get(transaction, "Comment", null);
            }
            set
            {
                QSSession.Set(transaction, "Comment", new object[] { value });
            }
        }
        public string ReferenceNumber
        {
            get
            {
                return (string)QSSession.Get(transaction, "ReferenceNumber", null);
            }
            set
            {
                QSSession.Set(transaction, "ReferenceNumber", new object[] { value });
            }
        }

        public int SetPayout(decimal dValue, string sComment, string sRecipient)
        {
            // Returns the host method's result unboxed to int.
            return (int)QSSession.Exec(transaction, "SetPayout", new object[] { dValue, sComment, sRecipient });
        }

        public DateTime TransactionTime
        {
            get
            {
                Object t = QSSession.Get(transaction, "TransactionTime", null);
                // Null from the host falls back to the current local time.
                if (t != null)
                    return (DateTime)t;
                else
                    return DateTime.Now;
            }
        }

        public QSRulesInterface.QSTransactionEntry JustAddedEntry
        {
            get
            {
                // Returns the lowest-indexed entry of the run that ends at the last entry; when
                // the last entry has no TagBehindEntry, this is the last entry itself.
                return RecentlyAddedEntries[0];
            }
        }

        /// <summary>
        /// Depth counter shared by the recursive GetTagBehinds calls; each level uses it to pick
        /// the entry that many places before the last, so it must be reset before every walk.
        /// </summary>
        private int TagAlongCount = 0;
        public List<QSRulesInterface.QSTransactionEntry> RecentlyAddedEntries
        {
            get
            {
                // Index Count is the last entry, because indexes start at 1.
                QSRulesInterface.QSTransactionEntry te = Entries.GetEntry(Entries.Count);
                TagAlongCount = 0;
                List<QSRulesInterface.QSTransactionEntry> te_list = GetTagBehinds(te);
                return te_list;
            }
        }
        /// <summary>
        /// Each level increments TagAlongCount. If the current entry has a TagBehindEntry and
        /// earlier entries remain, it recurses on entry Count minus TagAlongCount, then appends the
        /// current entry. Example: with 5 entries, where entries 5 and 4 have a TagBehindEntry and
        /// entry 3 has none, the result is [3, 4, 5].
        /// </summary>
        List<QSRulesInterface.QSTransactionEntry> GetTagBehinds(QSRulesInterface.QSTransactionEntry entry)
        {
            List<QSRulesInterface.QSTransactionEntry> tag_behinds = new List<QSRulesInterface.QSTransactionEntry>();
            QSRulesInterface.QSTransactionEntry te2 = entry.TagBehindEntry;
            TagAlongCount++;
            // The Count > TagAlongCount test stops the walk at entry 1.
            if (te2 != null && Entries.Count > TagAlongCount)
            {
                QSRulesInterface.QSTransactionEntry te3 = Entries.GetEntry(Entries.Count - TagAlongCount);
                tag_behinds = GetTagBehinds(te3);
            }
            // Appending after the recursive call puts earlier entries first.
            tag_behinds.Add(entry);
            return tag_behinds;
        }
    }

}
