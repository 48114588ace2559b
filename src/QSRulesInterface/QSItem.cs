using System;
using ADODB;

namespace QSRulesInterface
{
    /// <summary>
    /// Read-only view of the item behind one transaction entry. The item object is fetched once at
    /// construction.
    /// </summary>
    public class QSItem
    {
        public Object item;

        private QSTransactionEntry thisTE;

        private QSSession thisQS;

        //constructor to associate the item with a transaction entry
        public QSItem(QSTransactionEntry qste)
        {
            thisTE = qste;
	        thisQS = qste.thisQS;
            // Captured once. If the entry's item is later replaced, this wrapper still points at
            // the old item.
            item = QSSession.Get(qste.transactionEntry, "Item",null);
        }

        /// <summary>
        /// Returns the first sub-description field. This field is typically used for item components such as flavors, sizes, suffixes, etc.
        /// </summary>
        public string SubDescription1
        {
            get { return ((string)QSSession.Get(item, "SubDescription1",null)); }
        }

        /// <summary>
        /// Returns the second sub-description field. This field is typically used for item components such as flavors, sizes, suffixes, etc.
        /// </summary>
        public string SubDescription2
        {
            get { return ((string)QSSession.Get(item, "SubDescription2",null)); }
        }

        /// <summary>
        /// Returns the third sub-description field. This field is typically used for item components such as flavors, sizes, suffixes, etc.
        /// </summary>
        public string SubDescription3
        {
            get { return ((string)QSSession.Get(item, "SubDescription3",null)); }
        }

        /// <summary>
        /// Returns the full description field. This field is typically used for detailed attributes about the item, and not directly for the item name (For example, specs, serial number, etc).
        /// </summary>
        public string ExtendedDescription
        {
            get { return ((string)QSSession.Get(item, "ExtendedDescription",null)); }
        }

        /// <summary>
        /// Returns the short description field. This field is typically used for the item name.
        /// </summary>
        public string Description
        {
            get { return ((string)QSSession.Get(item, "Description",null)); }
        }
        
        /// <summary>
        /// Returns the manufacturer set retail price of the item. This field is not normally used.
        /// </summary>
        public decimal MSRP
        {
            get { return ((decimal)QSSession.Get(item, "MSRP",null)); }
        }

        /// <summary>
        /// Returns the price of the item. This is the price normally charged when the item is sold.
        /// </summary>
        public decimal Price
        {
            get { return ((decimal)QSSession.Get(item, "Price",null)); }
        }

        /// <summary>
        /// Returns the ID of the tax group in QuickServe the item belongs to as AN INTEGER. This is not the tax status. This cannot be set.
        /// </summary>
        public int TaxID
        {
            // The register's property is spelled "TaxId". It is the tax group's ID, not the
            // entry's tax status, which lives in Taxes.
            get { return ((int)QSSession.Get(item, "TaxId",null)); }
        }

        /// <summary>
        /// Returns the item lookup code (SKU) as entered into the POS system (Not Arts and Rules); can be used to access this product within QuickServe.
        /// </summary>
        public string ItemLookupCode
        {
            get { return ((string)QSSession.Get(item, "ItemLookupCode",null)); }
        }
        
        /// <summary>
        /// Gets the tax exemption of the item entry. This property cannot be set. 
        /// </summary>
        public QSItemTax Taxes
        {
            // Each call wraps a fresh "Taxes" object fetched from the item.
            get { return new QSItemTax(QSSession.Get(item,"Taxes",null)); }
        }

        /// <summary>
        /// Returns a boolean indicating whether or not an item can be purchased with food stamps.
        /// </summary>
        public Boolean FoodStampable
        {
            get { return ((bool)QSSession.Get(item, "FoodStampable",null)); }
        }

        /// <summary>
        /// Returns the weight of an item.
        /// </summary>
        public double Weight
        {
            get { return ((double)QSSession.Get(item, "Weight",null)); }
        }

        /// <summary>
        /// Returns the integer representing the SQL ID of the item.
        /// </summary>
        public int ItemID
        {
            // The same ID that AddEntry(int, ...) accepts.
            get { return ((int)QSSession.Get(item, "ID",null)); }
        }

    }
}
