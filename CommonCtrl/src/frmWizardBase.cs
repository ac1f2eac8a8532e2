using System;
using System.Windows.Forms;

namespace CommonCtrl
{
    /// <summary>
    /// Base form of the payment wizard. Payment screens must time out: timerPaDss runs a fixed
    /// time from load, nothing restarts it, and when it runs out PaDssTimeout is raised so that
    /// every dialog of the wizard closes.
    /// </summary>
    public partial class frmWizardBase : Form
    {
        public delegate void PaDssTimeoutEventHandler(object sender, EventArgs e);

        public event PaDssTimeoutEventHandler PaDssTimeout;

        public frmWizardBase()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            timerPaDss.Start();
            base.OnLoad(e);
        }

        void timerPaDss_Tick(object sender, EventArgs e)
        {
            timerPaDss.Stop();
            if (PaDssTimeout != null)
            {
                PaDssTimeout(this, EventArgs.Empty);
            }
        }
    }
}
