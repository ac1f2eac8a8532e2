namespace CreditCardCtrlCL
{
    partial class CreditCardCtrl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.llblEdit = new System.Windows.Forms.LinkLabel();
            this.ddlYear = new System.Windows.Forms.ComboBox();
            this.ddlMonth = new System.Windows.Forms.ComboBox();
            this.lblExpirationDate = new System.Windows.Forms.Label();
            this.ffCvv = new CommonCtrl.FormFieldCtrl();
            this.btnSwipe = new System.Windows.Forms.Button();
            this.ffCardNumber = new CommonCtrl.FormFieldCtrl();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ffAuthCode = new CommonCtrl.FormFieldCtrl();
            this.ffCustomerNumber = new CommonCtrl.FormFieldCtrl();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.llblEdit);
            this.groupBox1.Controls.Add(this.ddlYear);
            this.groupBox1.Controls.Add(this.ddlMonth);
            this.groupBox1.Controls.Add(this.lblExpirationDate);
            this.groupBox1.Controls.Add(this.ffCvv);
            this.groupBox1.Controls.Add(this.btnSwipe);
            this.groupBox1.Controls.Add(this.ffCardNumber);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(290, 127);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // llblEdit
            // 
            this.llblEdit.AutoSize = true;
            this.llblEdit.LinkColor = System.Drawing.Color.Black;
            this.llblEdit.Location = new System.Drawing.Point(197, 44);
            this.llblEdit.Name = "llblEdit";
            this.llblEdit.Size = new System.Drawing.Size(28, 13);
            this.llblEdit.TabIndex = 5;
            this.llblEdit.TabStop = true;
            this.llblEdit.Text = "Edit";
            this.llblEdit.Visible = false;
            this.llblEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblEdit_LinkClicked);
            // 
            // ddlYear
            // 
            this.ddlYear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlYear.FormattingEnabled = true;
            this.ddlYear.Location = new System.Drawing.Point(161, 68);
            this.ddlYear.Name = "ddlYear";
            this.ddlYear.Size = new System.Drawing.Size(45, 21);
            this.ddlYear.TabIndex = 3;
            // 
            // ddlMonth
            // 
            this.ddlMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlMonth.FormattingEnabled = true;
            this.ddlMonth.Location = new System.Drawing.Point(110, 68);
            this.ddlMonth.Name = "ddlMonth";
            this.ddlMonth.Size = new System.Drawing.Size(45, 21);
            this.ddlMonth.TabIndex = 2;
            // 
            // lblExpirationDate
            // 
            this.lblExpirationDate.AutoSize = true;
            this.lblExpirationDate.Location = new System.Drawing.Point(10, 71);
            this.lblExpirationDate.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblExpirationDate.Name = "lblExpirationDate";
            this.lblExpirationDate.Size = new System.Drawing.Size(93, 13);
            this.lblExpirationDate.TabIndex = 3;
            this.lblExpirationDate.Text = "Expiration date";
            // 
            // ffCvv
            // 
            this.ffCvv.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffCvv.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffCvv.Label = "CVV";
            this.ffCvv.Location = new System.Drawing.Point(7, 95);
            this.ffCvv.MaxLength = 4;
            this.ffCvv.Name = "ffCvv";
            this.ffCvv.RegularExpression = "^[0-9]{3,4}$";
            this.ffCvv.Required = false;
            this.ffCvv.Size = new System.Drawing.Size(201, 27);
            this.ffCvv.SplitDistance = 58F;
            this.ffCvv.SplitSizeType = System.Windows.Forms.SizeType.Percent;
            this.ffCvv.TabIndex = 4;
            this.ffCvv.ValidationErrorMessage = null;
            this.ffCvv.Value = null;
            // 
            // btnSwipe
            // 
            this.btnSwipe.Location = new System.Drawing.Point(64, 39);
            this.btnSwipe.Name = "btnSwipe";
            this.btnSwipe.Size = new System.Drawing.Size(117, 23);
            this.btnSwipe.TabIndex = 1;
            this.btnSwipe.Text = "Swipe Card";
            this.btnSwipe.UseVisualStyleBackColor = true;
            this.btnSwipe.Click += new System.EventHandler(this.btnSwipe_Click);
            // 
            // ffCardNumber
            // 
            this.ffCardNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffCardNumber.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffCardNumber.Label = "Card number";
            this.ffCardNumber.Location = new System.Drawing.Point(7, 10);
            this.ffCardNumber.MaxLength = 19;
            this.ffCardNumber.Name = "ffCardNumber";
            this.ffCardNumber.RegularExpression = "[0-9\\-\\s]{13,25}";
            this.ffCardNumber.Required = true;
            this.ffCardNumber.Size = new System.Drawing.Size(277, 27);
            this.ffCardNumber.SplitDistance = 40F;
            this.ffCardNumber.SplitSizeType = System.Windows.Forms.SizeType.Percent;
            this.ffCardNumber.TabIndex = 0;
            this.ffCardNumber.ValidationErrorMessage = null;
            this.ffCardNumber.Value = null;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // timer1
            // 
            this.timer1.Interval = 250;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.ffAuthCode);
            this.flowLayoutPanel1.Controls.Add(this.ffCustomerNumber);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 128);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(290, 115);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // ffAuthCode
            // 
            this.ffAuthCode.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffAuthCode.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffAuthCode.Label = "Auth Code";
            this.ffAuthCode.Location = new System.Drawing.Point(3, 3);
            this.ffAuthCode.MaxLength = 6;
            this.ffAuthCode.Name = "ffAuthCode";
            this.ffAuthCode.RegularExpression = "[A-Za-z0-9]{1,6}";
            this.ffAuthCode.Required = true;
            this.ffAuthCode.Size = new System.Drawing.Size(281, 27);
            this.ffAuthCode.SplitDistance = 50F;
            this.ffAuthCode.SplitSizeType = System.Windows.Forms.SizeType.Percent;
            this.ffAuthCode.TabIndex = 0;
            this.ffAuthCode.ValidationErrorMessage = null;
            this.ffAuthCode.Value = null;
            // 
            // ffCustomerNumber
            // 
            this.ffCustomerNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ffCustomerNumber.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ffCustomerNumber.Label = "Customer Number";
            this.ffCustomerNumber.Location = new System.Drawing.Point(3, 36);
            this.ffCustomerNumber.MaxLength = 17;
            this.ffCustomerNumber.Name = "ffCustomerNumber";
            this.ffCustomerNumber.RegularExpression = "[0-9]{0,17}";
            this.ffCustomerNumber.Required = false;
            this.ffCustomerNumber.Size = new System.Drawing.Size(281, 27);
            this.ffCustomerNumber.SplitDistance = 50F;
            this.ffCustomerNumber.SplitSizeType = System.Windows.Forms.SizeType.Percent;
            this.ffCustomerNumber.TabIndex = 1;
            this.ffCustomerNumber.ValidationErrorMessage = null;
            this.ffCustomerNumber.Value = null;
            // 
            // CreditCardCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CreditCardCtrl";
            this.Size = new System.Drawing.Size(290, 246);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private CommonCtrl.FormFieldCtrl ffCardNumber;
        private CommonCtrl.FormFieldCtrl ffCvv;
        private System.Windows.Forms.Button btnSwipe;
        private System.Windows.Forms.ComboBox ddlYear;
        private System.Windows.Forms.ComboBox ddlMonth;
        private System.Windows.Forms.Label lblExpirationDate;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.LinkLabel llblEdit;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private CommonCtrl.FormFieldCtrl ffAuthCode;
        private CommonCtrl.FormFieldCtrl ffCustomerNumber;
    }
}
