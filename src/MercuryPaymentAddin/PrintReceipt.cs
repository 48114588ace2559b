/*
 * COM-visible entry point that the host calls with its session object to fix up receipt data.
 * Process looks up two session-variable slot numbers in the register's bridge settings, falling
 * back to 1 and 2, and clears the second slot. For a transaction with a nonzero total it goes
 * through the entered tenders whose Tender Code contains "MPS". From each one's AccountHolder it
 * splits out an approval code and a state and writes them to the matching TenderEntry rows. If the
 * first slot holds a signature line, it sets the second slot to "1". Any exception shows a message
 * and makes Process return false.
 */
using System;
using ADODB;
using System.Windows.Forms;

namespace MercuryPaymentAddin
{
	/// <summary>
	/// ComVisible with a ProgId lets COM clients create this class by name; ClassInterfaceType.None
	/// stops a class interface from being generated.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.ProgId("MercuryPaymentAddin.PrintReceipt")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]

	public class PrintReceipt
	{
		public static string AddinName = "Mercury Payment Bridge";
		
		public bool Process(Object session)
		{
			object trans;
			string sSQL;
			Recordset rs;

			object register;
			int iRegisterID;
			int iVariable1;
			string sSessionVariable1;
			int iVariable2;
			string sSessionVariable2;

			try
			{
				trans = Objs.Get(session, "Transaction", null);
				int iTransType = (int)Objs.Get(trans, "TransactionType", null);

				register = Objs.Get(session, "Register", null);
				iRegisterID = (int)Objs.Get(register, "ID", null);

				// The defaults stay when no setting row exists. A non-numeric Setting throws and
				// ends Process with false.
				iVariable1 = 1;
				sSQL = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SessionVariable1' AND RegisterID = " + iRegisterID.ToString();
				rs = (Recordset)Objs.Exec(session, "OpenRecordset", new object[] { sSQL, true });
				if (!rs.EOF)
				{
					sSessionVariable1 = (string)rs.Fields[0].Value;
					iVariable1 = System.Convert.ToInt32(sSessionVariable1);
				}
				rs.Close();

				iVariable2 = 2;
				sSQL = "SELECT Setting FROM MercuryPaymentBridge WHERE Field = 'SessionVariable2' AND RegisterID = " + iRegisterID.ToString();
				rs = (Recordset)Objs.Exec(session, "OpenRecordset", new object[] { sSQL, true });
				if (!rs.EOF)
				{
					sSessionVariable2 = (string)rs.Fields[0].Value;
					iVariable2 = System.Convert.ToInt32(sSessionVariable2);
				}
				rs.Close();

				// clear the check signature
				Objs.Set(session, "Variable", new object[] {iVariable2, ""});

				decimal decTotalDue = (decimal)Objs.Get(trans, "TotalDue", null);
				if (decTotalDue == 0)
					return true;

				object objTenders = Objs.Get(trans, "Tenders", null);
				int iTenderCount = (int)Objs.Get(objTenders, "Count", null);

				int iMPSCount = 0;

				for (int tdx = 0; tdx < iTenderCount; tdx++)
				{
					// Element is indexed from 1, hence tdx + 1.
					object objTender = Objs.Get(objTenders, "Element", new object[] { tdx + 1 });
					bool bEntered = (bool)Objs.Get(objTender, "Entered", null);
					if (bEntered)
					{
						object objTenderType = Objs.Get(objTender, "Descriptor", null);
						string sTenderTypeID = (string)Objs.Get(objTenderType, "Key", null);
						sSQL = "SELECT Code FROM Tender WHERE ID = " + sTenderTypeID;
						rs = (Recordset)Objs.Exec(session, "OpenRecordset", new object[] { sSQL, true });
						string sTenderCode = "";
						if (!rs.EOF)
							sTenderCode = (string)rs.Fields[0].Value;
						rs.Close();

						// A tender whose ID has no Tender row gets an empty code and is not
						// counted.
						if (sTenderCode.Contains("MPS"))
							iMPSCount++;
					}
				}

				bool bResign = false;
				// The second pass looks up each tender's code the same way and then handles only
				// the MPS tenders.
				for (int tdx = 0; tdx < iTenderCount; tdx++)
				{
					object objTender = Objs.Get(objTenders, "Element", new object[] { tdx + 1 });
					bool bEntered = (bool)Objs.Get(objTender, "Entered", null);
					if (bEntered)
					{
						object objTenderType = Objs.Get(objTender, "Descriptor", null);
						string sTenderTypeID = (string)Objs.Get(objTenderType, "Key", null);
						sSQL = "SELECT Code FROM Tender WHERE ID = " + sTenderTypeID;
						rs = (Recordset)Objs.Exec(session, "OpenRecordset", new object[] { sSQL, true });
						string sTenderCode = "";
						if (!rs.EOF)
							sTenderCode = (string)rs.Fields[0].Value;
						rs.Close();

						if (sTenderCode.Contains("MPS"))
						{
							string sAccountHolder = (string)Objs.Get(objTender, "AccountHolder", null);
							// AccountHolder is expected as "approval|state|...". For example,
							// "A123|OK|x" gives the approval "A123" and the state "OK". A value
							// with fewer than two bars skips that tender.
							int iPos1 = sAccountHolder.IndexOf("|");
							if (iPos1 == -1) continue;
							string sApproval = sAccountHolder.Substring(0, iPos1);
							int iPos2 = sAccountHolder.IndexOf("|", iPos1 + 1);
							if (iPos2 == -1) continue;
							string sState = sAccountHolder.Substring(iPos1 + 1, iPos2 - iPos1 - 1);

							// Single quotes are doubled inside the literals. The batch ends with
							// SELECT 0 so the recordset call gets a result set back.
							sSQL = "UPDATE TenderEntry SET [State] = '" + sState.Replace("'", "''")
								+ "', CreditCardApprovalCode = '" + sApproval.Replace("'", "''")
								+ "' WHERE AccountHolder = '" + sAccountHolder.Replace("'", "''") + "' SELECT 0";
							rs = (Recordset)Objs.Exec(session, "OpenRecordset", new object[] { sSQL, true });
							rs.Close();

							string sSessionVar = (string)Objs.Get(session, "Variable", new object[] { iVariable1 });
							if (sSessionVar == null)
								sSessionVar = "";
							// The check ignores case and reads the same first slot for every MPS
							// tender, so one match is enough to ask for a new signature.
							if (sSessionVar.ToLower().Contains("x_______________________________________"))
								bResign = true;
						}
					}
				}

				// mark for resignature
				if (bResign)
					Objs.Set(session, "Variable", new object[] { iVariable2, "1" });
			}
			catch (Exception exc)
			{
				// Failed casts and errors from late-bound calls also end up here.
				System.Windows.Forms.MessageBox.Show("There was an error: " + exc.Message, AddinName);
				return false;
			}

			return true;
		}
	}
}
