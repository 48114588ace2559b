namespace MercuryPaymentAddin
{
    partial class SwipeCardDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SwipeCardDlg));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.tbAmount = new System.Windows.Forms.TextBox();
            this.rbSwipe = new System.Windows.Forms.RadioButton();
            this.rbManual = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lCardType = new System.Windows.Forms.Label();
            this.pnlProcessing = new System.Windows.Forms.Panel();
            this.progressImg = new System.Windows.Forms.PictureBox();
            this.lblProcessing = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.pnlProcessing.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressImg)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.Location = new System.Drawing.Point(117, 80);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(207, 80);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(241, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(46, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Amount:";
            // 
            // tbAmount
            // 
            this.tbAmount.Location = new System.Drawing.Point(293, 13);
            this.tbAmount.MaxLength = 256;
            this.tbAmount.Name = "tbAmount";
            this.tbAmount.ReadOnly = true;
            this.tbAmount.Size = new System.Drawing.Size(85, 20);
            this.tbAmount.TabIndex = 5;
            // 
            // rbSwipe
            // 
            this.rbSwipe.AutoSize = true;
            this.rbSwipe.Checked = true;
            this.rbSwipe.Location = new System.Drawing.Point(30, 14);
            this.rbSwipe.Name = "rbSwipe";
            this.rbSwipe.Size = new System.Drawing.Size(110, 17);
            this.rbSwipe.TabIndex = 0;
            this.rbSwipe.TabStop = true;
            this.rbSwipe.Text = "Swipe/Insert Card";
            this.rbSwipe.UseVisualStyleBackColor = true;
            // 
            // rbManual
            // 
            this.rbManual.AutoSize = true;
            this.rbManual.Location = new System.Drawing.Point(211, 14);
            this.rbManual.Name = "rbManual";
            this.rbManual.Size = new System.Drawing.Size(87, 17);
            this.rbManual.TabIndex = 1;
            this.rbManual.Text = "Manual Entry";
            this.rbManual.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbManual);
            this.groupBox1.Controls.Add(this.rbSwipe);
            this.groupBox1.Location = new System.Drawing.Point(13, 32);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(374, 39);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // lCardType
            // 
            this.lCardType.AutoSize = true;
            this.lCardType.Location = new System.Drawing.Point(17, 16);
            this.lCardType.Name = "lCardType";
            this.lCardType.Size = new System.Drawing.Size(87, 13);
            this.lCardType.TabIndex = 6;
            this.lCardType.Text = "Card Type Name";
            // 
            // pnlProcessing
            // 
            this.pnlProcessing.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProcessing.BackColor = System.Drawing.Color.White;
            this.pnlProcessing.Controls.Add(this.progressImg);
            this.pnlProcessing.Controls.Add(this.lblProcessing);
            this.pnlProcessing.Location = new System.Drawing.Point(1, 1);
            this.pnlProcessing.Name = "pnlProcessing";
            this.pnlProcessing.Size = new System.Drawing.Size(397, 112);
            this.pnlProcessing.TabIndex = 7;
            this.pnlProcessing.Visible = false;
            // 
            // progressImg
            // 
            this.progressImg.Image = ((System.Drawing.Image)(resources.GetObject("progressImg.Image")));
            this.progressImg.Location = new System.Drawing.Point(344, 59);
            this.progressImg.Name = "progressImg";
            this.progressImg.Size = new System.Drawing.Size(50, 50);
            this.progressImg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.progressImg.TabIndex = 3;
            this.progressImg.TabStop = false;
            // 
            // lblProcessing
            // 
            this.lblProcessing.AutoSize = true;
            this.lblProcessing.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProcessing.Location = new System.Drawing.Point(3, 6);
            this.lblProcessing.Name = "lblProcessing";
            this.lblProcessing.Size = new System.Drawing.Size(95, 20);
            this.lblProcessing.TabIndex = 1;
            this.lblProcessing.Text = "Processing..";
            // 
            // SwipeCardDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(399, 113);
            this.Controls.Add(this.pnlProcessing);
            this.Controls.Add(this.lCardType);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbAmount);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(415, 151);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(415, 151);
            this.Name = "SwipeCardDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Card Entry";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.InitDlg);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlProcessing.ResumeLayout(false);
            this.pnlProcessing.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressImg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbAmount;
        private System.Windows.Forms.RadioButton rbSwipe;
        private System.Windows.Forms.RadioButton rbManual;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lCardType;
        private System.Windows.Forms.Panel pnlProcessing;
        private System.Windows.Forms.Label lblProcessing;
        private System.Windows.Forms.PictureBox progressImg;
    }
}
