using System;
using System.Windows.Forms;

namespace CreditCardCtrlCL
{
    /// <summary>
    /// Base dialog of the card readers: shows the reader's instructions, and the Cancel link closes
    /// it with DialogResult.Cancel.
    /// </summary>
    public partial class frmCardSwipe : Form
    {
        public frmCardSwipe()
        {
            InitializeComponent();
        }

        public string Instructions
        {
            set { lblInstructions.Text = value; }
        }

        private void lblCancel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
