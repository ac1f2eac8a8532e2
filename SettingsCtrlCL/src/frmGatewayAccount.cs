using System;
using System.Windows.Forms;

namespace SettingsCtrlCL
{
    /// <summary>
    /// Asks for one gateway account: its ID and key.
    /// </summary>
    public partial class frmGatewayAccount : Form
    {
        public frmGatewayAccount()
        {
            InitializeComponent();
        }

        public string GatewayID
        {
            get { return txtGatewayID.Text; }
        }

        public string GatewayKey
        {
            get { return txtGatewayKey.Text; }
        }
    }
}
