/*
 * Static helpers shared by the add-in. ParseXML turns a response document into newline-ended
 * receipt text; each line ends in "\n" because the print loop only prints lines that end in "\n".
 * SaveSequenceNumber and CreateRequest run the same configuration check first: if no row for this
 * register exists in the bridge table, they open the configuration dialog and give up when it is
 * cancelled. CreateRequest then builds a Request and its PinPadConfig from the stored settings.
 * Get, Set and Exec make late-bound calls through reflection, which is how PrintReceipt works with
 * the host's session objects.
 */
using System;
using System.Windows.Forms;
using QSRulesInterface;
using Transaction;
using MSEnum;

namespace MercuryPaymentAddin
{
	public class Objs
	{
		/// <summary>
		/// Used as the caption of the message boxes.
		/// </summary>
		public static string AddinName = "Mercury Payment Bridge";

		/// <summary>
		/// Returns "" when the XML does not parse or holds neither element it looks for. Only the
		/// first PrintData or TextResponse element is used, and a TextResponse gives its text plus
		/// "\n".
		/// </summary>
		public static string ParseXML(string sXML)
		{
			string sText = "";

			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

			try
			{
				doc.LoadXml(sXML);
			}
			catch
			{
				return "";
			}

			System.Xml.XmlNodeList nl = doc.GetElementsByTagName("PrintData");

			if (nl.Count == 0)
			{
				System.Xml.XmlNodeList nl2 = doc.GetElementsByTagName("TextResponse");
				if (nl2.Count == 0) return "";
				System.Xml.XmlNode n = nl2[0];
				string sResponse = n.FirstChild.Value;
				sText = sResponse + "\n";
				return sText;
			}

			System.Xml.XmlNode node = nl[0];

			if (!node.HasChildNodes) return "";

			foreach (System.Xml.XmlNode chi in node.ChildNodes)
			{
				// The first character of each child's text is dropped. For example, ".Total 5.00"
				// becomes the line "Total 5.00\n".
				string s = chi.FirstChild.Value.Substring(1);
				sText = sText + s + "\n";	
			}

			return sText;
		}


		public static void SaveSequenceNumber(QSSession qs, string sSequenceNumber)
		{
			// An empty sequence number is ignored, and the configuration check is skipped for it.
			if (sSequenceNumber == "") return;

			// The query returns 0 when the table does not exist and no row when this register has
			// no entry. Both cases, like an ID of 0, leave bSetAll true.
			qs.SQLCommand = "IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[dbo].[MercuryPaymentBridge]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) "
				+ "SELECT ID FROM MercuryPaymentBridge WHERE RegisterID = " + qs.Register.RegisterID.ToString() + " ELSE SELECT 0";
			ADODB.Recordset rs = qs.ExecSQLRead();
			bool bSetAll = true;
			if (!rs.EOF)
			{
				// The ID column must hold an int for this cast to work.
				int iLink = (int)rs.Fields[0].Value;
				bSetAll = (iLink == 0);
			}
			rs.Close();

			if (bSetAll)
			{
				PaymentBridgeConfigFrm frm = new PaymentBridgeConfigFrm();
				frm.qs = qs;
				if (frm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{
					MessageBox.Show("Mercury Payment Bridge will not work until configured.", AddinName);
					return;
				}
			}

			// The number is saved only when the register was already configured or the dialog
			// returned OK.
			qs.SetRSetting("SequenceNumber", sSequenceNumber);
		}

		/// <summary>
		/// Returns null when configuration is needed and the dialog is cancelled, so callers must
		/// check for null.
		/// </summary>
		public static Request CreateRequest(QSSession qs)
		{
			qs.SQLCommand = "IF EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[dbo].[MercuryPaymentBridge]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) "
				+ "SELECT ID FROM MercuryPaymentBridge WHERE RegisterID = " + qs.Register.RegisterID.ToString() + " ELSE SELECT 0";
			ADODB.Recordset rs = qs.ExecSQLRead();
			bool bSetAll = true;
			if (!rs.EOF)
			{
				int iLink = (int)rs.Fields[0].Value;
				bSetAll = (iLink == 0);
			}
			rs.Close();

			if (bSetAll)
			{
				PaymentBridgeConfigFrm frm = new PaymentBridgeConfigFrm();
				frm.qs = qs;
				if (frm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				{
					MessageBox.Show("Mercury Payment Bridge will not work until configured.", AddinName);
					return null;
				}
			}

			string sCreditServers = qs.GetSetting("Servers");

			string sUserID = qs.GetRSetting("UserID");
			string sTerminalID = qs.GetRSetting("TerminalID");
			string sMerchantID = qs.GetRSetting("MerchantID");
			string sLanguage = qs.GetRSetting("Language");

			// The COM port falls back to 1 when the setting cannot be converted and the conversion
			// throws.
			int iComPort = 1;
			try
			{
				string sComPort = qs.GetRSetting("ComPort");
				iComPort = System.Convert.ToInt32(sComPort);
			}
			catch
			{}

			// This fixed value is used until SaveSequenceNumber stores a real one.
			string sSequenceNumber = qs.GetRSetting("SequenceNumber");
			if (sSequenceNumber == "")
				sSequenceNumber = "0010010010";

			string sNETePayServer = qs.GetRSetting("NETePayServer");
			string sNETePayPort = qs.GetRSetting("NETePayPort");

			// The host executable's file version goes into the trace data. It is empty when the
			// file is not at this path.
			string exepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + @"\Microsoft Retail Management System\Store Operations\SOPOSUSER.exe";
			string version = "";
			if (System.IO.File.Exists(exepath))
			{
				System.Diagnostics.FileVersionInfo fi = System.Diagnostics.FileVersionInfo.GetVersionInfo(exepath);
				version = fi.FileVersion;
			}

			Request requestParams = new Request();
			// The tender type is always PINDebit here, whatever tender is in use.
			requestParams.TenderType = MSEnum.TenderTypes.PINDebit;
			requestParams.UserID = sUserID;
			requestParams.CanadianEMVTerminalID = sTerminalID;
			requestParams.MerchantLanguage = sLanguage;
			requestParams.UserTraceData = "Microsft RMS, " + version;
			requestParams.CreditServers = sCreditServers;			
			PinPadConfig pinpadConfig = new PinPadConfig();
			pinpadConfig.PinPadType = PinPadType.MercuryPayment;
			requestParams.MerchantID = sMerchantID;
			pinpadConfig.MerchantID = sMerchantID;
			pinpadConfig.ComPort = iComPort;
			pinpadConfig.SequenceNumber = sSequenceNumber;

			// The connection is TCP/IP to the configured server and port; the COM port is still
			// filled in above.
			pinpadConfig.PinPadConnectionMethod = Transaction.PinPadConnectionMethod.TCPIP;
			pinpadConfig.HostOrIP = sNETePayServer;
			pinpadConfig.IPPort = sNETePayPort;

			requestParams.PinPadConfig = pinpadConfig;
			return requestParams;
		}

		/// <summary>
		/// Reads a property on a late-bound object. args become its index parameters, so Get(x,
		/// "Variable", new object[] { 1 }) reads Variable(1).
		/// </summary>
		public static object Get(Object ob, string member, params object[] args)
		{
			return ob.GetType().InvokeMember(member,
				System.Reflection.BindingFlags.GetProperty, null, ob, args);
		}


		/// <summary>
		/// For SetProperty, the last argument is the new value and any before it are indexes, so {
		/// 2, "" } sets Variable(2) to "".
		/// </summary>
		public static object Set(Object ob, string member, params object[] args)
		{
			return ob.GetType().InvokeMember(member,
				System.Reflection.BindingFlags.SetProperty, null, ob, args);
		}


		public static object Exec(Object ob, string member, params object[] args)
		{
			//now use invoke member to call the object method
			return ob.GetType().InvokeMember(member,
				System.Reflection.BindingFlags.InvokeMethod, null, ob, args);
		}
	}
}
