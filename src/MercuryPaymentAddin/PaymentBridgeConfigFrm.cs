/*
 * Lets an administrator view and change the payment add-in's settings and patch the receipt
 * templates so they print credit-card slips, all through the QSSession in qs, which the caller
 * must set before the form loads. Load turns away non-admin cashiers, then copies stored settings
 * into the controls, keeping a control's designer default when a value is missing or out of range.
 * OK checks the inputs and sends one SQL batch that creates the MercuryPaymentBridge table if
 * needed and inserts or updates every field, some shared and some keyed by register. The receipt
 * button reads every Receipt row, passes each template through UpdateXML, copies changed rows
 * under a suffixed title and writes the new templates back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ADODB;
using QSRulesInterface;

namespace MercuryPaymentAddin
{
    public partial class PaymentBridgeConfigFrm : Form
    {
        /// <summary>
        /// Session handed in by the caller before the form is shown. Load reads qs.Cashier straight
        /// away, so a null here fails as the form opens. Every settings read, the save batch, the
        /// licence form and the receipt rewrite all go through this one object.
        /// </summary>
        public QSSession qs = null;

        /// <summary>
        /// Session-variable numbers as loaded from the database. They start at 1 and 2, the same
        /// defaults as nudSessionVar1 and nudSessionVar2, so they match the form when nothing is
        /// stored.
        /// </summary>
        int OriginalSessionVar1 = 1;
        int OriginalSessionVar2 = 2;

        /// <summary>
        /// All controls, their ranges and the event wiring used below are set up by
        /// InitializeComponent. No setting is read until the Load event fires.
        /// </summary>
        public PaymentBridgeConfigFrm ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the form is first shown. It gates on admin rights and then fills each control
        /// from stored settings. Each numeric setting is parsed inside its own empty try/catch, so
        /// one bad value leaves only that control at its default and the rest still load.
        /// </summary>
        private void PaymentBridgeConfigFrm_Load (object sender, EventArgs e)
        {
            // Non-admin cashiers get a message and the dialog ends before any setting is read, so
            // they never see stored IDs.
            if (!qs.Cashier.IsAdmin)
            {
                MessageBox.Show("Administrative rights are required.", PaymentBridge.AddinName);
                // Calling Close inside Load ends the dialog at once. The return after it keeps the
                // remaining reads from running on a form that is already closing.
                Close();
                return;
            }

            // Servers, SecurityLevel and the three SL values are read with GetSetting, and
            // btnOK_Click stores those same fields without a RegisterID. The other fields are read
            // with GetRSetting, and btnOK_Click stores those with the current register's ID.
            tbServers.Text = qs.GetSetting("Servers");
            tbUserID.Text = qs.GetRSetting("UserID");
            tbTerminalID.Text = qs.GetRSetting("TerminalID");
            tbMerchantID.Text = qs.GetRSetting("MerchantID");
            // The list holds only "English" and "French". If the stored text matches neither, no
            // item becomes selected, and OK then refuses to save until a language is picked.
            cbLanguage.SelectedItem = qs.GetRSetting("Language");
            // Convert.ToInt32 throws on text that is not a number, and the spinner throws on
            // values outside 1..254; the empty catch keeps the default 1 in both cases. A null
            // string converts to 0, which is below the minimum, so a missing setting also leaves
            // 1.
            try
            {
                string comport = qs.GetRSetting("ComPort");
                nudCOMPort.Value = Convert.ToInt32(comport);
            }
            catch
            {
            }
            // Only the exact text "Maximum" selects rbMax. Anything else, including a different
            // case or an empty value, falls back to Minimum.
            string securitylevel = qs.GetSetting("SecurityLevel");
            if (securitylevel == "Maximum")
            {
                rbMax.Checked = true;
            }
            else
            {
                rbMin.Checked = true;
            }

            // The Close Batch, Print Transaction Totals and Force Post spinners accept 0 to 30,
            // using the default minimum of 0. A stored "45" throws in the Value setter and leaves
            // 0, while a null string converts to 0 and is accepted.
            try
            {
                string secval = qs.GetSetting("SLCloseBatch");
                nudCloseBatch.Value = Convert.ToInt32(secval);
            }
            catch
            {
            }
            try
            {
                string secval = qs.GetSetting("SLPrintTotals");
                nudTransTotals.Value = Convert.ToInt32(secval);
            }
            catch
            {
            }
            try
            {
                string secval = qs.GetSetting("SLForcePost");
                nudForcePost.Value = Convert.ToInt32(secval);
            }
            catch
            {
            }
            try
            {
                string secval = qs.GetRSetting("SessionVariable1");
                // The field is assigned before the spinner's setter runs. A stored "12" therefore
                // sets OriginalSessionVar1 to 12 even though the 1..10 spinner rejects it and
                // keeps showing 1.
                nudSessionVar1.Value = OriginalSessionVar1 = Convert.ToInt32(secval);
            }
            catch
            {
            }
            try
            {
                string secval = qs.GetRSetting("SessionVariable2");
                // Works the same way as SessionVariable1, with a default of 2. Both spinners can
                // end up showing the same number here, and OK blocks that case.
                nudSessionVar2.Value = OriginalSessionVar2 = Convert.ToInt32(secval);
            }
            catch
            {
            }

            // The NETePay server and port are kept as plain text here. The port is checked for
            // being numeric only when OK is pressed.
            tbServer.Text = qs.GetRSetting("NETePayServer");
            tbPort.Text = qs.GetRSetting("NETePayPort");

            // tbPrinter is read-only, so after this the printer name changes only through
            // btnSelPrinter_Click.
            tbPrinter.Text = qs.GetRSetting("PrinterName");
        }

        /// <summary>
        /// Reverse lookup over a key-to-value map. It returns the first key whose value equals lid,
        /// in the dictionary's enumeration order. For example, with {5:10, 7:20}, a lid of 20
        /// returns 7.
        /// </summary>
        int GetIndex (Dictionary<int, int> ilist, int lid)
        {
            // A lid of 0 is treated as "no item" and returns -1 before the map is searched.
            if (lid == 0)
            {
                return -1;
            }
            // If no value matches, the result stays 0, which cannot be told apart from a match on
            // key 0. With {5:10}, a lid of 30 returns 0.
            int lindex = 0;
            foreach (int ival in ilist.Keys)
            {
                if (ilist[ival] == lid)
                {
                    lindex = ival;
                    break;
                }
            }
            return lindex;
        }

        /// <summary>
        /// Sets the Cancel result so the caller can tell that nothing was saved, then closes
        /// without touching the database.
        /// </summary>
        private void btnCancel_Click (object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Validates the inputs, then writes every setting in one SQL command and closes the dialog
        /// with an OK result. On any failed check it shows a message and returns, leaving the form
        /// open and the database unchanged.
        /// </summary>
        private void btnOK_Click (object sender, EventArgs e)
        {
            // NETePay server and port are not part of this check and may be left empty. The
            // language check uses SelectedIndex because a ComboBox in DropDownList style has no
            // free text to test.
            if (tbServers.Text == "" || tbMerchantID.Text == "" || tbTerminalID.Text == ""
                || tbUserID.Text == "" || tbPrinter.Text == "" || cbLanguage.SelectedIndex == -1)
            {
                MessageBox.Show("All Fields Required", PaymentBridge.AddinName);
                return;
            }
            try
            {
                // The conversion only tests the port; its result is discarded. "9000" passes,
                // while "90a" throws a FormatException and "99999999999" throws an
                // OverflowException, and the catch turns both into the numeric message. An empty
                // port skips the test.
                if (tbPort.Text != "")
                {
                    Convert.ToInt32(tbPort.Text);
                }
            }
            catch
            {
                MessageBox.Show("NETePay Port must be numeric", PaymentBridge.AddinName);
                return;
            }
            // The two numbers become distinct Session.VariableN names in the receipt templates, so
            // they must differ. Picking 3 and 3 is rejected here.
            if (nudSessionVar1.Value == nudSessionVar2.Value)
            {
                MessageBox.Show("The session variables cannot have the same number", PaymentBridge.AddinName);
                return;
            }

            // Save the info
            string RID = qs.Register.RegisterID.ToString();
            // Only the two radio-button states exist, so the stored level is always either
            // "Minimum" or "Maximum", matching what Load compares against.
            string secLev = "Minimum";
            if (rbMax.Checked)
            {
                secLev = "Maximum";
            }

            // The wait cursor covers the single round trip in ExecSQLQuery. The cursor is set back
            // to the default right after that call.
            Cursor.Current = Cursors.WaitCursor;
            // Builds one batch. Each value goes into a T-SQL variable; free-text fields have
            // single quotes doubled, so O'Neil becomes O''Neil inside its literal. The spinner
            // values and the language come from fixed ranges or lists and are inserted as they
            // are. The table is created if absent, then each field is updated if its row exists
            // and inserted otherwise. Servers, SecurityLevel and the SL values match on Field
            // alone and take the default RegisterID 0; the rest match on Field plus @RID, the
            // current register's ID.
            qs.SQLCommand = "DECLARE @RID INT SET @RID = " + RID + " " +
                            "DECLARE @SRV NVARCHAR(1024) SET @SRV = '" + tbServers.Text.Replace("'", "''") + "' " +
                            "DECLARE @UID NVARCHAR(1024) SET @UID = '" + tbUserID.Text.Replace("'", "''") + "' " +
                            "DECLARE @TID NVARCHAR(1024) SET @TID = '" + tbTerminalID.Text.Replace("'", "''") + "' " +
                            "DECLARE @MID NVARCHAR(1024) SET @MID = '" + tbMerchantID.Text.Replace("'", "''") + "' " +
                            "DECLARE @LNG NVARCHAR(1024) SET @LNG = '" + ((string)cbLanguage.SelectedItem) + "' " +
                            "DECLARE @CP NVARCHAR(1024) SET @CP = '" + nudCOMPort.Value.ToString() + "' " +
                            "DECLARE @SLM NVARCHAR(1024) SET @SLM = '" + secLev + "' " +
                            "DECLARE @SLC NVARCHAR(1024) SET @SLC = '" + nudCloseBatch.Value.ToString() + "' " +
                            "DECLARE @SLP NVARCHAR(1024) SET @SLP = '" + nudTransTotals.Value.ToString() + "' " +
                            "DECLARE @SLF NVARCHAR(1024) SET @SLF = '" + nudForcePost.Value.ToString() + "' " +
                            "DECLARE @SV1 NVARCHAR(1024) SET @SV1 = '" + nudSessionVar1.Value.ToString() + "' " +
                            "DECLARE @SV2 NVARCHAR(1024) SET @SV2 = '" + nudSessionVar2.Value.ToString() + "' " +
                            "DECLARE @NS NVARCHAR(1024) SET @NS = '" + tbServer.Text.Replace("'", "''") + "' " +
                            "DECLARE @NP NVARCHAR(1024) SET @NP = '" + tbPort.Text.Replace("'", "''") + "' " +
                            "DECLARE @PRN NVARCHAR(1024) SET @PRN = '" + tbPrinter.Text.Replace("'", "''") + "' " +
                            "IF NOT EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[dbo].[MercuryPaymentBridge]') " +
                             "AND OBJECTPROPERTY(id, N'IsUserTable') = 1) " +
                            "CREATE TABLE MercuryPaymentBridge (ID INT IDENTITY, RegisterID INT DEFAULT 0, " +
                             "Field NVARCHAR(1024), Setting NVARCHAR(1024)) " +
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'Servers') " +
                             "INSERT INTO MercuryPaymentBridge (Field, Setting) VALUES ('Servers', @SRV) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @SRV WHERE Field = 'Servers' " +

                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'UserID' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'UserID', @UID) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @UID WHERE Field = 'UserID' AND RegisterID = @RID " +

                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'TerminalID' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'TerminalID', @TID) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @TID WHERE Field = 'TerminalID' AND RegisterID = @RID " +
                             
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'MerchantID' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'MerchantID', @MID) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @MID WHERE Field = 'MerchantID' AND RegisterID = @RID " +

                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'Language' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'Language', @LNG) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @LNG WHERE Field = 'Language' AND RegisterID = @RID " +

                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'ComPort' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'ComPort', @CP) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @CP WHERE Field = 'ComPort' AND RegisterID = @RID " +

                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'SecurityLevel') " +
                             "INSERT INTO MercuryPaymentBridge (Field, Setting) VALUES ('SecurityLevel', @SLM) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @SLM WHERE Field = 'SecurityLevel' " +
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'SLCloseBatch') " +
                             "INSERT INTO MercuryPaymentBridge (Field, Setting) VALUES ('SLCloseBatch', @SLC) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @SLC WHERE Field = 'SLCloseBatch' " +
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'SLPrintTotals') " +
                             "INSERT INTO MercuryPaymentBridge (Field, Setting) VALUES ('SLPrintTotals', @SLP) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @SLP WHERE Field = 'SLPrintTotals' " +
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'SLForcePost') " +
                             "INSERT INTO MercuryPaymentBridge (Field, Setting) VALUES ('SLForcePost', @SLF) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @SLF WHERE Field = 'SLForcePost' " +
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'SessionVariable1' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'SessionVariable1', @SV1) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @SV1 WHERE Field = 'SessionVariable1' AND RegisterID = @RID " +
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'SessionVariable2' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'SessionVariable2', @SV2) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @SV2 WHERE Field = 'SessionVariable2' AND RegisterID = @RID " +

                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'NETePayServer' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'NETePayServer', @NS) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @NS WHERE Field = 'NETePayServer' AND RegisterID = @RID " +
                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'NETePayPort' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'NETePayPort', @NP) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @NP WHERE Field = 'NETePayPort' AND RegisterID = @RID " +

                            "IF NOT EXISTS (SELECT ID FROM MercuryPaymentBridge WHERE Field = 'PrinterName' AND RegisterID = @RID) " +
                             "INSERT INTO MercuryPaymentBridge (RegisterID, Field, Setting) VALUES (@RID, 'PrinterName', @PRN) " +
                            "ELSE " +
                             "UPDATE MercuryPaymentBridge SET Setting = @PRN WHERE Field = 'PrinterName' AND RegisterID = @RID ";
            // The whole batch, including table creation and every insert or update, goes to the
            // server as one command through qs.
            qs.ExecSQLQuery();
            Cursor.Current = Cursors.Default;
            // Setting DialogResult before Close lets a ShowDialog caller see OK and know the
            // settings were written.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Adds credit-slip support to one receipt template. It ensures the root has an Epson and a
        /// Mercury FONT, a PrintCreditCardSlip SUB, and a CALL to that SUB at the start of
        /// DOCUMENT. bUpdated reports whether anything was added. The return value is the
        /// re-serialized template, or "" when nothing changed, the input was empty or parsing
        /// failed.
        /// </summary>
        string UpdateXML (string sXMLDoc, string sessvar1, string sessvar2, out bool bUpdated)
        {
            bUpdated = false;
            // An empty template is left alone, and bUpdated stays false, so the caller skips that
            // column.
            if (sXMLDoc == "")
            {
                return "";
            }
            string sRes = "";
            XmlDocument xdoc = new XmlDocument();
            try
            {
                // PreserveWhitespace is set only after LoadXml. Whitespace-only text between
                // elements was therefore already dropped while the template was parsed.
                xdoc.LoadXml(sXMLDoc);
                xdoc.PreserveWhitespace = true;
                XmlNode baseNode = xdoc.FirstChild;
                // Picks the first element among the document's children, skipping any declaration
                // or comment. If the document has no element, baseNode ends up as its last child.
                for (int Loop = 0; Loop < xdoc.ChildNodes.Count; Loop++)
                {
                    baseNode = xdoc.ChildNodes[Loop];
                    if (baseNode.NodeType == XmlNodeType.Element)
                    {
                        break;
                    }
                }
                // Only direct children of the root are examined. A FONT, SUB or DOCUMENT nested
                // deeper is not seen, so a second copy could be added.
                XmlNodeList xnl = baseNode.ChildNodes;
                bool bEpson = false;
                bool bMercury = false;
                bool bCC = false;
                bool bCall = false;
                XmlNode nFNode = null;
                XmlNode nSubLoc = null;
                XmlNode nDocLoc = null;
                foreach (XmlNode node in xnl)
                {
                    try
                    {
                        // nFNode follows the last FONT child in document order. Both this block
                        // and the next assign it the same node, and it later decides where the new
                        // fonts go.
                        if(node.Name.ToUpper() == "FONT")
                        {
                            nFNode = node;
                        }
                        // Only the first attribute is checked, and it must be called name (any
                        // case) with the value mercury (any case). A FONT with no attributes
                        // throws here, and the empty catch lets the scan move on to the next
                        // check.
                        if (node.Name.ToUpper() == "FONT" && node.Attributes[0].Name.ToUpper() == "NAME" && node.Attributes[0].Value.ToLower() == "mercury")
                        {
                            bMercury = true;
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (node.Name.ToUpper() == "FONT")
                        {
                            nFNode = node;
                        }
                        if (node.Name.ToUpper() == "FONT" && node.Attributes[0].Name.ToUpper() == "NAME" && node.Attributes[0].Value.ToLower() == "epson")
                        {
                            bEpson = true;
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // Records the sibling just before the first SUB child. If that SUB is the
                        // root's first child, this stays null, and so does it when there is no SUB
                        // at all.
                        if (nSubLoc == null && node.Name.ToUpper() == "SUB")
                        {
                            nSubLoc = node.PreviousSibling;
                        }
                        // A SUB counts as the slip routine only when its first attribute is
                        // name="PrintCreditCardSlip", compared without regard to case.
                        if (node.Name.ToUpper() == "SUB" && node.Attributes[0].Name.ToUpper() == "NAME" && node.Attributes[0].Value.ToLower() == "printcreditcardslip")
                        {
                            bCC = true;
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // nDocLoc keeps the last DOCUMENT child seen. The CALL is later prepended
                        // to it.
                        if (node.Name.ToUpper() == "DOCUMENT")
                        {
                            nDocLoc = node;
                            foreach (XmlNode cnode in node.ChildNodes)
                            {
                                try
                                {
                                    // Looks at each DOCUMENT child's first child, usually its
                                    // text, for the routine name including its double quotes. A
                                    // child with no children throws a NullReferenceException,
                                    // which is caught so the other children are still checked.
                                    if (cnode.FirstChild.Value.Contains("\"PrintCreditCardSlip\""))
                                    {
                                        bCall = true;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Builds the Epson FONT. Each property is an element whose text keeps a space on
                // either side, in the same format as the other properties in this template.
                if (!bEpson)
                {
                    XmlNode fontNode = xdoc.CreateNode(XmlNodeType.Element, "FONT", xdoc.NamespaceURI);
                    XmlAttribute att = (XmlAttribute)xdoc.CreateNode(XmlNodeType.Attribute, "name", xdoc.NamespaceURI);
                    att.Value = "Epson";
                    fontNode.Attributes.Append(att);
                    XmlNode nameNode = xdoc.CreateNode(XmlNodeType.Element, "NAME", xdoc.NamespaceURI);
                    XmlNode textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"Control\" ";
                    nameNode.AppendChild(textNode1);
                    fontNode.AppendChild(nameNode);
                    XmlNode sizeNode = xdoc.CreateNode(XmlNodeType.Element, "SIZE", xdoc.NamespaceURI);
                    XmlNode textNode2 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode2.Value = " 1 ";
                    sizeNode.AppendChild(textNode2);
                    fontNode.AppendChild(sizeNode);
                    XmlNode boldNode = xdoc.CreateNode(XmlNodeType.Element, "BOLD", xdoc.NamespaceURI);
                    XmlNode textNode3 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode3.Value = " False ";
                    boldNode.AppendChild(textNode3);
                    fontNode.AppendChild(boldNode);
                    XmlNode ulNode = xdoc.CreateNode(XmlNodeType.Element, "UNDERLINE", xdoc.NamespaceURI);
                    XmlNode textNode4 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode4.Value = " False ";
                    ulNode.AppendChild(textNode4);
                    fontNode.AppendChild(ulNode);
                    XmlNode italicNode = xdoc.CreateNode(XmlNodeType.Element, "ITALIC", xdoc.NamespaceURI);
                    XmlNode textNode5 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode5.Value = " False ";
                    italicNode.AppendChild(textNode5);
                    fontNode.AppendChild(italicNode);
                    XmlNode colorNode = xdoc.CreateNode(XmlNodeType.Element, "COLOR", xdoc.NamespaceURI);
                    XmlNode textNode6 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode6.Value = " vbBlack ";
                    colorNode.AppendChild(textNode6);
                    fontNode.AppendChild(colorNode);
                    XmlNode revNode = xdoc.CreateNode(XmlNodeType.Element, "REVERSE", xdoc.NamespaceURI);
                    XmlNode textNode7 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode7.Value = " False ";
                    revNode.AppendChild(textNode7);
                    fontNode.AppendChild(revNode);
                    XmlNode cplNode = xdoc.CreateNode(XmlNodeType.Element, "CPL", xdoc.NamespaceURI);
                    XmlNode textNode8 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode8.Value = " 44 ";
                    cplNode.AppendChild(textNode8);
                    fontNode.AppendChild(cplNode);
                    // InsertAfter with a null reference node inserts at the start of the root.
                    // nFNode is moved to the new node so that the Mercury font, if also missing,
                    // lands directly after Epson.
                    nFNode = baseNode.InsertAfter(fontNode, nFNode);
                    bUpdated = true;
                }
                // The Mercury FONT uses Courier New. The slip tables built below refer to it by
                // the name "Mercury".
                if (!bMercury)
                {
                    XmlNode fontNode = xdoc.CreateNode(XmlNodeType.Element, "FONT", xdoc.NamespaceURI);
                    XmlAttribute att = (XmlAttribute)xdoc.CreateNode(XmlNodeType.Attribute, "name", xdoc.NamespaceURI);
                    att.Value = "Mercury";
                    fontNode.Attributes.Append(att);
                    XmlNode nameNode = xdoc.CreateNode(XmlNodeType.Element, "NAME", xdoc.NamespaceURI);
                    XmlNode textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"Courier New\" ";
                    nameNode.AppendChild(textNode1);
                    fontNode.AppendChild(nameNode);
                    XmlNode sizeNode = xdoc.CreateNode(XmlNodeType.Element, "SIZE", xdoc.NamespaceURI);
                    XmlNode textNode2 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode2.Value = " 7 ";
                    sizeNode.AppendChild(textNode2);
                    fontNode.AppendChild(sizeNode);
                    XmlNode ulNode = xdoc.CreateNode(XmlNodeType.Element, "UNDERLINE", xdoc.NamespaceURI);
                    XmlNode textNode3 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode3.Value = " False ";
                    ulNode.AppendChild(textNode3);
                    fontNode.AppendChild(ulNode);
                    XmlNode italicNode = xdoc.CreateNode(XmlNodeType.Element, "ITALIC", xdoc.NamespaceURI);
                    XmlNode textNode4 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode4.Value = " False ";
                    italicNode.AppendChild(textNode4);
                    fontNode.AppendChild(italicNode);
                    XmlNode colorNode = xdoc.CreateNode(XmlNodeType.Element, "COLOR", xdoc.NamespaceURI);
                    XmlNode textNode5 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode5.Value = " vbBlack ";
                    colorNode.AppendChild(textNode5);
                    fontNode.AppendChild(colorNode);
                    // When Epson already existed, nFNode is still the last existing FONT, so
                    // Mercury goes after it. When there was no FONT at all and Epson already
                    // existed, nFNode is null and Mercury goes first.
                    baseNode.InsertAfter(fontNode, nFNode);
                    bUpdated = true;
                }
                // Builds the PrintCreditCardSlip SUB with two sections. The customer copy is
                // printed when sessvar1 has text and the merchant copy when sessvar2 has text.
                // Each section ends with a page break.
                if (!bCC)
                {
                    XmlNode subNode = xdoc.CreateNode(XmlNodeType.Element, "SUB", xdoc.NamespaceURI);
                    XmlAttribute att = (XmlAttribute)xdoc.CreateNode(XmlNodeType.Attribute, "name", xdoc.NamespaceURI);
                    att.Value = "PrintCreditCardSlip";
                    subNode.Attributes.Append(att);
                    XmlNode ifNode1 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    XmlNode condNode = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    XmlNode textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    // With sessvar1 set to "Session.Variable1", the condition text becomes "
                    // LEN(Session.Variable1) ".
                    textNode1.Value = " LEN(" + sessvar1 + ") ";
                    condNode.AppendChild(textNode1);
                    ifNode1.AppendChild(condNode);
                    XmlNode thenNode = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    XmlNode firstTable = xdoc.CreateNode(XmlNodeType.Element, "TABLE", xdoc.NamespaceURI);
                    XmlNode firstFont = xdoc.CreateNode(XmlNodeType.Element, "FONT", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"Mercury\" ";
                    firstFont.AppendChild(textNode1);
                    firstTable.AppendChild(firstFont);
                    XmlNode firstBorder = xdoc.CreateNode(XmlNodeType.Element, "BORDER", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " tbNone ";
                    firstBorder.AppendChild(textNode1);
                    firstTable.AppendChild(firstBorder);
                    XmlNode fcolhdrNode = xdoc.CreateNode(XmlNodeType.Element, "COLUMNHEADER", xdoc.NamespaceURI);
                    XmlNode falignNode = xdoc.CreateNode(XmlNodeType.Element, "ALIGNMENT", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"^~\" ";
                    falignNode.AppendChild(textNode1);
                    fcolhdrNode.AppendChild(falignNode);
                    XmlNode sizeNode = xdoc.CreateNode(XmlNodeType.Element, "WIDTH", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " PageWidth ";
                    sizeNode.AppendChild(textNode1);
                    // Only clones of sizeNode are ever appended. A node can have just one parent,
                    // so appending the same node twice would move it rather than copy it.
                    fcolhdrNode.AppendChild(sizeNode.Clone());
                    firstTable.AppendChild(fcolhdrNode);
                    // This empty row is appended once as itself. Every later spacing row uses a
                    // Clone for the same single-parent reason.
                    XmlNode blankRowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = "";
                    blankRowNode.AppendChild(textNode1);
                    firstTable.AppendChild(blankRowNode);
                    XmlNode rowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"Copie Client / Customer Copy\" ";
                    rowNode.AppendChild(textNode1);
                    firstTable.AppendChild(rowNode);
                    firstTable.AppendChild(blankRowNode.Clone());
                    firstTable.AppendChild(blankRowNode.Clone());
                    thenNode.AppendChild(firstTable);
                    // Second table: one conditional row each for store name, two address lines,
                    // city/state/zip, phone and fax. Each row prints only when its LEN is
                    // non-zero.
                    XmlNode secondTable = xdoc.CreateNode(XmlNodeType.Element, "TABLE", xdoc.NamespaceURI);
                    secondTable.AppendChild(firstFont.Clone());
                    secondTable.AppendChild(firstBorder.Clone());
                    secondTable.AppendChild(fcolhdrNode.Clone());
                    XmlNode ifNode2 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    XmlNode ifCondNode = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " LEN(Store.Name) ";
                    ifCondNode.AppendChild(textNode1);
                    ifNode2.AppendChild(ifCondNode);
                    XmlNode ifThenNode = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    XmlNode ifRowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " Store.Name ";
                    ifRowNode.AppendChild(textNode1);
                    ifThenNode.AppendChild(ifRowNode);
                    ifNode2.AppendChild(ifThenNode);
                    secondTable.AppendChild(ifNode2);
                    ifNode2 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    ifCondNode = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " LEN(Store.Address1) ";
                    ifCondNode.AppendChild(textNode1);
                    ifNode2.AppendChild(ifCondNode);
                    ifThenNode = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    ifRowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " Store.Address1 ";
                    ifRowNode.AppendChild(textNode1);
                    ifThenNode.AppendChild(ifRowNode);
                    ifNode2.AppendChild(ifThenNode);
                    secondTable.AppendChild(ifNode2);
                    ifNode2 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    ifCondNode = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " LEN(Store.Address2) ";
                    ifCondNode.AppendChild(textNode1);
                    ifNode2.AppendChild(ifCondNode);
                    ifThenNode = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    ifRowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " Store.Address2 ";
                    ifRowNode.AppendChild(textNode1);
                    ifThenNode.AppendChild(ifRowNode);
                    ifNode2.AppendChild(ifThenNode);
                    secondTable.AppendChild(ifNode2);
                    ifNode2 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    ifCondNode = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " LEN(Store.CityStateZip) ";
                    ifCondNode.AppendChild(textNode1);
                    ifNode2.AppendChild(ifCondNode);
                    ifThenNode = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    ifRowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " Store.CityStateZip ";
                    ifRowNode.AppendChild(textNode1);
                    ifThenNode.AppendChild(ifRowNode);
                    ifNode2.AppendChild(ifThenNode);
                    secondTable.AppendChild(ifNode2);
                    ifNode2 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    ifCondNode = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " LEN(Store.Phone) ";
                    ifCondNode.AppendChild(textNode1);
                    ifNode2.AppendChild(ifCondNode);
                    ifThenNode = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    ifRowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " Store.Phone ";
                    ifRowNode.AppendChild(textNode1);
                    ifThenNode.AppendChild(ifRowNode);
                    ifNode2.AppendChild(ifThenNode);
                    secondTable.AppendChild(ifNode2);
                    ifNode2 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    ifCondNode = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " LEN(Store.Fax) ";
                    ifCondNode.AppendChild(textNode1);
                    ifNode2.AppendChild(ifCondNode);
                    ifThenNode = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    ifRowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " Store.Fax ";
                    ifRowNode.AppendChild(textNode1);
                    ifThenNode.AppendChild(ifRowNode);
                    ifNode2.AppendChild(ifThenNode);
                    secondTable.AppendChild(ifNode2);
                    thenNode.AppendChild(secondTable);
                    // Third table is left-aligned. It prints the text held in the first session
                    // variable between blank rows.
                    XmlNode thirdTable = xdoc.CreateNode(XmlNodeType.Element, "TABLE", xdoc.NamespaceURI);
                    thirdTable.AppendChild(firstFont.Clone());
                    thirdTable.AppendChild(firstBorder.Clone());
                    XmlNode scolhdrNode = xdoc.CreateNode(XmlNodeType.Element, "COLUMNHEADER", xdoc.NamespaceURI);
                    XmlNode salignNode = xdoc.CreateNode(XmlNodeType.Element, "ALIGNMENT", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"<\" ";
                    salignNode.AppendChild(textNode1);
                    scolhdrNode.AppendChild(salignNode);
                    scolhdrNode.AppendChild(sizeNode.Clone());
                    thirdTable.AppendChild(scolhdrNode);
                    thirdTable.AppendChild(blankRowNode.Clone());
                    rowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    // For "Session.Variable1" this row's text becomes " Session.Variable1 ".
                    textNode1.Value = " " + sessvar1 + " ";
                    rowNode.AppendChild(textNode1);
                    thirdTable.AppendChild(rowNode);
                    thirdTable.AppendChild(blankRowNode.Clone());
                    thirdTable.AppendChild(blankRowNode.Clone());
                    thenNode.AppendChild(thirdTable);
                    // Fourth table switches to the Epson font. Its header text is "P", and the
                    // template values here are kept exactly as given.
                    XmlNode fourthTable = xdoc.CreateNode(XmlNodeType.Element, "TABLE", xdoc.NamespaceURI);
                    XmlNode secondFont = xdoc.CreateNode(XmlNodeType.Element, "FONT", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"Epson\" ";
                    secondFont.AppendChild(textNode1);
                    fourthTable.AppendChild(secondFont);
                    fourthTable.AppendChild(firstBorder.Clone());
                    XmlNode tcolhdrNode = xdoc.CreateNode(XmlNodeType.Element, "COLUMNHEADER", xdoc.NamespaceURI);
                    tcolhdrNode.AppendChild(salignNode.Clone());
                    tcolhdrNode.AppendChild(sizeNode.Clone());
                    XmlNode textNode2 = xdoc.CreateNode(XmlNodeType.Element, "TEXT", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"P\" ";
                    textNode2.AppendChild(textNode1);
                    tcolhdrNode.AppendChild(textNode2);
                    fourthTable.AppendChild(tcolhdrNode);
                    thenNode.AppendChild(fourthTable);
                    ifNode1.AppendChild(thenNode);
                    // NEWPAGE sits inside the IF but after THEN, with PAPERCUTPERCENT read from
                    // CCPaperCutPercent.
                    XmlNode fifthTable = xdoc.CreateNode(XmlNodeType.Element, "NEWPAGE", xdoc.NamespaceURI);
                    XmlNode fifthTableC = xdoc.CreateNode(XmlNodeType.Element, "PAPERCUTPERCENT", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " CCPaperCutPercent ";
                    fifthTableC.AppendChild(textNode1);
                    fifthTable.AppendChild(fifthTableC);
                    ifNode1.AppendChild(fifthTable);
                    subNode.AppendChild(ifNode1);
                    // The merchant section is gated on the second session variable's length. Apart
                    // from its own header table it is built from clones.
                    XmlNode ifNode3 = xdoc.CreateNode(XmlNodeType.Element, "IF", xdoc.NamespaceURI);
                    XmlNode if3Cond = xdoc.CreateNode(XmlNodeType.Element, "CONDITION", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " LEN(" + sessvar2 + ") ";
                    if3Cond.AppendChild(textNode1);
                    ifNode3.AppendChild(if3Cond);
                    XmlNode if3Then = xdoc.CreateNode(XmlNodeType.Element, "THEN", xdoc.NamespaceURI);
                    XmlNode if3Table = xdoc.CreateNode(XmlNodeType.Element, "TABLE", xdoc.NamespaceURI);
                    if3Table.AppendChild(firstFont.Clone());
                    if3Table.AppendChild(firstBorder.Clone());
                    if3Table.AppendChild(fcolhdrNode.Clone());
                    if3Table.AppendChild(blankRowNode.Clone());
                    rowNode = xdoc.CreateNode(XmlNodeType.Element, "ROW", xdoc.NamespaceURI);
                    textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"Copie Marchand / Merchant Copy\" ";
                    rowNode.AppendChild(textNode1);
                    if3Table.AppendChild(rowNode);
                    if3Table.AppendChild(blankRowNode.Clone());
                    if3Table.AppendChild(blankRowNode.Clone());
                    if3Then.AppendChild(if3Table);
                    // The merchant copy reuses clones of the second, third and fourth tables.
                    // Those rows are therefore identical to the customer copy's, including the row
                    // taken from sessvar1.
                    if3Then.AppendChild(secondTable.Clone());
                    if3Then.AppendChild(thirdTable.Clone());
                    if3Then.AppendChild(fourthTable.Clone());
                    ifNode3.AppendChild(if3Then);
                    ifNode3.AppendChild(fifthTable.Clone());
                    subNode.AppendChild(ifNode3);
                    // InsertBefore with a null reference appends at the end of the root. That
                    // happens when there is no SUB, or when the first SUB is the root's first
                    // child. Otherwise the routine goes in before the node that precedes the first
                    // SUB.
                    baseNode.InsertBefore(subNode, nSubLoc);
                    bUpdated = true;
                }
                // Adds the CALL only when no DOCUMENT child already names the routine. Without the
                // CALL the routine would be defined but never run.
                if(!bCall)
                {
                    XmlNode callNode = xdoc.CreateNode(XmlNodeType.Element, "CALL", xdoc.NamespaceURI);
                    XmlNode textNode1 = xdoc.CreateNode(XmlNodeType.Text, "#text", xdoc.NamespaceURI);
                    textNode1.Value = " \"PrintCreditCardSlip\" ";
                    callNode.AppendChild(textNode1);
                    // PrependChild places the call first in DOCUMENT. With no DOCUMENT child,
                    // nDocLoc is null and this throws. The outer catch then shows the message and
                    // returns "", while bUpdated may already be true.
                    nDocLoc.PrependChild(callNode);
                    bUpdated = true;
                }

                // Returning "" for an unchanged template keeps the caller from writing it back or
                // counting it.
                if (!bUpdated)
                {
                    return "";
                }

                // Serializes with tab indentation into memory as UTF-8, then decodes the bytes
                // back into a string for the filtering pass below.
                MemoryStream mStream = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(mStream, Encoding.UTF8);
                writer.IndentChar = '\t';
                writer.Formatting = Formatting.Indented;
                xdoc.Save(writer);
                sRes = "";
                byte[] bt = mStream.ToArray();
                string sText = Encoding.UTF8.GetString(bt);
                // Everything up to and including the first '\n' is dropped, along with every later
                // '\n'. Carriage returns and tabs are kept. If the output has no '\n' at all, the
                // result is "".
                bool bLineStarted = false;
                for(int i=0;i<sText.Length;i++)
                {
                    char ch = sText[i];
                    if(ch=='\n')
                    {
                        bLineStarted = true;
                    }
                    else
                    {
                        if(bLineStarted)
                        {
                            sRes = sRes + ch;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A load or edit failure shows the parser's message and returns "", so this
                // template is not written. bUpdated keeps whatever value it had reached before the
                // failure.
                MessageBox.Show("There was an error in the receipt template. " + ex.Message, PaymentBridge.AddinName);
                return "";
            }
            return sRes;
        }

        /// <summary>
        /// Lets the user pick the slip printer with the standard print dialog. This is the only way
        /// tbPrinter changes, since it is read-only.
        /// </summary>
        private void btnSelPrinter_Click (object sender, EventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            // Preselects the current printer so the dialog opens on the saved choice.
            if (tbPrinter.Text != "")
            {
                pd.PrinterSettings.PrinterName = tbPrinter.Text;
            }

            // Cancelling the dialog keeps the old name.
            if (pd.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            tbPrinter.Text = pd.PrinterSettings.PrinterName;
        }

        /// <summary>
        /// Opens the licensing form modally on the same session.
        /// </summary>
        private void btnLicense_Click (object sender, EventArgs e)
        {
            LicensingFrm lfrm = new LicensingFrm();
            lfrm.qs = qs;
            lfrm.ShowDialog();
        }

        /// <summary>
        /// Rewrites every receipt template that lacks the slip parts. Each changed row is first
        /// copied under a backup title, and then each changed column is updated. The session
        /// variable names come from the spinners as they stand now, not from the saved settings.
        /// </summary>
        private void btnReceipts_Click (object sender, EventArgs e)
        {
            // A spinner value of 3 gives "Session.Variable3"; the 1..10 range yields
            // Session.Variable1 through Session.Variable10.
            string sessvar1 = "Session.Variable" + nudSessionVar1.Value.ToString();
            string sessvar2 = "Session.Variable" + nudSessionVar2.Value.ToString();

            Dictionary<int, Dictionary<string, string>> rlist = new Dictionary<int, Dictionary<string, string>>();
            // The reads below take the columns by position. The order in this SELECT must match
            // the order of the TemplateX keys used in the loop.
            qs.SQLCommand = "SELECT ID, TemplateCancel, TemplateDrop, TemplateLayaway, TemplatePayment, TemplatePayout, " +
                            "TemplateQuote, TemplateSale, TemplateWorkOrder FROM Receipt ";
            Recordset rs1 = qs.ExecSQLRead();
            while (!rs1.EOF)
            {
                Dictionary<string, string> xlist = new Dictionary<string, string>();
                int fIdx = 0;
                // fIdx starts at 0 for ID and moves up one per read. Inserting a column into the
                // SELECT would shift every template after it.
                int rid = (int)rs1.Fields[fIdx++].Value;
                string xdoc = (string)rs1.Fields[fIdx++].Value;
                bool bUpdateIt = false;
                bool bUpdated = false;
                // bUpdated is reset on each call. bUpdateIt collects whether any of the row's
                // eight templates changed.
                string sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                // Only non-empty results are stored. A template that failed partway can still mark
                // the row, yet is left out of xlist and not overwritten.
                if (sRes != "")
                {
                    xlist.Add("TemplateCancel", sRes);
                }
                xdoc = (string)rs1.Fields[fIdx++].Value;
                sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                if (sRes != "")
                {
                    xlist.Add("TemplateDrop", sRes);
                }
                xdoc = (string)rs1.Fields[fIdx++].Value;
                sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                if (sRes != "")
                {
                    xlist.Add("TemplateLayaway", sRes);
                }
                xdoc = (string)rs1.Fields[fIdx++].Value;
                sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                if (sRes != "")
                {
                    xlist.Add("TemplatePayment", sRes);
                }
                xdoc = (string)rs1.Fields[fIdx++].Value;
                sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                if (sRes != "")
                {
                    xlist.Add("TemplatePayout", sRes);
                }
                xdoc = (string)rs1.Fields[fIdx++].Value;
                sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                if (sRes != "")
                {
                    xlist.Add("TemplateQuote", sRes);
                }
                xdoc = (string)rs1.Fields[fIdx++].Value;
                sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                if (sRes != "")
                {
                    xlist.Add("TemplateSale", sRes);
                }
                xdoc = (string)rs1.Fields[fIdx++].Value;
                sRes = UpdateXML(xdoc, sessvar1, sessvar2, out bUpdated);
                if (bUpdated)
                {
                    bUpdateIt = true;
                }
                if (sRes != "")
                {
                    xlist.Add("TemplateWorkOrder", sRes);
                }
                // Rows with no changes are left out entirely, so they get no backup and no UPDATE.
                if (bUpdateIt)
                {
                    rlist.Add(rid, xlist);
                }
                rs1.MoveNext();
            }
            // The recordset is fully read and closed before any write, so the inserts and updates
            // below do not change rows while they are still being read.
            rs1.Close();

            foreach (int rid in rlist.Keys)
            {
                // Copies the row before changing it. Style 14 gives hh:mi:ss:mmm, so at 10:25:43
                // the title "Sales" becomes "Sales-b2543". Rows whose title has "-b" six
                // characters from the end, such as "Sales-b2543" (length 11, start 6), are not
                // copied again. TemplateReport is copied along with the others.
                qs.SQLCommand = "DECLARE @DT NVARCHAR(MAX) SET @DT = SUBSTRING(CONVERT(NVARCHAR, GETDATE(), 14), 4, 2) + SUBSTRING(CONVERT(NVARCHAR, GETDATE(), 14), 7, 2) " +
                                "INSERT INTO Receipt ([Description], Title, TemplateCancel, TemplateDrop, TemplateLayaway, TemplatePayment, TemplatePayout, TemplateQuote, TemplateReport, " +
                                "TemplateSale, TemplateWorkOrder)  SELECT [Description], Title + '-b' + @DT, TemplateCancel, TemplateDrop, TemplateLayaway, TemplatePayment, TemplatePayout, TemplateQuote, TemplateReport, TemplateSale, " +
                                "TemplateWorkOrder FROM Receipt WHERE ID = " + rid + 
                                " AND SUBSTRING(Title, LEN(Title) - 5, 2) <> '-b' ";
                // The copy runs before the UPDATEs, so it holds the templates as they were.
                qs.ExecSQLQuery();
                Dictionary<string, string> tlist = rlist[rid];
                foreach (string tid in tlist.Keys)
                {
                    string txml = tlist[tid];
                    // The column name comes from the fixed keys added above. The XML has its
                    // single quotes doubled so it can sit inside the literal.
                    qs.SQLCommand = "UPDATE Receipt SET " + tid + " = '" + txml.Replace("'", "''") + "' WHERE ID = " + rid.ToString() + " ";
                    qs.ExecSQLQuery();
                }
            }

            // This message appears after the loop even when no row needed a change.
            MessageBox.Show("Receipt templates have been updated.", PaymentBridge.AddinName);
        }
    }
}
