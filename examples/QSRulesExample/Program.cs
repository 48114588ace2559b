using System;
using QSRulesInterface;

namespace QSRulesExample
{
    /// <summary>
    /// Short example of QSRulesInterface: opens a session on the POS host stand-in's store in the
    /// current directory and prints what the library reads back after each change.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            object session = new StoreOperations.Session(StoreOperations.StoreDatabase.Open(), "1");
            QSSession qs = new QSSession(session, "ExampleSettings");

            QSCustomer customer = new QSCustomer(qs, "C1001");
            customer.CustomText1 = "Example " + DateTime.Now.ToString("HH:mm:ss");
            Console.WriteLine("Customer " + customer.AccountNumber + ": " + customer.Name + ", CustomText1 = " + customer.CustomText1);

            QSTransactionEntry entry = qs.Transaction.Entries.AddEntry("COFFEE1", 11.25m);
            entry.SetTaxChangeReasonCode("RESALE");
            Console.WriteLine("Entry " + entry.Item.ItemLookupCode + " (" + entry.Item.Description + ") at " + entry.Price + ", items in sale: " + qs.Transaction.Entries.Count);

            QSTenders tenders = qs.Transaction.Tenders;
            for (int i = 1; i <= tenders.Count; i++)
                Console.WriteLine("Tender " + tenders.GetEntry(i).Code + ": " + tenders.GetEntry(i).Description);

            qs.SetSetting("Greeting", "Hello from the example");
            Console.WriteLine("Setting Greeting = " + qs.GetSetting("Greeting"));
        }
    }
}
