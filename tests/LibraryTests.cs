using System;
using System.Collections.Generic;
using System.Linq;
using QSRulesInterface;
using StoreOperations;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 20 to 28: QSRulesInterface over the POS host stand-in's session and store.</summary>
    public class LibraryTests
    {
        readonly Pos pos = new Pos();
        QSSession Qs { get { return new QSSession(pos.Session, "Settings"); } }

        [Fact]
        public void SettingsAreSharedPerRegisterAndMultiValued()
        {
            QSSession qs = Qs;
            qs.SetSetting("Servers", "a");
            qs.SetSetting("Servers", "b");
            qs.SetRSetting("Port", "9000");
            Assert.Equal("b", qs.GetSetting("Servers"));
            Assert.Equal("9000", qs.GetRSetting("Port"));
            Assert.Equal("", qs.GetRSetting("Servers"));
            qs.AddSetting("Lane", "1");
            qs.AddSetting("Lane", "2");
            qs.AddSetting("Lane", new string('x', 600));
            Assert.Equal(new[] { "1", "2", new string('x', 512) }, qs.GetSettings("Lane"));
            qs.DeleteSetting("Lane", "1");
            Assert.Equal(2, qs.GetSettings("Lane").Count);
            qs.DeleteSettings("Lane");
            Assert.Empty(qs.GetSettings("Lane"));
            Assert.Equal("", new QSSession(pos.Session).GetSetting("Servers"));
        }

        [Fact]
        public void SessionRunsSqlKeepsVariablesLogsInAndRecalls()
        {
            QSSession qs = Qs;
            qs.SQLCommand = "UPDATE Tender SET [Description] = 'Card' WHERE Code = 'MPS-VS'";
            qs.ExecSQLQuery();
            qs.SQLCommand = "SELECT [Description] FROM Tender WHERE Code = 'mps-vs'";
            ADODB.Recordset rs = qs.ExecSQLRead();
            Assert.Equal("Card", rs.Fields[0].Value);
            Assert.Equal("", qs.SQLCommand);
            Assert.Null(qs.ExecSQLRead());

            qs.SetVariable(4, "note");
            Assert.Equal("note", qs.GetVariable(4));
            Assert.False(qs.LogIn("2", "wrong"));
            Assert.True(qs.LogIn("2", "clerk"));
            Assert.Equal("Clerk", qs.Cashier.Name);
            qs.LogOut();
            Assert.Null(pos.Session.Cashier);

            pos.Session.LogIn("1", null, false);
            pos.Enter("CASH", 5m);
            pos.Session.Commit();
            qs.RecallTransaction(RecallTypeEnum.RecallTransactionForReturn, 1);
            QSTransaction t = qs.Transaction;
            Assert.Equal(RecallTypeEnum.RecallTransactionForReturn, t.RecallType);
            Assert.Equal(1, t.RecallID);
            Assert.True(t.ReturnMode);
            Assert.Equal(5m, t.Tenders.GetTenderbyCode("CASH").AmountOut);
        }

        [Fact]
        public void CashierRegisterBatchAndStoreConfiguration()
        {
            QSSession qs = Qs;
            Assert.Equal("1", qs.Cashier.Number);
            Assert.Equal(1, qs.Cashier.CashierID);
            Assert.True(qs.Cashier.IsAdmin);
            Assert.Equal(10, qs.Cashier.SecurityLevel);
            Assert.Equal(1, qs.Register.Number);
            Assert.Equal(1, qs.Register.RegisterID);
            Assert.Equal(1, qs.Register.Batch.BatchNumber);
            Assert.Equal("Corner Store", qs.Configuration.storeName);
            Assert.Equal("62701", qs.Configuration.storeZip);
            Assert.Equal(1, qs.Configuration.storeID);
            QSCashier clerk = new QSSession(pos.Next("2").Session).Cashier;
            Assert.False(clerk.IsAdmin);
            Assert.True(clerk.HasPrivilege(CashierPrivilegeEnum.AllowExitPOS));
        }

        [Fact]
        public void TransactionTotalsTypeTextPayoutAndTime()
        {
            QSSession qs = Qs;
            QSTransaction t = qs.Transaction;
            t.Entries.AddEntry("COFFEE1", 2);
            t.Entries.AddEntry("MUG1", 10m);
            Assert.Equal(35m, t.SubTotal);
            Assert.Equal(35m, t.TotalPurchased);
            Assert.Equal(1.30m, t.SalesTax);
            Assert.Equal(36.30m, t.Total);
            Assert.Equal(36.30m, t.TotalDue);
            Assert.Equal(1, t.TransactionNumber);
            t.Comment = "gift";
            t.ReferenceNumber = "PO-7";
            t.TransactionType = TransactionTypeEnum.Quote;
            Assert.Equal("gift", qs.Transaction.Comment);
            Assert.Equal("PO-7", qs.Transaction.ReferenceNumber);
            Assert.Equal(TransactionTypeEnum.Quote, qs.Transaction.TransactionType);
            Assert.True(Math.Abs((DateTime.Now - t.TransactionTime).TotalSeconds) < 5);

            QSTransaction payout = new QSSession(pos.Next().Session).Transaction;
            Assert.Equal(0, payout.SetPayout(0m, "none", "nobody"));
            Assert.Equal(1, payout.SetPayout(20m, "Window cleaning", "J. Smith"));
            Assert.Equal(TransactionTypeEnum.PayOut, payout.TransactionType);
            Assert.Equal(-20m, payout.TotalDue);
            Assert.Equal("Window cleaning", payout.Comment);
        }

        [Fact]
        public void EntriesAddByIdOrCodeWithQuantitiesPricesAndItems()
        {
            QSSession qs = Qs;
            QSTransactionEntries entries = qs.Transaction.Entries;
            QSTransactionEntry mug = entries.AddEntry(2, 7.5m, 3);
            Assert.Equal(7.5m, mug.Price);
            Assert.Equal(3d, mug.QuantityPurchased);
            QSTransactionEntry coffee = entries.AddEntry("COFFEE1");
            Assert.Equal(12.50m, coffee.Price);
            coffee.Quantity = 2;
            coffee.Price = 11m;
            coffee.Comment = "ground";
            QSTransactionEntry again = qs.Transaction.Entries.GetEntry(2);
            Assert.Equal(2d, again.Quantity);
            Assert.Equal(11m, again.Price);
            Assert.Equal("ground", again.Comment);
            Assert.Equal(0, again.PostID);
            QSItem item = again.Item;
            Assert.Equal(new object[] { 1, "COFFEE1", "Coffee beans", "Dark roast", "1 lb", 14.00m, 2, true, 1.0 },
                new object[] { item.ItemID, item.ItemLookupCode, item.Description, item.SubDescription1, item.SubDescription2, item.MSRP, item.TaxID, item.FoodStampable, item.Weight });
            Assert.Same(coffee.transactionEntry, qs.Transaction.JustAddedEntry.transactionEntry);
            Assert.Single(qs.Transaction.RecentlyAddedEntries);

            // On an order type the quantity goes on order.
            qs.Transaction.TransactionType = TransactionTypeEnum.Layaway;
            QSTransactionEntry layaway = qs.Transaction.Entries.AddEntry("MUG1", 4);
            Assert.Equal(4d, layaway.QuantityOnOrder);
            Assert.Equal(0d, layaway.QuantityPurchased);
            layaway.Quantity = 5;
            Assert.Equal(5d, layaway.QuantityOnOrder);
            Assert.Throws<System.Reflection.TargetInvocationException>(() => qs.Transaction.Entries.AddEntry("NOPE"));
        }

        [Fact]
        public void TaxesAndTaxChangeReasonCodes()
        {
            QSSession qs = Qs;
            QSItemTaxes taxes = qs.Transaction.ItemTaxes;
            Assert.Equal("Food", taxes.ItemTaxDescriptions[2]);
            Assert.Equal("EXEMPT", taxes.ItemTaxCodes[3]);
            qs.Transaction.Entries.AddEntry("MUG1", 10m);
            Assert.Equal(0.80m, qs.Transaction.SalesTax);
            QSTransactionEntry entry = qs.Transaction.Entries.GetEntry(1);
            Assert.Equal(1, ((ItemTax)entry.Taxes.ItemTax).ID);
            entry.SetItemTax(taxes.GetEntry(3));
            Assert.Equal(0m, qs.Transaction.SalesTax);

            entry.SetTaxChangeReasonCode("CHARITY");
            Entry host = (Entry)entry.transactionEntry;
            Assert.Equal("CHARITY", ((ReasonCode)host.TaxChangeReasonCode).Code);
            QSTaxChangeReasonCode resale = new QSTaxChangeReasonCode(qs, "RESALE");
            Assert.Equal("Bought for resale", resale.Description);
            entry.SetTaxChangeReasonCode(new QSTaxChangeReasonCode(resale.oTCRC));
            Assert.Equal("RESALE", ((ReasonCode)host.TaxChangeReasonCode).Code);
            Assert.Null(new QSTaxChangeReasonCode(qs, "resale").oTCRC);
        }

        [Fact]
        public void TendersFoundAddedAndFilled()
        {
            QSTenders tenders = Qs.Transaction.Tenders;
            QSTender visa = tenders.GetTenderbyCode("mps-vs");
            Assert.Equal("Visa", visa.Description);
            Assert.Equal(TenderTypeEnum.CreditCard, visa.TenderType);
            Assert.Equal("MPS-DB", tenders.GetTenderbyDescription("DEBIT").Code);
            Assert.Null(tenders.GetTenderbyCode("GIFT"));
            Assert.Null(tenders.AddNewTender("GIFT"));
            QSTender second = tenders.AddNewTender("MPS-VS");
            Assert.Equal(5, tenders.Count);
            second.AmountIn = 12m;
            second.AccountNumber = "XXXX4111";
            second.AccountExpiration = "1230";
            second.AccountHolder = "A|1|0";
            QSTender again = tenders.GetEntry(5);
            Assert.True(again.Used);
            Assert.Equal(new object[] { 2, 12m, 0m, "XXXX4111", "1230", "A|1|0" },
                new object[] { again.TenderID, again.AmountIn, again.AmountOut, again.AccountNumber, again.AccountExpiration, again.AccountHolder });
        }

        [Fact]
        public void CustomerAttachedReadWrittenAndChecked()
        {
            QSCustomer c = new QSCustomer(Qs, "C1001");
            Assert.Equal("Ann Baker", c.Name);
            c.FirstName = "Anne";
            c.EmailAddress = "anne@example.com";
            c.CustomText2 = "VIP";
            c.CustomNumber3 = 1.5;
            c.CustomDate4 = new DateTime(2024, 2, 29, 10, 30, 0);
            QSCustomer reloaded = new QSCustomer(Qs, 1);
            Assert.Equal(new object[] { "Anne", "Anne Baker", "anne@example.com", "VIP", 1.5, new DateTime(2024, 2, 29, 10, 30, 0) },
                new object[] { reloaded.FirstName, reloaded.Name, reloaded.EmailAddress, reloaded.CustomText2, reloaded.CustomNumber3, reloaded.CustomDate4 });
            Assert.Equal("Anne", pos.Scalar("SELECT FirstName FROM Customer WHERE ID = 1"));

            Exception e = Assert.Throws<Exception>(() => c.LastName = new string('b', 51));
            Assert.Equal("LastName exceeds maximum length of 50 characters.", e.Message);
            Assert.Equal("Invalid customer ID", Assert.Throws<Exception>(() => new QSCustomer(Qs, -1)).Message);
            Assert.Equal("Customer account number not found", Assert.Throws<Exception>(() => new QSCustomer(Qs, "C9")).Message);

            QSCustomer none = new QSCustomer(Qs, "");
            Assert.Equal(0, none.CustomerID);
            Assert.Equal("", none.FirstName);
            Assert.Null(none.HomeAddress);
            Assert.Equal("No customer loaded. Cannot set variable", Assert.Throws<Exception>(() => none.CustomText1 = "x").Message);
            Assert.Equal(new DateTime(1899, 12, 30), none.CustomDate1);
        }

        [Fact]
        public void HomeAndShipToAddresses()
        {
            QSCustomer c = new QSCustomer(Qs, "C1001");
            QSAddress home = c.HomeAddress;
            QSAddress ship = c.ShipToAddress;
            Assert.Equal("5 Oak Road", home.Address1);
            Assert.Equal("Peoria", ship.City);
            Assert.Equal("Unit 2", ship.Address2);
            home.City = "Chicago";
            home.Address1 = "1 Lake Shore";
            ship.PostalZip = "61603";
            ship.SetName("Shipping Dept");
            home.SetName("Annie", "Baxter");
            Assert.Equal("Chicago", home.City);
            Assert.Equal("1 Lake Shore", home.Address1);
            Assert.Equal("Annie Baxter", home.Name);
            Assert.Equal("61603", ship.PostalZip);
            Assert.Equal("Shipping Dept", ship.Name);
            Assert.Equal("Chicago", pos.Scalar("SELECT City FROM Customer WHERE ID = 1"));
            Assert.Equal("61603", pos.Scalar("SELECT Zip FROM ShipTo WHERE ID = 1"));

            Assert.Throws<Exception>(() => home.SetName("Full Name"));
            Assert.Throws<Exception>(() => ship.SetName("First", "Last"));
            Assert.Throws<Exception>(() => ship.PostalZip = new string('9', 16));
        }
    }
}
