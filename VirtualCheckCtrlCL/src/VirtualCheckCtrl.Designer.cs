namespace VirtualCheckCtrlCL {
  partial class VirtualCheckCtrl {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.llblEdit = new System.Windows.Forms.LinkLabel();
      this.btnScan = new System.Windows.Forms.Button();
      this.ddlAccountType = new CommonCtrl.DropDownFieldCtrl();
      this.ffAccountNumber = new CommonCtrl.FormFieldCtrl();
      this.ffRoutingNumber = new CommonCtrl.FormFieldCtrl();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.ddlTranType = new CommonCtrl.DropDownFieldCtrl();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.llblEdit);
      this.groupBox1.Controls.Add(this.ddlTranType);
      this.groupBox1.Controls.Add(this.btnScan);
      this.groupBox1.Controls.Add(this.ddlAccountType);
      this.groupBox1.Controls.Add(this.ffAccountNumber);
      this.groupBox1.Controls.Add(this.ffRoutingNumber);
      this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox1.Location = new System.Drawing.Point(0, 0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(283, 186);
      this.groupBox1.TabIndex = 0;
      this.groupBox1.TabStop = false;
      // 
      // llblEdit
      // 
      this.llblEdit.AutoSize = true;
      this.llblEdit.LinkColor = System.Drawing.Color.Black;
      this.llblEdit.Location = new System.Drawing.Point(213, 90);
      this.llblEdit.Name = "llblEdit";
      this.llblEdit.Size = new System.Drawing.Size(28, 13);
      this.llblEdit.TabIndex = 6;
      this.llblEdit.TabStop = true;
      this.llblEdit.Text = "Edit";
      this.llblEdit.Visible = false;
      this.llblEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblEdit_LinkClicked);
      // 
      // btnScan
      // 
      this.btnScan.Location = new System.Drawing.Point(120, 85);
      this.btnScan.Name = "btnScan";
      this.btnScan.Size = new System.Drawing.Size(87, 23);
      this.btnScan.TabIndex = 3;
      this.btnScan.Text = "Scan Check";
      this.btnScan.UseVisualStyleBackColor = true;
      this.btnScan.Click += new System.EventHandler(this.btnScan_Click);
      // 
      // ddlAccountType
      // 
      this.ddlAccountType.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ddlAccountType.Items = null;
      this.ddlAccountType.Label = "Account Type";
      this.ddlAccountType.Location = new System.Drawing.Point(7, 114);
      this.ddlAccountType.Name = "ddlAccountType";
      this.ddlAccountType.Size = new System.Drawing.Size(270, 27);
      this.ddlAccountType.SplitDistance = 110F;
      this.ddlAccountType.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
      this.ddlAccountType.TabIndex = 2;
      this.ddlAccountType.ValidationErrorMessage = null;
      this.ddlAccountType.Value = null;
      // 
      // ffAccountNumber
      // 
      this.ffAccountNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.ffAccountNumber.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ffAccountNumber.Label = "Account Number";
      this.ffAccountNumber.Location = new System.Drawing.Point(7, 52);
      this.ffAccountNumber.MaxLength = 17;
      this.ffAccountNumber.Name = "ffAccountNumber";
      this.ffAccountNumber.RegularExpression = "[0-9]{1,17}";
      this.ffAccountNumber.Required = true;
      this.ffAccountNumber.Size = new System.Drawing.Size(270, 27);
      this.ffAccountNumber.SplitDistance = 110F;
      this.ffAccountNumber.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
      this.ffAccountNumber.TabIndex = 1;
      this.ffAccountNumber.ValidationErrorMessage = null;
      this.ffAccountNumber.Value = null;
      // 
      // ffRoutingNumber
      // 
      this.ffRoutingNumber.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.ffRoutingNumber.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ffRoutingNumber.Label = "Routing Number";
      this.ffRoutingNumber.Location = new System.Drawing.Point(7, 19);
      this.ffRoutingNumber.MaxLength = 9;
      this.ffRoutingNumber.Name = "ffRoutingNumber";
      this.ffRoutingNumber.RegularExpression = "[0-9]{9,9}";
      this.ffRoutingNumber.Required = true;
      this.ffRoutingNumber.Size = new System.Drawing.Size(270, 27);
      this.ffRoutingNumber.SplitDistance = 110F;
      this.ffRoutingNumber.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
      this.ffRoutingNumber.TabIndex = 0;
      this.ffRoutingNumber.ValidationErrorMessage = null;
      this.ffRoutingNumber.Value = null;
      // 
      // timer1
      // 
      this.timer1.Interval = 250;
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // ddlTranType
      // 
      this.ddlTranType.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ddlTranType.Items = null;
      this.ddlTranType.Label = "Check Class";
      this.ddlTranType.Location = new System.Drawing.Point(7, 147);
      this.ddlTranType.Name = "ddlTranType";
      this.ddlTranType.Size = new System.Drawing.Size(270, 27);
      this.ddlTranType.SplitDistance = 110F;
      this.ddlTranType.SplitSizeType = System.Windows.Forms.SizeType.Absolute;
      this.ddlTranType.TabIndex = 4;
      this.ddlTranType.ValidationErrorMessage = null;
      this.ddlTranType.Value = null;
      // 
      // VirtualCheckCtrl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.groupBox1);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "VirtualCheckCtrl";
      this.Size = new System.Drawing.Size(283, 186);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion

    private System.Windows.Forms.GroupBox groupBox1;
    private CommonCtrl.FormFieldCtrl ffRoutingNumber;
    private CommonCtrl.DropDownFieldCtrl ddlAccountType;
    private CommonCtrl.FormFieldCtrl ffAccountNumber;
    private System.Windows.Forms.Button btnScan;
    private System.Windows.Forms.LinkLabel llblEdit;
    private System.Windows.Forms.Timer timer1;
    private CommonCtrl.DropDownFieldCtrl ddlTranType;
  }
}
