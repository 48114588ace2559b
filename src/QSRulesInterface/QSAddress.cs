using System;
using ADODB;

namespace QSRulesInterface
{
    /// <summary>
    /// Home or ship-to address of a customer. iCustID 0 means no customer: getters return "" and
    /// setters throw. Writes go straight to the database and are then reloaded.
    /// </summary>
    public class QSAddress
    {
        public Object address;

        public QSSession thisQS;

        private QSCustomer thisCust;

        private bool bShipTo;

        private int iShipToID;

        private int iCustID;

        /// <summary>
        /// Get address by QSCustomer
        /// </summary>
        /// <param name="qsc">Uses currently loaded customer</param>
        /// <param name="bShipping">Default is false, meaning get the home address. True will get the ship to address.</param>
        public QSAddress(QSCustomer qsc, bool bShipping = false)
        {
            thisCust = qsc;
            thisQS = qsc.thisQS;
            // Read directly from the customer object, not from QSCustomer's flag.
            iCustID = (int)QSSession.Get(qsc.customer, "ID", null);

            // Returning early leaves address null and bShipTo false. Every member checks iCustID
            // first, so address is never dereferenced.
            if (iCustID == 0) return;

            bShipTo = bShipping;

            if (bShipTo)
            {
                address = QSSession.Get(qsc.customer, "ShipToAddress", null);
                // This ID selects the ShipTo row that SetField updates for a ship-to address.
                iShipToID = (int)QSSession.Get(qsc.customer, "ShipToID", null);
            }
            else
            {
                address = QSSession.Get(qsc.customer, "HomeAddress", null);
            }
        }

        /// <summary>
        /// Gets and sets the city part of the address
        /// </summary>
        public string City
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "City",null));
            }
            set
            {
                if (iCustID != 0) SetField("City", value, 50);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }
        
        /// <summary>
        /// Gets and sets the company part of the address.
        /// </summary>
        public string Company
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "Company",null));
            }
            set
            {
                if (iCustID != 0) SetField("Company", value, 50);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }
        
        /// <summary>
        /// Gets and sets the country part of the address.
        /// </summary>
        public string Country
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "Country",null));
            }
            set
            {
                if (iCustID != 0) SetField("Country", value, 20);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Gets and sets the email address.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "EmailAddress",null));
            }
            set
            {
                if (iCustID != 0) SetField("EmailAddress", value, 255);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Gets and sets the fax number formatted in the address.
        /// </summary>
        public string Fax
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "FaxNumber",null));
            }
            set
            {
                if (iCustID != 0) SetField("FaxNumber", value, 30);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Returns the name as it appears on the address.
        /// </summary>
        public string Name
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "Name",null));
            }
        }

        /// <summary>
        /// Gets and sets the phone number formatted on the address.
        /// </summary>
        public string Phone
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "PhoneNumber",null));
            }
            set
            {
                if (iCustID != 0) SetField("PhoneNumber", value, 30);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Gets and sets the provincial state formatted on the address.
        /// </summary>
        public string ProvState
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "State",null));
            }
            set
            {
                if (iCustID != 0) SetField("State", value, 20);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Gets and sets the address 1 field of the address formatted on the address.
        /// </summary>
        public string Address1
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "StreetAddress",null));
            }
            set
            {
                // The database column is "Address", while the read uses the register's
                // "StreetAddress" property.
                if (iCustID != 0) SetField("Address", value, 50);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Gets and sets the address 2 field of the address formatted on the address.
        /// </summary>
        public string Address2
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "StreetAddress2",null));
            }
            set
            {
                if (iCustID != 0) SetField("Address2", value, 50);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }
        
        /// <summary>
        /// Gets and sets the title of the address, typically where in the address the name is formatted on the ticket.
        /// </summary>
        public string Title
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "Title",null));
            }
            set
            {
                // Title always goes to the Customer table, even for a ship-to address. See
                // SetField.
                if (iCustID != 0) SetField("Title", value, 20);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }

        /// <summary>
        /// Gets and sets the postal/zip code of the address.
        /// </summary>
        public string PostalZip
        {
            get
            {
                if (iCustID == 0) return "";
                return ((string)QSSession.Get(address, "Zip",null));
            }
            set
            {
                // 15-character limit, checked before any write.
                if (iCustID != 0) SetField("Zip", value, 15);
                else throw new System.Exception("No customer loaded. Cannot set variable");
            }
        }


        //+++++++++++++++++++++++++++++++++++
        //Private subroutines
        //+++++++++++++++++++++++++++++++++++

        private void SetField(string sField, string sTextIn, int iMaxLength = 0)
        {
            string sText = "";
            // A null value is written as an empty string. A limit of 0 turns off the length check.
            if (sTextIn != null)
            {
      	    if(sTextIn.Length>iMaxLength && iMaxLength>0)
                        throw new System.Exception(sField + " exceeds maximum length of " + iMaxLength.ToString() + " characters.");
                sText = sTextIn;
            }

            // Uses this address's own thisQS, which SetField replaces after each write.
            Object Session = thisQS.Session;
            //bypass the name write issue with individual shipping addys numbers: only affects BillTo's
            if (bShipTo && sField != "Title")
            {
                // The column name is bracketed but not escaped, so sField must be one of the fixed
                // names used in this class. The value has its quotes doubled.
                QSSession.ExecSQLQuery(Session,
            @"UPDATE ShipTo SET [" + sField + @"] = '" + sText.Replace("'", "''")
            + @"' WHERE ID = " + iShipToID);
            }
            else
            {
                // The home address fields live on the Customer row itself.
                QSSession.ExecSQLQuery(Session,
            @"UPDATE Customer SET [" + sField + @"] = '" + sText.Replace("'", "''")
            + @"' WHERE ID = " + iCustID);
            }
            // Re-attaching the customer makes the register pick up the SQL change. The owning
            // QSCustomer's transaction is replaced too, but its customer object and thisQS are not
            // refreshed.
            QSSession.Exec(thisCust.thisTrans.transaction, "SetCustomer", new Object[1] { iCustID });
            //Must re-establish session and transaction because underlying COM object has been updated.
            Session = QSSession.Get(thisCust.thisTrans.transaction, "Session", null);
            thisQS = new QSSession(Session, "");
            thisCust.thisTrans = new QSTransaction(thisQS);
            Object c = QSSession.Get(thisCust.thisTrans.transaction,"Customer", null);

            // Reloaded from the new customer object so later getters return the written value.
            if (bShipTo)
                address = QSSession.Get(c, "ShipToAddress", null);
            else
                address = QSSession.Get(c, "HomeAddress", null);
    }

        /// <summary>
        /// Sets the name of a single ship to address with first, last, and company being combined into the "name" field. This will not work for the bill to address, which is accessed through the Customer object.
        /// </summary>
        /// <param name="sText">Full name</param>
        public void SetName(string sText)
        {
            if (iCustID == 0) throw new System.Exception("No customer loaded. Cannot set variable");
            if (bShipTo)
            {
                // Ship-to rows store one combined Name field, limited to 50 characters.
                SetField("Name", sText, 50);
            }
            else
            {
                // A home address has no single name field. Use SetName(first, last).
                throw new System.Exception("Cannot set name for customer. First and last names must be set separately");
            }
        }

        /// <summary>
        /// Sets the name of the customer with first and last name. This will not work for ship to addresses, and name must be set as a single field in that case.
        /// </summary>
        /// <param name="sFirst">New first name</param>
        /// <param name="sLast">New last name</param>
        public void SetName(string sFirst, string sLast)
        {
            if (iCustID == 0) throw new System.Exception("No customer loaded. Cannot set variable");
            if (bShipTo)
            {
                throw new System.Exception("Cannot set first and last name separately for a shipping address. Name must be specified as single variable");
            }
            // Two separate writes, each with its own reload. A last name over 50 characters throws
            // before the first name is saved.
            if (sLast != null && sLast.Length > 50)
                throw new System.Exception("LastName exceeds maximum length of 50 characters.");
            SetField("FirstName", sFirst, 30);
            SetField("LastName", sLast, 50);
        }

    }
}
