namespace VirtualCheckCtrlCL {
  partial class frmCheckScan {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent() {
      this.lblCancel = new System.Windows.Forms.LinkLabel();
      this.lblInstructions = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblCancel
      // 
      this.lblCancel.AutoSize = true;
      this.lblCancel.Location = new System.Drawing.Point(327, 157);
      this.lblCancel.Name = "lblCancel";
      this.lblCancel.Size = new System.Drawing.Size(46, 13);
      this.lblCancel.TabIndex = 4;
      this.lblCancel.TabStop = true;
      this.lblCancel.Text = "Cancel";
      this.lblCancel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCancel_LinkClicked);
      // 
      // lblInstructions
      // 
      this.lblInstructions.AutoSize = true;
      this.lblInstructions.Dock = System.Windows.Forms.DockStyle.Fill;
      this.lblInstructions.Location = new System.Drawing.Point(3, 0);
      this.lblInstructions.Name = "lblInstructions";
      this.lblInstructions.Size = new System.Drawing.Size(270, 65);
      this.lblInstructions.TabIndex = 3;
      this.lblInstructions.Text = "The calling control will populate this text, text.\r\nThere is room for several lines.\r\nLine3\r\nLine4\r\nLine5";
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = AccountTypes.image_progress;
      this.pictureBox1.Location = new System.Drawing.Point(13, 13);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(55, 50);
      this.pictureBox1.TabIndex = 5;
      this.pictureBox1.TabStop = false;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.flowLayoutPanel1.AutoSize = true;
      this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
      this.flowLayoutPanel1.Controls.Add(this.lblInstructions);
      this.flowLayoutPanel1.Location = new System.Drawing.Point(84, 12);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(289, 100);
      this.flowLayoutPanel1.TabIndex = 6;
      // 
      // frmCheckScan
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.BackgroundImage = AccountTypes.background;
      this.ClientSize = new System.Drawing.Size(385, 179);
      this.ControlBox = false;
      this.Controls.Add(this.flowLayoutPanel1);
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.lblCancel);
      this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "frmCheckScan";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Contoso Payments";
      this.TopMost = true;
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    private System.Windows.Forms.LinkLabel lblCancel;
    private System.Windows.Forms.Label lblInstructions;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
  }
}
