namespace SettingsCtrlCL
{
    partial class frmGatewayAccount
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
            this.lblGatewayID = new System.Windows.Forms.Label();
            this.txtGatewayID = new System.Windows.Forms.TextBox();
            this.lblGatewayKey = new System.Windows.Forms.Label();
            this.txtGatewayKey = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblGatewayID
            // 
            this.lblGatewayID.AutoSize = true;
            this.lblGatewayID.Location = new System.Drawing.Point(12, 15);
            this.lblGatewayID.Name = "lblGatewayID";
            this.lblGatewayID.Size = new System.Drawing.Size(63, 13);
            this.lblGatewayID.TabIndex = 0;
            this.lblGatewayID.Text = "Gateway ID";
            // 
            // txtGatewayID
            // 
            this.txtGatewayID.Location = new System.Drawing.Point(95, 12);
            this.txtGatewayID.Name = "txtGatewayID";
            this.txtGatewayID.Size = new System.Drawing.Size(227, 20);
            this.txtGatewayID.TabIndex = 1;
            // 
            // lblGatewayKey
            // 
            this.lblGatewayKey.AutoSize = true;
            this.lblGatewayKey.Location = new System.Drawing.Point(12, 41);
            this.lblGatewayKey.Name = "lblGatewayKey";
            this.lblGatewayKey.Size = new System.Drawing.Size(70, 13);
            this.lblGatewayKey.TabIndex = 2;
            this.lblGatewayKey.Text = "Gateway Key";
            // 
            // txtGatewayKey
            // 
            this.txtGatewayKey.Location = new System.Drawing.Point(95, 38);
            this.txtGatewayKey.Name = "txtGatewayKey";
            this.txtGatewayKey.Size = new System.Drawing.Size(227, 20);
            this.txtGatewayKey.TabIndex = 3;
            this.txtGatewayKey.UseSystemPasswordChar = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(166, 70);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(247, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmGatewayAccount
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(334, 105);
            this.Controls.Add(this.lblGatewayID);
            this.Controls.Add(this.txtGatewayID);
            this.Controls.Add(this.lblGatewayKey);
            this.Controls.Add(this.txtGatewayKey);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGatewayAccount";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gateway Account";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblGatewayID;
        private System.Windows.Forms.TextBox txtGatewayID;
        private System.Windows.Forms.Label lblGatewayKey;
        private System.Windows.Forms.TextBox txtGatewayKey;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
