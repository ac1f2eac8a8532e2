namespace CommonCtrl
{
    partial class frmWizardBase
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
            this.components = new System.ComponentModel.Container();
            this.timerPaDss = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerPaDss
            // 
            this.timerPaDss.Interval = 900000;
            this.timerPaDss.Tick += new System.EventHandler(this.timerPaDss_Tick);
            // 
            // frmWizardBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Name = "frmWizardBase";
            this.Text = "frmWizardBase";
            this.ResumeLayout(false);
        }

        protected System.Windows.Forms.Timer timerPaDss;
    }
}
