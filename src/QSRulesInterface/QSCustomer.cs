using System;
using ADODB;

namespace QSRulesInterface
{
    /// <summary>
    /// Customer attached to a transaction. bNoCustomer is fixed when the object is built: if the ID
    /// was 0, getters return "", 0 or 1899-12-30 and setters throw.
    /// </summary>
    public class QSCustomer
    {
        public Object customer;

        public QSTransaction thisTrans;

        public QSSession thisQS;

        private Boolean bNoCustomer;

        /// <summary>
        /// Get the customer associated with the current transaction object.
        /// </summary>
        /// <param name="qst">Current transaction object</param>
        public QSCustomer(QSTransaction qst)
        {
            thisTrans = qst;
            thisQS = qst.thisQS;
            customer = QSSession.Get(qst.transaction, "Customer",null);

            // The register reports ID 0 when no customer is attached. That marks this wrapper
            // empty for its whole life.
            int i = (int)QSSession.Get(customer, "ID",null);
            if (i == 0) bNoCustomer = true;
            else bNoCustomer = false;
        }

        /// <summary>
        /// Get customer by internal QuickServe customer ID
        /// </summary>
        /// <param name="iCustID">Internal QuickServe customer ID. If 0, no customer is attached.</param>
        public QSCustomer(QSSession qs, int iCustID)
        {
            thisTrans = new QSTransaction(qs);
            thisQS = qs;

            // Rejected before any change, so a negative ID leaves the transaction untouched.
            if (iCustID < 0) throw new System.Exception("Invalid customer ID");

            // 0 detaches any current customer instead of attaching one.
            if (iCustID == 0)
            {
                QSSession.Exec(thisTrans.transaction, "ClearCustomer", null);
            }
            else
            {
                QSSession.Exec(thisTrans.transaction, "SetCustomer", new Object[1] { iCustID });
            }

            //Must re-establish session and transaction because underlying COM object has been updated.
            thisQS = new QSSession(QSSession.Get(thisTrans.transaction, "Session", null), "");
            // The register's session and transaction are fetched again after the change, and the
            // customer is reloaded from them, so this wrapper sees the new state.
            thisTrans = new QSTransaction(thisQS);
            customer = QSSession.Get(thisTrans.transaction, "Customer", null);

            // Checked after reloading, so the flag reflects what the register actually attached.
            int i = (int)QSSession.Get(customer, "ID", null);
            if (i == 0) bNoCustomer = true;
            else bNoCustomer = false;
        }

        /// <summary>
        /// Get customer by account number
        /// </summary>
        /// <param name="sAccountNumber">QuickServe customer account number as a string. Include "" to not attach a customer</param>
        public QSCustomer(QSSession qs, string sAccountNumber)
        {
            thisTrans = new QSTransaction(qs);
            thisQS = qs;

            // Only an empty string clears the customer. A null account number goes to the lookup
            // below and fails at the Replace call.
            if(sAccountNumber=="") QSSession.Exec(thisTrans.transaction, "ClearCustomer", null);
            else
            {
                int iCustID = 0;
                // Single quotes are doubled so the account number stays inside the SQL string
                // literal. For example, O'Neil becomes O''Neil.
                Recordset rs = QSSession.ExecSQLRead(qs.Session, @"SELECT ID FROM Customer WHERE AccountNumber = '" + sAccountNumber.Replace("'","''")+ @"'");
                // With no matching row, iCustID stays 0, and that is reported below as not found.
                if (!rs.EOF)
                {
                    iCustID = (int)rs.Fields[0].Value;
                }
                // Closed before SetCustomer so the recordset is not held open across the register
                // call.
                rs.Close();

                // Throws after the lookup but before any SetCustomer, so the transaction's
                // customer is unchanged.
                if (iCustID == 0) throw new System.Exception("Customer account number not found");

                QSSession.Exec(thisTrans.transaction, "SetCustomer", new Object[1] { iCustID });
            }

            //Must re-establish session and transaction because underlying COM object has been updated.
            thisQS = new QSSession(QSSession.Get(thisTrans.transaction, "Session", null), "");
            thisTrans = new QSTransaction(thisQS);
            customer = QSSession.Get(thisTrans.transaction, "Customer", null);

            // Rechecked from the register after the switch, not taken from iCustID.
            int i = (int)QSSession.Get(customer, "ID", null);
            if (i == 0) bNoCustomer = true;
            else bNoCustomer = false;
        }

        /// <summary>
        /// Returns the customer account number. QuckServe may have other fields associated with it such as customer ID, but those are not accessible by the MP interface
        /// </summary>
        public string AccountNumber
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "AccountNumber",null)); }
        }

        public int CustomerID
        {
            // Unlike the other getters, this one has no bNoCustomer guard, so it returns 0 when no
            // customer is attached.
            get { return ((int)QSSession.Get(customer, "ID", null)); }
        }

        /// <summary>
        /// Returns the home address of the customer
        /// </summary>
        public QSAddress HomeAddress
        {
            get {
                if (bNoCustomer) return null;
                return new QSAddress(this, false); }
        }

        /// <summary>
        /// Returns the ship to address of the customer
        /// </summary>
        public QSAddress ShipToAddress
        {
            get {
                if (bNoCustomer) return null;
                return new QSAddress(this, true);
            }
        }

        /// <summary>
        /// Gets and sets the email address of the customer.
        /// </summary>
        public string EmailAddress
        { 
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "EmailAddress", null)); 
            }
            set
            {
                // The 255 limit is checked in SetField before the database is touched.
                if (!bNoCustomer) SetField("EmailAddress", value, 255);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Returns the full name of the customer as it appears on the transaction system in the form [First Name] [Last Name].
        /// </summary>
        public string Name
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "Name",null));
            }
        }

        /// <summary>
        /// Gets and sets the entered first name.
        /// </summary>
        public string FirstName
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "FirstName",null));
            }
            set
            {
                // A first name longer than 30 characters throws, and the database is left
                // unchanged.
                if (!bNoCustomer) SetField("FirstName", value, 30);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }
        
        /// <summary>
        /// Gets and sets the entered last name.
        /// </summary>
        public string LastName
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "LastName",null));
            }
            set
            {
                if (!bNoCustomer) SetField("LastName", value, 50);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Returned for custom dates when no customer is loaded. 1899-12-30 is day zero of OLE
        /// Automation dates.
        /// </summary>
        private DateTime defaultDate = new DateTime(1899, 12, 30);

        /// <summary>
        /// Gets and sets the first custom date field.
        /// </summary>
        public DateTime CustomDate1
        {
            get {
                if (bNoCustomer) return defaultDate;
                return ((DateTime)QSSession.Get(customer, "CustomDate1",null));
            }
            set
            {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomDate(1, value);
            }
        }

        /// <summary>
        /// Gets and sets the second custom date field.
        /// </summary>
        public DateTime CustomDate2
        {
            get {
                if (bNoCustomer) return defaultDate;
                return ((DateTime)QSSession.Get(customer, "CustomDate2",null));
            }
            set
            {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomDate(2, value);
            }
        }

        /// <summary>
        /// Gets and sets the third custom date field.
        /// </summary>
        public DateTime CustomDate3
        {
            get {
                if (bNoCustomer) return defaultDate;
                return ((DateTime)QSSession.Get(customer, "CustomDate3",null));
            }
            set
            {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomDate(3, value);
            }
        }

        /// <summary>
        /// Gets and sets the fourth custom date field.
        /// </summary>
        public DateTime CustomDate4
        {
            get {
                if (bNoCustomer) return defaultDate;
                return ((DateTime)QSSession.Get(customer, "CustomDate4",null));
            }
            set
            {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomDate(4, value);
            }
        }

        /// <summary>
        /// Gets and sets the fifth custom date field.
        /// </summary>
        public DateTime CustomDate5
        {
            get {
                if (bNoCustomer) return defaultDate;
                return ((DateTime)QSSession.Get(customer, "CustomDate5",null));
            }
            set
            {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomDate(5, value);
            }
        }



            /// <summary>
            /// Gets and sets the first custom number field.
            /// </summary>
            public double CustomNumber1
        {
            // The returned 0 when empty cannot be told apart from a stored 0.
            get {
                if (bNoCustomer) return 0;
                return ((double)QSSession.Get(customer, "CustomNumber1",null));
         }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomNumber(1, value);
            }
        }

        /// <summary>
        /// Gets and sets the second custom number field.
        /// </summary>
        public double CustomNumber2
        {
            get {
                if (bNoCustomer) return 0;
                return ((double)QSSession.Get(customer, "CustomNumber2",null));
         }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomNumber(2, value);
            }
        }

        /// <summary>
        /// Gets and sets the third custom number field.
        /// </summary>
        public double CustomNumber3
        {
            get {
                if (bNoCustomer) return 0;
                return ((double)QSSession.Get(customer, "CustomNumber3",null));
         }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomNumber(3, value);
            }
        }

        /// <summary>
        /// Gets and sets the fourth custom number field.
        /// </summary>
        public double CustomNumber4
        {
            get {
                if (bNoCustomer) return 0;
                return ((double)QSSession.Get(customer, "CustomNumber4",null));
         }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomNumber(4, value);
            }
        }

        /// <summary>
        /// Gets and sets the fifth custom number field.
        /// </summary>
        public double CustomNumber5
        {
            get {
                if (bNoCustomer) return 0;
                return ((double)QSSession.Get(customer, "CustomNumber5",null));
         }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                else SetCustomNumber(5, value);
            }
        }

        /// <summary>
        /// Gets and sets the first custom text field.
        /// </summary>
        public string CustomText1
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "CustomText1",null));
            }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                // The guard above throws first, so SetField only runs with a customer loaded.
                SetField("CustomText1", value, 30);
            }
        }

        /// <summary>
        /// Gets and sets the second custom text field.
        /// </summary>
        public string CustomText2
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "CustomText2",null));
            }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                SetField("CustomText2", value, 30);
            }
        }

        /// <summary>
        /// Gets and sets the third custom text field.
        /// </summary>
        public string CustomText3
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "CustomText3",null));
            }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                SetField("CustomText3", value, 30);
            }
        }

        /// <summary>
        /// Gets and sets the fourth custom text field.
        /// </summary>
        public string CustomText4
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "CustomText4",null));
            }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                SetField("CustomText4", value, 30);
            }
        }

        /// <summary>
        /// Gets and sets the fifth custom text field.
        /// </summary>
        public string CustomText5
        {
            get {
                if (bNoCustomer) return "";
                return ((string)QSSession.Get(customer, "CustomText5",null));
            }
            set {
                if (bNoCustomer) throw new System.Exception("No customer loaded. Cannot set variable");
                SetField("CustomText5", value, 30);
            }
        }

        //+++++++++++++++++++++++++++++++++++
        //Private subroutines
        //+++++++++++++++++++++++++++++++++++

        private void SetField(string sField, string sTextIn, int iMaxLength = 0)
        {
            // A null value is written as an empty string. Only non-null text is checked against
            // the limit, and a limit of 0 means no limit.
            string sText = "";
            if (sTextIn != null)
            {
      	        if(sTextIn.Length>iMaxLength && iMaxLength>0)
                    throw new System.Exception(sField + " exceeds maximum length of " + iMaxLength.ToString() + " characters.");
                sText = sTextIn;
            }

            Object Session = thisTrans.thisQS.Session;

            // The column name is concatenated unquoted, so sField must be one of the fixed names
            // used by this class. Only the value is quote-escaped.
            QSSession.ExecSQLQuery(Session,
                @"UPDATE Customer SET " + sField + " = '" + sText.Replace("'", "''")
                + @"' WHERE ID = " + CustomerID);
            // Re-attaching the same customer ID makes the register reload the record just written
            // by SQL. Without it, the cached customer object would still show the old value.
            QSSession.Exec(thisTrans.transaction, "SetCustomer", new Object[1] { CustomerID });

            //Must re-establish session and transaction because underlying COM object has been updated.
            Session = QSSession.Get(thisTrans.transaction, "Session", null);
            thisQS = new QSSession(Session, "");
            thisTrans = new QSTransaction(thisQS);
            // The customer object is refreshed, but bNoCustomer is not recomputed. It stays false
            // because a customer was loaded.
            customer = QSSession.Get(thisTrans.transaction, "Customer", null);
    }

        private void SetCustomNumber(int iCustom, double dNumber)
        {
            // Only CustomNumber1 to CustomNumber5 exist. Any other index throws before any SQL
            // runs.
            if(iCustom <1 || iCustom >5) throw new System.Exception("Custom Number must be 1, 2, 3, 4, or 5");
 
            Object Session = thisTrans.thisQS.Session;

            // InvariantCulture makes the decimal separator always ".". For example, 1.5 stays
            // "1.5", not "1,5", and the SQL literal stays valid.
            QSSession.ExecSQLQuery(Session, @"UPDATE Customer SET CustomNumber" + iCustom.ToString()
                + @" = " + dNumber.ToString(System.Globalization.CultureInfo.InvariantCulture) + @" WHERE ID = " + CustomerID);
            QSSession.Exec(thisTrans.transaction, "SetCustomer", new Object[1] { CustomerID });

            //Must re-establish session and transaction because underlying COM object has been updated.
            Session = QSSession.Get(thisTrans.transaction, "Session", null);
            thisQS = new QSSession(Session, "");
            thisTrans = new QSTransaction(thisQS);
            customer = QSSession.Get(thisTrans.transaction, "Customer", null);

        }

        private void SetCustomDate(int iCustom, DateTime dtDateTime)
        {
            if (iCustom < 1 || iCustom > 5) throw new System.Exception("Custom Date must be 1, 2, 3, 4, or 5");

            // The session is read from the customer object here, while the other setters use the
            // transaction's session.
            Object Session = QSSession.Get(customer, "Session", null);
            // Quoted literals inside the format force "/", " ", ":" and "." whatever the culture's
            // separators. For example, 2020-03-04 05:06:07.008 becomes '2020/03/04 05:06:07.008'.
            QSSession.ExecSQLQuery(Session, @"UPDATE Customer SET CustomDate" + iCustom.ToString()
                + @" = '" + dtDateTime.ToString("yyyy'/'MM'/'dd' 'HH':'mm':'ss'.'fff") + @"' WHERE ID = " + CustomerID);
            QSSession.Exec(thisTrans.transaction, "SetCustomer", new Object[1] { CustomerID });
            //Must re-establish session and transaction because underlying COM object has been updated.
            Session = QSSession.Get(thisTrans.transaction, "Session", null);
            thisQS = new QSSession(Session,"");
            thisTrans = new QSTransaction(thisQS);
            customer = QSSession.Get(thisTrans.transaction, "Customer", null);
        }
    }
}
