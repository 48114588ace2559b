namespace MercuryPaymentAddin
{
    partial class PaymentBridgeConfigFrm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent ()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PaymentBridgeConfigFrm));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbUserID = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTerminalID = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.tbMerchantID = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.nudCOMPort = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tbServer = new System.Windows.Forms.TextBox();
            this.tbServers = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.rbMin = new System.Windows.Forms.RadioButton();
            this.rbMax = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.nudForcePost = new System.Windows.Forms.NumericUpDown();
            this.nudTransTotals = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.nudCloseBatch = new System.Windows.Forms.NumericUpDown();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.nudSessionVar2 = new System.Windows.Forms.NumericUpDown();
            this.nudSessionVar1 = new System.Windows.Forms.NumericUpDown();
            this.label11 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.btnSelPrinter = new System.Windows.Forms.Button();
            this.tbPrinter = new System.Windows.Forms.TextBox();
            this.btnLicense = new System.Windows.Forms.Button();
            this.btnReceipts = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudCOMPort)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudForcePost)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransTotals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCloseBatch)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSessionVar2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSessionVar1)).BeginInit();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(364, 340);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.Location = new System.Drawing.Point(272, 340);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Servers:";
            // 
            // tbUserID
            // 
            this.tbUserID.Location = new System.Drawing.Point(86, 45);
            this.tbUserID.Name = "tbUserID";
            this.tbUserID.Size = new System.Drawing.Size(141, 20);
            this.tbUserID.TabIndex = 1;
            this.tbUserID.Text = "Username";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "User ID:";
            // 
            // tbTerminalID
            // 
            this.tbTerminalID.Location = new System.Drawing.Point(86, 72);
            this.tbTerminalID.Name = "tbTerminalID";
            this.tbTerminalID.Size = new System.Drawing.Size(141, 20);
            this.tbTerminalID.TabIndex = 2;
            this.tbTerminalID.Text = "TerminalID";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Terminal ID:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 129);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(58, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Language:";
            // 
            // tbMerchantID
            // 
            this.tbMerchantID.Location = new System.Drawing.Point(86, 98);
            this.tbMerchantID.Name = "tbMerchantID";
            this.tbMerchantID.Size = new System.Drawing.Size(141, 20);
            this.tbMerchantID.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 102);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Merchant ID:";
            // 
            // cbLanguage
            // 
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.FormattingEnabled = true;
            this.cbLanguage.Items.AddRange(new object[] {
            "English",
            "French"});
            this.cbLanguage.Location = new System.Drawing.Point(86, 125);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new System.Drawing.Size(141, 21);
            this.cbLanguage.TabIndex = 4;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 160);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(99, 13);
            this.label6.TabIndex = 17;
            this.label6.Text = "PIN Pad COM Port:";
            // 
            // nudCOMPort
            // 
            this.nudCOMPort.Location = new System.Drawing.Point(135, 157);
            this.nudCOMPort.Maximum = new decimal(new int[] {
            254,
            0,
            0,
            0});
            this.nudCOMPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudCOMPort.Name = "nudCOMPort";
            this.nudCOMPort.Size = new System.Drawing.Size(47, 20);
            this.nudCOMPort.TabIndex = 5;
            this.nudCOMPort.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbPort);
            this.groupBox1.Controls.Add(this.label12);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.tbServer);
            this.groupBox1.Controls.Add(this.tbServers);
            this.groupBox1.Controls.Add(this.nudCOMPort);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cbLanguage);
            this.groupBox1.Controls.Add(this.tbUserID);
            this.groupBox1.Controls.Add(this.tbMerchantID);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.tbTerminalID);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Location = new System.Drawing.Point(6, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(239, 246);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Mercury Payment Settings";
            // 
            // tbPort
            // 
            this.tbPort.Location = new System.Drawing.Point(103, 216);
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(124, 20);
            this.tbPort.TabIndex = 20;
            this.tbPort.Text = "9000";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 193);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(88, 13);
            this.label12.TabIndex = 21;
            this.label12.Text = "NETePay server:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(9, 220);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(77, 13);
            this.label13.TabIndex = 22;
            this.label13.Text = "NETePay port:";
            // 
            // tbServer
            // 
            this.tbServer.Location = new System.Drawing.Point(103, 190);
            this.tbServer.Name = "tbServer";
            this.tbServer.Size = new System.Drawing.Size(124, 20);
            this.tbServer.TabIndex = 19;
            this.tbServer.Text = "127.0.0.1";
            // 
            // tbServers
            // 
            this.tbServers.Location = new System.Drawing.Point(86, 19);
            this.tbServers.Name = "tbServers";
            this.tbServers.Size = new System.Drawing.Size(141, 20);
            this.tbServers.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.Controls.Add(this.nudForcePost);
            this.groupBox2.Controls.Add(this.nudTransTotals);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.nudCloseBatch);
            this.groupBox2.Location = new System.Drawing.Point(251, 5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(216, 184);
            this.groupBox2.TabIndex = 19;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Security Settings";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.rbMin);
            this.groupBox3.Controls.Add(this.rbMax);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Location = new System.Drawing.Point(6, 14);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(203, 65);
            this.groupBox3.TabIndex = 20;
            this.groupBox3.TabStop = false;
            // 
            // rbMin
            // 
            this.rbMin.AutoSize = true;
            this.rbMin.Checked = true;
            this.rbMin.Location = new System.Drawing.Point(5, 17);
            this.rbMin.Name = "rbMin";
            this.rbMin.Size = new System.Drawing.Size(66, 17);
            this.rbMin.TabIndex = 0;
            this.rbMin.TabStop = true;
            this.rbMin.Text = "Minimum";
            this.rbMin.UseVisualStyleBackColor = true;
            // 
            // rbMax
            // 
            this.rbMax.AutoSize = true;
            this.rbMax.Location = new System.Drawing.Point(5, 39);
            this.rbMax.Name = "rbMax";
            this.rbMax.Size = new System.Drawing.Size(69, 17);
            this.rbMax.TabIndex = 1;
            this.rbMax.Text = "Maximum";
            this.rbMax.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(78, 29);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(118, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "Security Level required:";
            // 
            // nudForcePost
            // 
            this.nudForcePost.Location = new System.Drawing.Point(143, 150);
            this.nudForcePost.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nudForcePost.Name = "nudForcePost";
            this.nudForcePost.Size = new System.Drawing.Size(55, 20);
            this.nudForcePost.TabIndex = 8;
            // 
            // nudTransTotals
            // 
            this.nudTransTotals.Location = new System.Drawing.Point(143, 120);
            this.nudTransTotals.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nudTransTotals.Name = "nudTransTotals";
            this.nudTransTotals.Size = new System.Drawing.Size(55, 20);
            this.nudTransTotals.TabIndex = 7;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(73, 152);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(58, 13);
            this.label10.TabIndex = 6;
            this.label10.Text = "Force Post";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 122);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(119, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "Print Transaction Totals";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(67, 91);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(64, 13);
            this.label8.TabIndex = 4;
            this.label8.Text = "Close Batch";
            // 
            // nudCloseBatch
            // 
            this.nudCloseBatch.Location = new System.Drawing.Point(143, 89);
            this.nudCloseBatch.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nudCloseBatch.Name = "nudCloseBatch";
            this.nudCloseBatch.Size = new System.Drawing.Size(55, 20);
            this.nudCloseBatch.TabIndex = 3;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnReceipts);
            this.groupBox4.Controls.Add(this.label15);
            this.groupBox4.Controls.Add(this.nudSessionVar2);
            this.groupBox4.Controls.Add(this.nudSessionVar1);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Location = new System.Drawing.Point(6, 257);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(239, 110);
            this.groupBox4.TabIndex = 20;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Receipt Options";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 46);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(215, 26);
            this.label15.TabIndex = 23;
            this.label15.Text = "Please note that all receipt templates will be \r\nmodified.";
            // 
            // nudSessionVar2
            // 
            this.nudSessionVar2.Location = new System.Drawing.Point(192, 20);
            this.nudSessionVar2.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudSessionVar2.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudSessionVar2.Name = "nudSessionVar2";
            this.nudSessionVar2.Size = new System.Drawing.Size(41, 20);
            this.nudSessionVar2.TabIndex = 22;
            this.nudSessionVar2.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // nudSessionVar1
            // 
            this.nudSessionVar1.Location = new System.Drawing.Point(141, 20);
            this.nudSessionVar1.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudSessionVar1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudSessionVar1.Name = "nudSessionVar1";
            this.nudSessionVar1.Size = new System.Drawing.Size(41, 20);
            this.nudSessionVar1.TabIndex = 21;
            this.nudSessionVar1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(8, 22);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(125, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Session Variables to use:";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label14);
            this.groupBox5.Controls.Add(this.btnSelPrinter);
            this.groupBox5.Controls.Add(this.tbPrinter);
            this.groupBox5.Location = new System.Drawing.Point(251, 195);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(216, 79);
            this.groupBox5.TabIndex = 21;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Printer Settings";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(15, 26);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(71, 13);
            this.label14.TabIndex = 8;
            this.label14.Text = "Printer Name:";
            // 
            // btnSelPrinter
            // 
            this.btnSelPrinter.Location = new System.Drawing.Point(122, 17);
            this.btnSelPrinter.Name = "btnSelPrinter";
            this.btnSelPrinter.Size = new System.Drawing.Size(81, 23);
            this.btnSelPrinter.TabIndex = 7;
            this.btnSelPrinter.Text = "Select Printer";
            this.btnSelPrinter.UseVisualStyleBackColor = true;
            this.btnSelPrinter.Click += new System.EventHandler(this.btnSelPrinter_Click);
            // 
            // tbPrinter
            // 
            this.tbPrinter.Location = new System.Drawing.Point(13, 46);
            this.tbPrinter.Name = "tbPrinter";
            this.tbPrinter.ReadOnly = true;
            this.tbPrinter.Size = new System.Drawing.Size(190, 20);
            this.tbPrinter.TabIndex = 6;
            // 
            // btnLicense
            // 
            this.btnLicense.Location = new System.Drawing.Point(302, 298);
            this.btnLicense.Name = "btnLicense";
            this.btnLicense.Size = new System.Drawing.Size(110, 23);
            this.btnLicense.TabIndex = 9;
            this.btnLicense.Text = "Software License";
            this.btnLicense.UseVisualStyleBackColor = true;
            this.btnLicense.Click += new System.EventHandler(this.btnLicense_Click);
            // 
            // btnReceipts
            // 
            this.btnReceipts.Location = new System.Drawing.Point(26, 76);
            this.btnReceipts.Name = "btnReceipts";
            this.btnReceipts.Size = new System.Drawing.Size(186, 23);
            this.btnReceipts.TabIndex = 24;
            this.btnReceipts.Text = "Modify Receipt Templates";
            this.btnReceipts.UseVisualStyleBackColor = true;
            this.btnReceipts.Click += new System.EventHandler(this.btnReceipts_Click);
            // 
            // PaymentBridgeConfigFrm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(473, 375);
            this.Controls.Add(this.btnLicense);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(489, 375);
            this.Name = "PaymentBridgeConfigFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mercury Payment Bridge Setup";
            this.Load += new System.EventHandler(this.PaymentBridgeConfigFrm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nudCOMPort)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudForcePost)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransTotals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCloseBatch)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSessionVar2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSessionVar1)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbUserID;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbTerminalID;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbMerchantID;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbLanguage;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown nudCOMPort;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton rbMin;
        private System.Windows.Forms.RadioButton rbMax;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown nudForcePost;
        private System.Windows.Forms.NumericUpDown nudTransTotals;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown nudCloseBatch;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.NumericUpDown nudSessionVar1;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button btnSelPrinter;
        private System.Windows.Forms.TextBox tbPrinter;
        private System.Windows.Forms.NumericUpDown nudSessionVar2;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Button btnLicense;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox tbServer;
        private System.Windows.Forms.TextBox tbServers;
        private System.Windows.Forms.Button btnReceipts;
    }
}
