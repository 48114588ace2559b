/*
 * Wraps a late-bound host session object and adds a name/value settings store kept in a SQL Server
 * table. Host calls go through the static Get, Set and Exec helpers, which invoke a property
 * getter, a property setter or a method by name through reflection; SQL runs through the host's
 * OpenRecordset method. Instance settings methods hand off to static overloads, passing the
 * session and the table name given at construction or by InitSettings, and they do nothing or
 * return empty values when that name is empty. The "R" variants also filter rows by the current
 * register's ID, and Licensed checks a stored code against one derived from the merchant and
 * terminal settings.
 */
using System;
using System.Collections.Generic;
using ADODB;

namespace QSRulesInterface
{
    public class QSSession
    {
        private Object session;
        public Object Session { get { return session; } }
        /// <summary>
        /// Acts as a one-shot SQL buffer: callers assign it, then ExecSQLRead or ExecSQLQuery runs
        /// it and resets it to empty, so a second call without new text returns null or does
        /// nothing.
        /// </summary>
        public string SQLCommand = "";
        string sSettingsTableName = "";

        public QSSession(Object sess, string sTableName = "")
        {
            session = sess;
            sSettingsTableName = sTableName;
            // With a table name, the table exists before any settings call; with the default empty
            // name, nothing is created.
            InitSettings(session, sTableName);
        }

        /// <summary>
        /// Each of these getters builds a new wrapper on every access.
        /// </summary>
        public QSCashier Cashier { get { return new QSCashier(this); } }
        public QSRegister Register { get { return new QSRegister(this); } }
        public QSTransaction Transaction { get { return new QSTransaction(this); } }
        public QSConfiguration Configuration { get { return new QSConfiguration(this); } }

        public void RecallTransaction(RecallTypeEnum recallType, int ID)
        {
            Exec(session, "RecallTransaction", new object[2] { (int)recallType, ID });
        }
        public void LogOut(bool bPunchOut = true)
        {
            Exec(session, "LogOut", new object[1] { bPunchOut });
        }
        public bool LogIn(string sCashierNum, string sCashierPass, bool bPunchIn = true)
        {
            return (bool)Exec(session, "LogIn", new object[3] { sCashierNum, sCashierPass, bPunchIn });
        }

        public ADODB.Recordset ExecSQLRead()
        {
            // An empty buffer yields null rather than a recordset.
            if (SQLCommand == "")
                return null;

            ADODB.Recordset recordset = (ADODB.Recordset)QSSession.Exec(session, "OpenRecordset", new object[2] { SQLCommand, true });
            // The buffer is cleared only after Exec returns, so a failing statement leaves the
            // text in place.
            SQLCommand = "";
            return recordset;
        }
        public static ADODB.Recordset ExecSQLRead(Object sess, string SQLCmd)
        {
            if (SQLCmd == "")
                return null;

            ADODB.Recordset recordset = (ADODB.Recordset)QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLCmd, true });
            return recordset;
        }
        public void ExecSQLQuery()
        {
            if (SQLCommand == "")
                return;

            // The recordset is discarded, which suits statements that return no rows.
            QSSession.Exec(session, "OpenRecordset", new object[2] { SQLCommand, true });
            SQLCommand = "";
        }
        public static void ExecSQLQuery(Object sess, string SQLCmd)
        {
            if (SQLCmd == "")
                return;

            QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLCmd, true });
        }

        public void SetVariable(int iNumber, Object value)
        {
            Set(session, "Variable", new object[2] { iNumber, value });
        }
        public Object GetVariable(int iNumber)
        {
            return Get(session, "Variable", new object[1] { iNumber });
        }

        public void InitSettings(string sTableName)
        {
            sSettingsTableName = sTableName;
            InitSettings(session, sTableName);
        }

        public static void InitSettings(Object sess, string settingsTableName)
        {
            if (settingsTableName == "")
                return;

            // The statement checks sysobjects for a dbo user table of that name and creates it
            // only if it is absent, so repeated calls have no further effect. RegisterID defaults
            // to 0 for rows written without a register.
            string SQLCreateSettingsTable = "IF NOT EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[dbo].[" + settingsTableName + "]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) CREATE TABLE " + settingsTableName + " (ID INT IDENTITY, RegisterID INT DEFAULT 0, Field NVARCHAR(1024), Setting NVARCHAR(1024)) ";
            QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLCreateSettingsTable, true });
        }

        private static string SqlEscape(string value)
        {
            // Doubling single quotes keeps the value inside its SQL string literal; for example,
            // it's becomes it''s. Null passes through and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        public string GetSetting(string sFieldName)
        {
            return GetSetting(session, sSettingsTableName, sFieldName);
        }

        public string GetRSetting(string sFieldName)
        {
            if (sSettingsTableName == "")
                return "";

            // Register builds a new QSRegister to read the current register's ID for the filter.
            string SQLGetSetting = "SELECT Setting FROM " + sSettingsTableName + " WHERE Field = '" + SqlEscape(sFieldName) + "' AND RegisterID = " + Register.RegisterID;
            ADODB.Recordset recordset = (ADODB.Recordset)QSSession.Exec(session, "OpenRecordset", new object[2] { SQLGetSetting, true });
            string Setting = "";
            // No matching row gives the empty string, the same result as a stored empty setting;
            // when several rows match, only the first is read.
            if (!recordset.EOF)
                Setting = (String)recordset.Fields[0].Value;

            recordset.Close();
            return Setting;
        }

        public static string GetSetting(Object sess, string settingsTableName, string sFieldName)
        {
            if (settingsTableName == "")
                return "";

            string SQLGetSetting = "SELECT Setting FROM " + settingsTableName + " WHERE Field = '" + SqlEscape(sFieldName) + "'";
            ADODB.Recordset recordset = (ADODB.Recordset)QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLGetSetting, true });
            string Setting = "";
            // Reads only the first matching row; GetSettings returns all of them.
            if (!recordset.EOF)
                Setting = (String)recordset.Fields[0].Value;

            recordset.Close();
            return Setting;
        }
        public List<string> GetSettings(string sFieldName)
        {
            return GetSettings(session, sSettingsTableName, sFieldName);
        }

        /// <summary>
        /// Builds a 24-character ID from MerchantID followed by TerminalID, padding with the
        /// cycling digits 0 to 9 or truncating it. It regenerates a code from that ID and compares
        /// only the positions not divisible by 3, because those are the positions
        /// GenerateLicenseCode fills with random digits. Example: "12345" and "678" give
        /// "12345678", padded to "123456780123456789012345".
        /// </summary>
        public bool Licensed()
        {
            string sLID = GetRSetting("LicenseCode");
            string mID = GetRSetting("MerchantID") + GetRSetting("TerminalID");
            if (mID.Length > 0)
            {
                int i = 0;
                while (mID.Length < 24)
                {
                    mID += (i % 10).ToString();
                    i++;
                }
            }
            if (mID.Length > 24)
                mID = mID.Substring(0, 24);
            bool bValid = true;
            // A missing or short stored code fails at once; for a longer code, only the first 24
            // characters are compared.
            if (sLID == "" || sLID.Length < 24)
                return false;

            string sTest = GenerateLicenseCode(mID);
            for (int i = 0; i < 24; i++)
                if (i % 3 != 0 && sTest[i] != sLID[i])
                    bValid = false;

            return bValid;
        }

        /// <summary>
        /// Turns the input into a 24-digit number, multiplies it by 1234 and keeps the low 16
        /// digits. Those digits fill the 16 positions not divisible by 3 of a 24-character code,
        /// and random digits fill positions 0, 3, …, 21. Two calls with the same input therefore
        /// agree only at the non-filler positions.
        /// </summary>
        public string GenerateLicenseCode(string sLID)
        {
            string NewLicenseCode = "";
            var sMaybeLic = sLID;
            try
            {
                // Only the parse's success matters here; the parsed value is discarded, and a
                // failure switches to the character-code form.
                Convert.ToDecimal(sLID); //use the serial number is its a number
            }
            catch
            {
                sMaybeLic = ""; // make ascii serial number
                foreach (var c in sLID)
                {
                    // Codes below 10 add a single digit, so characters do not always map to two
                    // digits; 'A' (65) and 'B' (66) give "6566".
                    int ascii = c % 100; // compress down to 2 characters
                    sMaybeLic += ascii.ToString();
                }
                if (sMaybeLic.Length > 24)
                    sMaybeLic = sMaybeLic.Substring(0, 24);
            }
            if (sMaybeLic.Length < 24)
                sMaybeLic = sMaybeLic.PadRight(24, '7');

            decimal d = Convert.ToDecimal(sMaybeLic) * 1234;
            // Keeps the low 16 decimal digits. ToString writes no leading zeros, so a shorter
            // result is extended below.
            decimal rem = d % 10000000000000000;
            string sLic = rem.ToString();
            int thisNum = 0;
            // Pads with 0, 1, 2, … (wrapping after 9) up to 16 digits; for example, a 14-digit
            // remainder gains "01".
            for (int i = sLic.Length; i < 16; i++)
            {
                sLic += thisNum.ToString();
                thisNum++;
                if (thisNum == 10) thisNum = 0;
            }
            Random rand = new Random();
            // Eight digits match the eight filler slots. Next excludes its upper bound, so the
            // value lies between 10000000 and 99999998.
            decimal fillNums = rand.Next(10000000, 99999999);
            string sFillNums = fillNums.ToString();
            int sLicCharPos = 0;
            // i / 3 picks filler digits 0 to 7, while the other 16 positions consume sLic in
            // order, using exactly its 16 digits.
            for (int i = 0; i < 24; i++)
            {
                if (i % 3 == 0) //do every 3rd char from the filler chars
                    NewLicenseCode += sFillNums[i / 3];
                else
                {
                    NewLicenseCode += sLic[sLicCharPos];
                    sLicCharPos++;
                }
            }
            return NewLicenseCode;
        }

        /// <summary>
        /// Returns every Setting stored under the field, in recordset order. An empty table name
        /// gives an empty list, not null.
        /// </summary>
        public static List<string> GetSettings(Object sess, string settingsTableName, string sFieldName)
        {
            var ret = new List<string>();
            if (settingsTableName == "")
                return ret;

            string SQLGetSetting = "SELECT Setting FROM " + settingsTableName + " WHERE Field = '" + SqlEscape(sFieldName) + "'";
            ADODB.Recordset recordset = (ADODB.Recordset)QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLGetSetting, true });
            while (!recordset.EOF)
            {
                string Setting = (String)recordset.Fields[0].Value;
                ret.Add(Setting);
                recordset.MoveNext();
            }

            recordset.Close();
            return ret;
        }


        public void SetSetting(string sFieldName, string sSetting)
        {
            SetSetting(session, sSettingsTableName, sFieldName, sSetting);
        }

        public void SetRSetting(string sFieldName, string sSetting)
        {
            if (sSettingsTableName == "")
                return;

            // Upserts keyed by field and register: it inserts when no row has this field and
            // RegisterID, and otherwise updates every matching row. Values pass in as T-SQL
            // variables, so each appears once as a quoted literal.
            string SQLSetSetting = "DECLARE @FLD NVARCHAR(1024) SET @FLD = '" + SqlEscape(sFieldName) + "' DECLARE @VAL NVARCHAR(1024) SET @VAL = '" + SqlEscape(sSetting) + "' DECLARE @RID INT SET @RID = " + Register.RegisterID + " IF NOT EXISTS (SELECT ID FROM " + sSettingsTableName + " WHERE Field = @FLD AND RegisterID = @RID) " +
                "INSERT INTO " + sSettingsTableName + " (RegisterID, Field, Setting) " +
                "VALUES (@RID, @FLD, @VAL) ELSE UPDATE " + sSettingsTableName + " SET Setting = @VAL WHERE Field = @FLD AND RegisterID = @RID";

            QSSession.Exec(session, "OpenRecordset", new object[2] { SQLSetSetting, true });
        }

        public static void SetSetting(Object sess, string settingsTableName, string sFieldName, string sSetting)
        {
            if (settingsTableName == "")
                return;

            // Upserts on the field alone: the update rewrites rows with that field under every
            // RegisterID, and an insert leaves RegisterID at its default of 0.
            string SQLSetSetting = "DECLARE @FLD NVARCHAR(1024) SET @FLD = '" + SqlEscape(sFieldName) + "' DECLARE @VAL NVARCHAR(1024) SET @VAL = '" + SqlEscape(sSetting) + "' IF NOT EXISTS (SELECT ID FROM " + settingsTableName + " WHERE Field = @FLD) " +
                "INSERT INTO " + settingsTableName + " (Field, Setting) " +
                "VALUES (@FLD, @VAL) ELSE UPDATE " + settingsTableName + " SET Setting = @VAL WHERE Field = @FLD";

            QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLSetSetting, true });
        }

        public void AddSetting(string sFieldName, string sSetting)
        {
            AddSetting(session, sSettingsTableName, sFieldName, sSetting);
        }

        public static void AddSetting(Object sess, string settingsTableName, string sFieldName, string sSetting)
        {
            if (settingsTableName == "")
                return;

            // Always inserts, so one field can hold several rows for GetSettings to return. These
            // variables are NVARCHAR(512), so SQL Server cuts longer values to 512 characters on
            // assignment.
            string SQLAddSetting = "DECLARE @FLD NVARCHAR(512) SET @FLD = '" + SqlEscape(sFieldName) + "' DECLARE @VAL NVARCHAR(512) SET @VAL = '" + SqlEscape(sSetting) + "' " +
                "INSERT INTO " + settingsTableName + " (Field, Setting) " +
                "VALUES (@FLD, @VAL) ";

            QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLAddSetting, true });
        }

        public void DeleteSettings(string sFieldName)
        {
            DeleteSettings(session, sSettingsTableName, sFieldName);
        }

        public static void DeleteSettings(Object sess, string settingsTableName, string sFieldName)
        {
            if (settingsTableName == "")
                return;

            // Removes every row for the field, across all registers.
            string SQLDeleteSetting = "DELETE FROM " + settingsTableName + " WHERE Field = '" + SqlEscape(sFieldName) + "' ";
            QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLDeleteSetting, true });
        }

        public void DeleteSetting(string sFieldName, string sSetting)
        {
            DeleteSetting(session, sSettingsTableName, sFieldName, sSetting);
        }

        public static void DeleteSetting(Object sess, string settingsTableName, string sFieldName, string sSetting)
        {
            if (settingsTableName == "")
                return;

            // Removes only rows that match both field and value, so one entry among several added
            // by AddSetting can be removed.
            string SQLDeleteSetting = "DELETE FROM " + settingsTableName + " WHERE Field = '" + SqlEscape(sFieldName) + "' AND Setting = '" + SqlEscape(sSetting) + "' ";
            QSSession.Exec(sess, "OpenRecordset", new object[2] { SQLDeleteSetting, true });
        }

        public static Object Get(Object ob, string member, params object[] args)
        {
            // Members are resolved by name at run time, so a misspelled name fails only when it is
            // called, with an exception from InvokeMember.
            return ob.GetType().InvokeMember(member, System.Reflection.BindingFlags.GetProperty, null, ob, args);
        }

        public static Object Set(Object ob, string member, params object[] args)
        {
            return ob.GetType().InvokeMember(member, System.Reflection.BindingFlags.SetProperty, null, ob, args);
        }

        public static Object Exec(Object ob, string member, params object[] args)
        {
            return ob.GetType().InvokeMember(member, System.Reflection.BindingFlags.InvokeMethod, null, ob, args);
        }
    }
}
