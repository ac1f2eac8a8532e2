namespace CommonCtrl
{
    partial class PaymentTypeCtrl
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
            this.btnCreditCard = new System.Windows.Forms.RadioButton();
            this.btnVirtualCheck = new System.Windows.Forms.RadioButton();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.btnCheck21 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // btnCreditCard
            // 
            this.btnCreditCard.AutoSize = true;
            this.btnCreditCard.Location = new System.Drawing.Point(222, 98);
            this.btnCreditCard.Name = "btnCreditCard";
            this.btnCreditCard.Size = new System.Drawing.Size(135, 17);
            this.btnCreditCard.TabIndex = 0;
            this.btnCreditCard.TabStop = true;
            this.btnCreditCard.Text = "Credit / Debit Card";
            this.btnCreditCard.UseVisualStyleBackColor = true;
            this.btnCreditCard.CheckedChanged += new System.EventHandler(this.btnCreditCard_CheckedChanged);
            // 
            // btnVirtualCheck
            // 
            this.btnVirtualCheck.AutoSize = true;
            this.btnVirtualCheck.Location = new System.Drawing.Point(222, 121);
            this.btnVirtualCheck.Name = "btnVirtualCheck";
            this.btnVirtualCheck.Size = new System.Drawing.Size(50, 17);
            this.btnVirtualCheck.TabIndex = 1;
            this.btnVirtualCheck.TabStop = true;
            this.btnVirtualCheck.Text = "ACH";
            this.btnVirtualCheck.UseVisualStyleBackColor = true;
            this.btnVirtualCheck.CheckedChanged += new System.EventHandler(this.btnVirtualCheck_CheckedChanged);
            // 
            // lblInstructions
            // 
            this.lblInstructions.AutoSize = true;
            this.lblInstructions.Location = new System.Drawing.Point(135, 71);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(130, 13);
            this.lblInstructions.TabIndex = 2;
            this.lblInstructions.Text = "Select payment type:";
            // 
            // btnCheck21
            // 
            this.btnCheck21.AutoSize = true;
            this.btnCheck21.Location = new System.Drawing.Point(222, 144);
            this.btnCheck21.Name = "btnCheck21";
            this.btnCheck21.Size = new System.Drawing.Size(61, 17);
            this.btnCheck21.TabIndex = 3;
            this.btnCheck21.TabStop = true;
            this.btnCheck21.Text = "Check";
            this.btnCheck21.UseVisualStyleBackColor = true;
            this.btnCheck21.CheckedChanged += new System.EventHandler(this.btnCheck21_CheckedChanged);
            // 
            // PaymentTypeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.btnCheck21);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.btnVirtualCheck);
            this.Controls.Add(this.btnCreditCard);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PaymentTypeCtrl";
            this.Size = new System.Drawing.Size(560, 231);
            this.Load += new System.EventHandler(this.PaymentTypeCtrl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton btnCreditCard;
        private System.Windows.Forms.RadioButton btnVirtualCheck;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.RadioButton btnCheck21;
    }
}
