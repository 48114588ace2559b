namespace MercuryPaymentAddin
{
	partial class FailedReceiptsFrm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FailedReceiptsFrm));
			this.dgvReceipts = new System.Windows.Forms.DataGridView();
			this.btnPrint = new System.Windows.Forms.Button();
			this.btnPurge = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.DateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Tender = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ReceiptText = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Amount = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.RegisterNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dgvReceipts)).BeginInit();
			this.SuspendLayout();
			// 
			// dgvReceipts
			// 
			this.dgvReceipts.AllowUserToAddRows = false;
			this.dgvReceipts.AllowUserToDeleteRows = false;
			this.dgvReceipts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvReceipts.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dgvReceipts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvReceipts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
				this.DateTime,
				this.Tender,
				this.ReceiptText,
				this.Amount,
				this.RegisterNumber});
			this.dgvReceipts.Location = new System.Drawing.Point(12, 12);
			this.dgvReceipts.MultiSelect = false;
			this.dgvReceipts.Name = "dgvReceipts";
			this.dgvReceipts.ReadOnly = true;
			this.dgvReceipts.RowHeadersVisible = false;
			this.dgvReceipts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvReceipts.Size = new System.Drawing.Size(470, 308);
			this.dgvReceipts.TabIndex = 0;
			// 
			// btnPrint
			// 
			this.btnPrint.Location = new System.Drawing.Point(12, 328);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(75, 23);
			this.btnPrint.TabIndex = 1;
			this.btnPrint.Text = "Print";
			this.btnPrint.UseVisualStyleBackColor = true;
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// btnPurge
			// 
			this.btnPurge.Location = new System.Drawing.Point(210, 328);
			this.btnPurge.Name = "btnPurge";
			this.btnPurge.Size = new System.Drawing.Size(75, 23);
			this.btnPurge.TabIndex = 2;
			this.btnPurge.Text = "Purge";
			this.btnPurge.UseVisualStyleBackColor = true;
			this.btnPurge.Click += new System.EventHandler(this.btnPurge_Click);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(407, 328);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// DateTime
			// 
			this.DateTime.HeaderText = "Date / Time";
			this.DateTime.Name = "DateTime";
			this.DateTime.ReadOnly = true;
			// 
			// Tender
			// 
			this.Tender.HeaderText = "Tender";
			this.Tender.Name = "Tender";
			this.Tender.ReadOnly = true;
			// 
			// ReceiptText
			// 
			this.ReceiptText.HeaderText = "ReceiptText";
			this.ReceiptText.Name = "ReceiptText";
			this.ReceiptText.ReadOnly = true;
			this.ReceiptText.Visible = false;
			// 
			// Amount
			// 
			this.Amount.FillWeight = 60F;
			this.Amount.HeaderText = "Amount";
			this.Amount.Name = "Amount";
			this.Amount.ReadOnly = true;
			this.Amount.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// RegisterNumber
			// 
			this.RegisterNumber.FillWeight = 80F;
			this.RegisterNumber.HeaderText = "Register Number";
			this.RegisterNumber.Name = "RegisterNumber";
			this.RegisterNumber.ReadOnly = true;
			// 
			// FailedReceiptsFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(494, 361);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnPurge);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.dgvReceipts);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FailedReceiptsFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Failed Receipts";
			this.Load += new System.EventHandler(this.FailedReceiptsFrm_Load);
			((System.ComponentModel.ISupportInitialize)(this.dgvReceipts)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.DataGridView dgvReceipts;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Button btnPurge;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.DataGridViewTextBoxColumn DateTime;
		private System.Windows.Forms.DataGridViewTextBoxColumn Tender;
		private System.Windows.Forms.DataGridViewTextBoxColumn ReceiptText;
		private System.Windows.Forms.DataGridViewTextBoxColumn Amount;
		private System.Windows.Forms.DataGridViewTextBoxColumn RegisterNumber;
	}
}
