/*
 * A fixed, topmost dialog that shows caller-supplied instructions through Instructions. Clicking
 * Cancel raises CancelClicked and then closes the dialog with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using CommonCtrl;

namespace VirtualCheckCtrlCL {
  public partial class frmCheckScan : Form {
    public frmCheckScan() {
      InitializeComponent();
    }

    public string Instructions {
      get { return lblInstructions.Text; }
      set { lblInstructions.Text = value; }
    }

    private void lblCancel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
      OnCancel(e);
    }

    protected virtual void OnCancel(EventArgs e) {
      if (CancelClicked != null) {
        CancelClicked(this, e);
      }

      DialogResult = DialogResult.Cancel;
      Close();
    }

    public delegate void CancelEventHandler(object sender, EventArgs e);

    public event CancelEventHandler CancelClicked;
  }
}
