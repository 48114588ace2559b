// Stand-in for the POS host's automation objects (part of the host program stand-in): the
// transaction's entries and their items, item taxes, reason codes, and the customer with its home
// and ship-to addresses, with the members that QSRulesInterface calls on them late-bound.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace StoreOperations
{
    public class Entries
    {
        private readonly Transaction transaction;
        public readonly List<Entry> Lines = new List<Entry>();

        public Entries(Transaction t)
        {
            transaction = t;
        }

        public int Count { get { return Lines.Count; } }

        [IndexerName("Element")]
        public Entry this[int iIndex] { get { return Lines[iIndex - 1]; } }

        /// <summary>
        /// Adds an item found by ID, or by lookup code when the ID is 0. A price of 0 keeps the
        /// item's own price. Numbers come as the caller's numeric types and are converted.
        /// </summary>
        public Entry Add(int iItemID, string sLookupCode, object oQuantityPurchased, object oQuantityOnOrder, bool bReserved, object oPrice, string sSerial1, string sSerial2, bool bReserved2)
        {
            DataTable t = iItemID != 0
                ? transaction.session.Database.Execute("SELECT * FROM Item WHERE ID = @ID", "@ID", iItemID)
                : transaction.session.Database.Execute("SELECT * FROM Item WHERE ItemLookupCode = @C", "@C", sLookupCode);
            if (t.Rows.Count == 0) throw new ArgumentException("Item not found: " + (iItemID != 0 ? iItemID.ToString() : sLookupCode));
            Item item = new Item(transaction.session.Database, t.Rows[0]);
            decimal dPrice = Convert.ToDecimal(oPrice, CultureInfo.InvariantCulture);
            Entry e = new Entry(item, dPrice == 0 ? item.Price : dPrice,
                Convert.ToDouble(oQuantityPurchased, CultureInfo.InvariantCulture), Convert.ToDouble(oQuantityOnOrder, CultureInfo.InvariantCulture));
            Lines.Add(e);
            return e;
        }
    }

    public class Entry
    {
        public Entry(Item item, decimal dPrice, double dPurchased, double dOnOrder)
        {
            Item = item;
            Price = dPrice;
            QuantityPurchased = dPurchased;
            QuantityOnOrder = dOnOrder;
            Tax = item.Taxes;
            Comment = "";
        }

        public Item Item { get; private set; }
        public decimal Price { get; private set; }
        public double QuantityPurchased { get; private set; }
        public double QuantityOnOrder { get; private set; }
        public double Quantity { get { return QuantityOnOrder != 0 ? QuantityOnOrder : QuantityPurchased; } }
        public double QuantityRTD { get { return 0; } }
        public int PostID { get { return 0; } }
        public string Comment { get; set; }
        public ItemTax Tax { get; private set; }
        public object TaxChangeReasonCode { get; set; }
        public Entry TagBehindEntry { get { return null; } }

        public void SetPrice(decimal dPrice, bool bOverride, bool bSilent)
        {
            Price = dPrice;
        }

        public void SetQuantityPurchased(double dQuantity)
        {
            QuantityPurchased = dQuantity;
        }

        public void SetQuantityOnOrder(double dQuantity)
        {
            QuantityOnOrder = dQuantity;
        }

        public void SetItemTax(object oTax)
        {
            Tax = (ItemTax)oTax;
        }
    }

    public class Item
    {
        private readonly StoreDatabase db;
        private readonly DataRow row;

        public Item(StoreDatabase database, DataRow r)
        {
            db = database;
            row = r;
        }

        public int ID { get { return (int)row["ID"]; } }
        public string ItemLookupCode { get { return (string)row["ItemLookupCode"]; } }
        public string Description { get { return (string)row["Description"]; } }
        public string SubDescription1 { get { return (string)row["SubDescription1"]; } }
        public string SubDescription2 { get { return (string)row["SubDescription2"]; } }
        public string SubDescription3 { get { return (string)row["SubDescription3"]; } }
        public string ExtendedDescription { get { return (string)row["ExtendedDescription"]; } }
        public decimal Price { get { return (decimal)row["Price"]; } }
        public decimal MSRP { get { return (decimal)row["MSRP"]; } }
        public int TaxId { get { return (int)row["TaxID"]; } }
        public bool FoodStampable { get { return (bool)row["FoodStampable"]; } }
        public double Weight { get { return (double)row["Weight"]; } }
        public ItemTax Taxes { get { return new ItemTaxes(db).Find(TaxId); } }
    }

    public class ItemTaxes
    {
        private readonly StoreDatabase db;

        public ItemTaxes(StoreDatabase database)
        {
            db = database;
        }

        /// <summary>The item tax with that ID, or null when there is none.</summary>
        public ItemTax Find(int iID)
        {
            DataTable t = db.Execute("SELECT ID, Code, [Description], Percentage FROM ItemTax WHERE ID = @ID", "@ID", iID);
            return t.Rows.Count == 0 ? null : new ItemTax(t.Rows[0]);
        }
    }

    public class ItemTax
    {
        public ItemTax(DataRow r)
        {
            ID = (int)r["ID"];
            Code = (string)r["Code"];
            Description = (string)r["Description"];
            Percentage = (decimal)r["Percentage"];
        }

        public int ID { get; private set; }
        public string Code { get; private set; }
        public string Description { get; private set; }
        public decimal Percentage { get; private set; }
    }

    public class ReasonCodes
    {
        private readonly List<ReasonCode> codes;

        public ReasonCodes(Session s)
        {
            codes = s.Database.Execute("SELECT Code, [Description] FROM ReasonCode ORDER BY ID").Rows.Cast<DataRow>()
                .Select(r => new ReasonCode(s, (string)r["Code"], (string)r["Description"])).ToList();
        }

        public int Count { get { return codes.Count; } }

        [IndexerName("Element")]
        public ReasonCode this[int iIndex] { get { return codes[iIndex - 1]; } }
    }

    public class ReasonCode
    {
        public ReasonCode(Session s, string sCode, string sDescription)
        {
            Session = s;
            Code = sCode;
            Description = sDescription;
        }

        public Session Session { get; private set; }
        public string Code { get; private set; }
        public string Description { get; private set; }
    }

    /// <summary>The transaction's customer as loaded from its row; ID 0 when none is attached.</summary>
    public class Customer
    {
        private readonly DataRow row;
        private readonly Transaction transaction;

        public Customer(Transaction t, DataRow r)
        {
            transaction = t;
            row = r;
            if (r == null) return;
            HomeAddress = new Address(r, Name);
            DataTable ship = t.session.Database.Execute("SELECT * FROM ShipTo WHERE ID = @ID", "@ID", ShipToID);
            if (ship.Rows.Count > 0) ShipToAddress = new Address(ship.Rows[0], (string)ship.Rows[0]["Name"]);
        }

        private object Value(string sColumn)
        {
            return row == null ? null : row[sColumn] is DBNull ? null : row[sColumn];
        }

        public Session Session { get { return transaction.session; } }
        public int ID { get { return row == null ? 0 : (int)row["ID"]; } }
        public int ShipToID { get { return row == null || row["PrimaryShipToID"] is DBNull ? 0 : (int)row["PrimaryShipToID"]; } }
        public string AccountNumber { get { return (string)Value("AccountNumber"); } }
        public string FirstName { get { return (string)Value("FirstName"); } }
        public string LastName { get { return (string)Value("LastName"); } }
        public string Name { get { return (FirstName + " " + LastName).Trim(); } }
        public string EmailAddress { get { return (string)Value("EmailAddress"); } }
        public Address HomeAddress { get; private set; }
        public Address ShipToAddress { get; private set; }

        public string CustomText1 { get { return (string)Value("CustomText1"); } }
        public string CustomText2 { get { return (string)Value("CustomText2"); } }
        public string CustomText3 { get { return (string)Value("CustomText3"); } }
        public string CustomText4 { get { return (string)Value("CustomText4"); } }
        public string CustomText5 { get { return (string)Value("CustomText5"); } }
        public double CustomNumber1 { get { return (double)Value("CustomNumber1"); } }
        public double CustomNumber2 { get { return (double)Value("CustomNumber2"); } }
        public double CustomNumber3 { get { return (double)Value("CustomNumber3"); } }
        public double CustomNumber4 { get { return (double)Value("CustomNumber4"); } }
        public double CustomNumber5 { get { return (double)Value("CustomNumber5"); } }
        public DateTime CustomDate1 { get { return (DateTime)Value("CustomDate1"); } }
        public DateTime CustomDate2 { get { return (DateTime)Value("CustomDate2"); } }
        public DateTime CustomDate3 { get { return (DateTime)Value("CustomDate3"); } }
        public DateTime CustomDate4 { get { return (DateTime)Value("CustomDate4"); } }
        public DateTime CustomDate5 { get { return (DateTime)Value("CustomDate5"); } }
    }

    /// <summary>A home address (the Customer row) or a ship-to address (a ShipTo row).</summary>
    public class Address
    {
        private readonly DataRow row;

        public Address(DataRow r, string sName)
        {
            row = r;
            Name = sName;
        }

        private string Text(string sColumn)
        {
            return !row.Table.Columns.Contains(sColumn) || row[sColumn] is DBNull ? "" : (string)row[sColumn];
        }

        public string Name { get; private set; }
        public string Title { get { return Text("Title"); } }
        public string Company { get { return Text("Company"); } }
        public string StreetAddress { get { return Text("Address"); } }
        public string StreetAddress2 { get { return Text("Address2"); } }
        public string City { get { return Text("City"); } }
        public string State { get { return Text("State"); } }
        public string Zip { get { return Text("Zip"); } }
        public string Country { get { return Text("Country"); } }
        public string PhoneNumber { get { return Text("PhoneNumber"); } }
        public string FaxNumber { get { return Text("FaxNumber"); } }
        public string EmailAddress { get { return Text("EmailAddress"); } }
    }
}
