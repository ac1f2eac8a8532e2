namespace VirtualCheckCtrlCL
{
    partial class VirtualCheckDevicesCtrl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.clbDevices = new System.Windows.Forms.CheckedListBox();
            this.ckbAutoStart = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            this.clbDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.clbDevices.FormattingEnabled = true;
            this.clbDevices.Location = new System.Drawing.Point(3, 17);
            this.clbDevices.Name = "clbDevices";
            this.clbDevices.Size = new System.Drawing.Size(562, 179);
            this.clbDevices.TabIndex = 0;
            this.clbDevices.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbDevices_ItemCheck);
            this.ckbAutoStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbAutoStart.AutoSize = true;
            this.ckbAutoStart.Location = new System.Drawing.Point(10, 209);
            this.ckbAutoStart.Name = "ckbAutoStart";
            this.ckbAutoStart.Size = new System.Drawing.Size(200, 17);
            this.ckbAutoStart.TabIndex = 4;
            this.ckbAutoStart.Text = "Automatically start check scan";
            this.ckbAutoStart.UseVisualStyleBackColor = true;
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.clbDevices);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(568, 199);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Available Devices";

            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ckbAutoStart);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "VirtualCheckDevicesCtrl";
            this.Size = new System.Drawing.Size(575, 349);
            this.Load += new System.EventHandler(this.VirtualCheckDevicesCtrl_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.CheckedListBox clbDevices;
        private System.Windows.Forms.CheckBox ckbAutoStart;
        private System.Windows.Forms.GroupBox groupBox1;

    }
}
