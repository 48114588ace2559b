/*
 * Prepares the point of sale for the payment add-in and checks that the PIN pad can be reached. On
 * each call it installs a custom button for the PaymentBridge command if none exists, creates the
 * add-in's two tables if missing, and starts the local payment host process when the configured
 * server is local or unset. It then sends an AddSignature request without UI, shows the result
 * when the status is not Success, and otherwise stores the returned sequence number. A processing
 * screen and wait cursor are shown throughout.
 */
using System;
using Transaction;
using MercuryShield;
using MSEnum;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace MercuryPaymentAddin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("MercuryPaymentAddin.StartPOS")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class StartPOS
    {
        /// <summary>
        /// Rebuilt from the session passed to each Process call.
        /// </summary>
        private QSRulesInterface.QSSession qs;

        public static string AddinName = "Mercury Payment Bridge";

        public bool Process(object session)
        {
            // The wait cursor is set before the try block, so it is already active if building the
            // session throws.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // Kept null until the screen is created so the catch block knows whether there is a
            // screen to close.
            ProcessingScreen ps = null;

            try
            {
                qs = new QSRulesInterface.QSSession(session, "MercuryPaymentBridge");
                // The button is installed only when no CustomButtons row already has the
                // PaymentBridge command.
                bool install = true;
                string Query = "SELECT ID FROM CustomButtons WHERE Command = 'MercuryPaymentAddin.PaymentBridge' ";
                ADODB.Recordset rSet = (ADODB.Recordset)Objs.Exec(session, "OpenRecordset", Query, true);
                if (!rSet.EOF)
                    install = false;
                rSet.Close();

                if (install)
                {
                    // The batch sets the new button number to one above the current highest, or to
                    // 1 when the table is empty; for example, existing numbers 1 to 4 give 5. It
                    // repeats the existence check so it cannot add a second row, and the Picture
                    // value is a fixed binary literal. The closing SELECT 0 makes the batch return
                    // a row set, which is closed at once.
                    Query = "DECLARE @NUM INT SET @NUM = (SELECT ISNULL(MAX(Number), 0) + 1 FROM CustomButtons) IF NOT EXISTS (SELECT Number FROM CustomButtons WHERE Command = 'MercuryPaymentAddin.PaymentBridge') INSERT INTO CustomButtons (Number, Caption, Description, Command, Style, UseMask, MaskColor, Picture) VALUES (@NUM, '', '', 'MercuryPaymentAddin.PaymentBridge', 7, 1, 16777215, 0x4749463839619A002300F70000040204142A5404162C04426C04263C043E6C0C1E3C040E1C043654044E84041E2C0C264C043A64040A0C044A7C0416240432540C1A34045694042E4C041A2C04467C0426440C224404122404365C04568C041E34142A4C04060C04427404223C04528C042A4C043E64040A1414325C042A4414365C042234040604142E540C162C043A7404121C045284143664044E7C0C16241432540C1A2C0C26440C1224043A5C0C1E340446740C223C0C2A4C040E140000000000640000ED000012000000736C6C000000006E0000000000840800EA0000120A000000FF02F8FF008500008F010077C8500050EA00221200000000988228037000008F00007700F82143E88300018F3A017700F00C5CE7AE001279550077008000730E0000210065000000CC2E72FB6700126973006600150043E11A3A8B1D5C77005574D87351DF65E41172007773FE00C7FF01BCFF0011FF00770000F36500928F007777005136080065EA008F1200770000002700003C00008F00007700802CB00E3C87218F240077008054000EAE80217924007700FA00D02B00EA8F001277000034006100010000006DC0000078D82C0EDFEB211112007700FCE072E9E99B121218000077CE00DFCE00C411007477002600CCFE00FBFF1912FF0000FF0015C700E1BC008B1100777780CC220E5FBD21E41100007700FEB000FF8700FF2400FF0000180401EAA2001212000077DDA833CEF793111277777751480200EA00001200000000008000000E01002100000000000C30009EEA00D71200760000010C6E00DF000011690077000234017F000000000000C00050F50C01EBEB191212000000000C0000A100004F000000008050CC0100FB19001200000000587200EB9B0012180000771D230700E0DA0011770077260070FE75BDFF1B4FFF0000FF509C0401C8A2194F1200007762348800008100004200C0005854B0E8EA871F12240000000100000001000000000000006244F500E0EB0011120077007401E8E900DF1200110000774500570000930000770077514338E83A1ADF001D11380077FF2E6AFF6771FF6948FF660021F90401000000002C000000009A0023000708FF0001081C48B0A0C18308132A5CC8B0A1C387102302E8B0C0854513163366C4E882A3C68F20398ABC48B224090A020FCCE030A3C4CA193372E848288025CC9B392E3410A822C7CD05308106FD39C3C08311113B60B0717386D0A7439DCEB8D061200A03203B66D5CA7524D7AD6033CEA8DA81C3478E241E20C440626B8A03027168F4DA7523890036902EC4308344DBB925BD628CA177E0811425C32A5E1C32630E811D4A00CE4802C341166D3D6A4CA117C75FC61E39CE285C900562C18C2D92203DD046EAD7B05D04D8D9E1C2D78F690DEA407C36E35B81586F27564C42864119B1DDB21EA8238280083228408F2E837A04E932AE43C7CE7DBBF7EC1B645CFFF0C879A20DCD1B2F5A263822C757F4296602F0DC5B71688B1108AA48BE1582DE112C1C70800E3A8CD04003062638C2820C22E860820F4608E108F275E09E4529B020100593E1A69655332CF6DB7C1D26971B00234C901E7FAAC105800E1980A0810412CC68638D1AE4A8638E35F678E38C3E06A9C1003BE580D68718A0375C6504C9D521799D65F6510C423595C367B78D0500726E35E5E59730E150D5400A24C0639034A6A9E68F42B269A307488578517E001C40025D2B9E08806BC28134627020E190909380C500D70689613483440735C0808C3FEE28A99B38D2C8A60437CC848347060834026F8B99B01E875BC1271F7D75098A9085593119815B321CFFC0020B34B08081AD2CE83066431B64900102BE062BACB0C0FEEA6BB1C042F0A88D0EA8F5AA58023570617D9A31C9D66DE8713422A11F75BA560C4BAA85D98A2BD265025ECB31FA500710D898004AFB3906999C756D45C2011D803A9C9F516695030C2CA80083C018C080EA8A3974C6A2583B1544C104255810710914571C420910674CF1041C771C020408C005418F20100040928EED8402B761A16543452D7FF467608D3146E744D3E2492D65EB11A400032230C0400D42133DF4D144D790B4D24467208207284D706309757E561E00CF2AE957B65AE1E917B9F1C58565CCF55AA4E5401DB09C9C092E12D4010143D740ECB1C3D69DC1002895E023042F5AFFBDDE03596194C203722AB9D50C0F4CBB998B6AEB1CD6D9051DA03868240580C2651330606C067277CEF9E7C2D630C0060058C0A30619A008EA89D7DEE70293F432C6D9A7595D4D9FE1659F45BA421DA880430E1CE400BCF0C15F09960D09F53AB4DDA11B3BC007009CD0428F22E0AC114A28DED92AE9ACD25C2F933A48C9D5CCE43246C206BBAA0B99BE7629A443099AFBEAB9E7C10E60F20609F43840071D84C811F2AAAB8F0BBCD53DC67CE830B53BD5D83A42821C2C407810E440092E4001F94046403A18900633C8C10171F0833A9081F83CF298853C0001F163DEDD2C00000A38A047992211B4AC77B8CBD1107719B959F86AC7B87D19C0860D39CFC2FFC2C22486BC6D79C1929BAF0640B507DCA047CD02005638B200C8704B3339D855593E92018B74F122DE4AC969BC8821BD7C606C185195431095912FBA918C2E78631CC1A2C6861C20734AACDF0400C08227CEE85D582361C34ED0469991A680F6825CDF78089C4266444C0FE1D21005930246294F6E082800DF4630801B9DA0859BD10BA918E9B6C981248B91834002C596953A32848D4304C9A2D4D500F865409328E0E4D400D08000504643001000582000038320925F06B153AB3A6338483AE459B1740C30D5078007C80D293A28408FF63810B99CE83024488138C39902BF08E020FD738138C7C94E0BB2E74AEB0CA7091226900DF8A59CE33C1F442870FF4F76E2F39FE40CE83A7D2280865173202300220036A0811AA4EF641F3AA844274AD18A26C5A218CDA8460B72AB8D7AF4A3204DCA0A5640CD1330402D23C8C009466001A09D94024E63C0EE28500007400005779CC9074E70471114A00428D8C0043A808209400F00280841D026D0300B709362280AC10608E09F6A6680020750960820C0820958807F0450001E19C04281B080010E40C008B26A990F946004047080085012820120A00621784006843681F77113A66A81C0004470020CF48C51199000DF4C37810DDCE0AA4711C10DBA9A80077C200104788026E3AA21A29DC001167062069CF801FC616F040EC8401F0B50A71768203F977DC00406705609FF98AC5D253841022C408100DD40030FE8C0002C70560DF4355A15104156FB3A34160C6002BA55C006E6EA281070B50420A000051EF0800454B6033728D907347000C73E5422521BC01D8D4B81011460AE00B81B062650830F0C806F03B9AC6580E558DE7A20040B05410B76F7A21BF8C703D59B80FC0412021034AB030CD0000474300010F036012218ADA31250809F91EEB31105000440200202EC04032FA49A0012708310ACE70437500B01143B81A3BC20011318410B2AF0011660B8C612051603EEEB81126CE0BE1F9809045E0081D43A37750321C00BE0C2390524370309F8E4086E70032D86B7004C456D0D2000481D24A00675AA410162CA80DC3AA0FF0414E8000B083B81044431AED813880E58F0810A4C56C42D3867035840811A24806A8E9531081450411D5400028F1DDA5059B0811113585D0590986DF17A640868F7005B6DE10DB4FBE60D7880AB6BB66F69D58B02A0F12F6804D1C10D4CC6609B8620010898C87DEB24020B40A005BE36326829808107400D000390808C1D90674ED6A0AB15504B093CA0A10938E03A37D8E3061C704E0B24E03A0F1080FDB05C68E8469B022FB834A39E4781CA724CB3390201FCF8D6C73D524046446A610B34C0806A3AA0DA37684007608DD0590B0405061648091C30935D537803307E000442E0C21CCD5AA6D1CB2E003E10C581F4510320D85D09FE0C0004E408CA891CDEB88E3C6052882700003F8D2FC8A11CD29ADBFCE638CFB9CE6B1E10003B00) SELECT 0 ";
                    ADODB.Recordset rSet2 = (ADODB.Recordset)Objs.Exec(session, "OpenRecordset", Query, true);
                    rSet2.Close();
                    // The user is asked to restart because the new button is not shown in the
                    // running session.
                    System.Windows.Forms.MessageBox.Show("The custom button for this add-in has been installed. Please restart POS to use it.", AddinName);
                }

                // Each CREATE TABLE runs only when sysobjects has no user table of that name, so
                // this is safe to repeat on every start: MercuryPaymentBridge holds per-register
                // Field/Setting pairs and MPSFailedTransactions holds failed tender records.
                qs.SQLCommand = "IF NOT EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[dbo].[MercuryPaymentBridge]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) CREATE TABLE MercuryPaymentBridge (ID INT IDENTITY, RegisterID INT DEFAULT 0, Field NVARCHAR(1024), Setting NVARCHAR(1024)) IF NOT EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'[dbo].[MPSFailedTransactions]') AND OBJECTPROPERTY(id, N'IsUserTable') = 1) CREATE TABLE MPSFailedTransactions (ID INT IDENTITY, RegisterID INT, TransactionTime DATETIME, TenderDescription NVARCHAR(25), ReceiptText NVARCHAR(MAX), Amount MONEY) ";
                qs.ExecSQLQuery();

                // The NETePayServer register setting decides below whether a local host process is
                // needed.
                string Server = qs.GetRSetting("NETePayServer");
                ps = new ProcessingScreen("Initializing PIN Pad...");
                ps.Show();

                // Only a loopback address or an empty setting leads to starting the host on this
                // machine; any other server is left alone.
                if (Server == "127.0.0.1" || Server == "")
                {
                    // The host is looked up by process name, so it is launched only when no copy
                    // is already running.
                    System.Diagnostics.Process[] hostProcs = System.Diagnostics.Process.GetProcessesByName("DSIMercuryEMVAdvantageIP_Host");
                    if (hostProcs.Length == 0)
                    {
                        try
                        {
                            // The NETePayEMV folder is used when the executable exists there.
                            string sProgram = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                            if (System.IO.File.Exists(sProgram + "\\Datacap Systems\\NETePayEMV\\DSIMercuryEMVAdvantageIP_Host.exe"))
                            {
                                ProcessStartInfo startInfo = new ProcessStartInfo(sProgram + "\\Datacap Systems\\NETePayEMV\\DSIMercuryEMVAdvantageIP_Host.exe");
                                startInfo.WorkingDirectory = sProgram + "\\Datacap Systems\\NETePayEMV\\";
                                startInfo.WindowStyle = ProcessWindowStyle.Minimized;
                                System.Diagnostics.Process.Start(startInfo);
                            }
                            else
                            {
                                // Otherwise the NETePay folder is tried without an existence
                                // check; a failure to start is swallowed by the empty catch below.
                                ProcessStartInfo startInfo = new ProcessStartInfo(sProgram + "\\Datacap Systems\\NETePay\\DSIMercuryEMVAdvantageIP_Host.exe");
                                startInfo.WorkingDirectory = sProgram + "\\Datacap Systems\\NETePay\\";
                                startInfo.WindowStyle = ProcessWindowStyle.Minimized;
                                System.Diagnostics.Process.Start(startInfo);
                            }
                        }
                        catch
                        {
                        }
                        // The two-second pause gives a newly started host time to come up before
                        // the request is sent, and it happens only when no host was running.
                        System.Threading.Thread.Sleep(2000);
                    }
                }

                // A null request makes Process close the screen, restore the cursor and return
                // false without showing a message here.
                Request req = Objs.CreateRequest(qs);
                if (req == null)
                {
                    ps.Close();
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    return false;
                }

                // An AddSignature transaction is sent through ProcessTransactionNoUI, so no
                // payment dialog is shown, and its response tells whether the pad answered.
                req.TransactionType = TransactionTypes.AddSignature;
                MercuryShieldUI mercuryShieldUI = new MercuryShieldUI(req);
                mercuryShieldUI.ProcessTransactionNoUI();
                Response response = mercuryShieldUI.MercuryShieldResponse;

                // Any CmdStatus other than the exact string Success is reported to the user as a
                // connection failure, together with the text response.
                if (response.CmdStatus != "Success")
                {
                    System.Windows.Forms.MessageBox.Show("Unable to connect to PIN Pad: " + response.CmdStatus + "\n" + response.TextResponse, AddinName);
                }
                else
                {
                    // The sequence number is saved only after a successful response.
                    Objs.SaveSequenceNumber(qs, response.SequenceNo);
                }
                ps.Close();
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            catch (Exception e)
            {
                // The screen is closed only if it was created before the exception. Any exception
                // in the sequence, including a failed SQL call, shows the error and makes Process
                // return false.
                if (ps != null)
                    ps.Close();
                System.Windows.Forms.MessageBox.Show("There was an error: " + e.Message, AddinName);
                return false;
            }
            // True is returned even when the pad reported a status other than Success; only an
            // exception or a null request gives false.
            return true;
        }
    }
}
