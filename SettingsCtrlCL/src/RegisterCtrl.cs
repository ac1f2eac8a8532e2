/*
 * Shows the module ID from Settings and registers it with the payment gateway off the UI thread.
 * Load fills the box from Settings and reports an existing access token. The Register button sends
 * the module through a RegisterWorker, and the completion handler stores the answer. Only an
 * answer that carries a token changes anything: Settings gets the module ID and token,
 * GlobalVariables gets the features, the shared registration event is set, and
 * OnRegisterationComplete is raised. Save copies the box into Settings without registering.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonCL;
using PublisherCL;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;

namespace SettingsCtrlCL
{
    /// <summary>
    /// The Register page: registers the console's module with the payment gateway, keeps the
    /// access token it gets in Settings and makes the module's features known.
    /// </summary>
    public partial class RegisterCtrl : UserControl
    {
        public RegisterCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be assigned before the control loads, because Load and a successful registration
        /// both use it without a null check.
        /// </summary>
        public Settings Settings { get; set; }

        public CytaNixPublisher Publishing { get; set; }

        public CytaNixModuleType CytaNixModule { get; set; }

        public IEventLog EventLog { get; set; }

        /// <summary>
        /// Raised only after a registration that returned a non-empty token, and only once Settings
        /// and the global features have been updated; a failed attempt raises nothing.
        /// </summary>
        public event EventHandler OnRegisterationComplete;

        private void RegisterCtrl_Load(object sender, EventArgs e)
        {
            txtModuleId.Text = Settings.ModuleID;
            // A module registered earlier needs no new registration.
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                lblStatus.Text = "Registered.";
            }
        }

        /// <summary>
        /// Registers off the UI thread; the answer comes back in worker_RunWorkerCompleted.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            btnRegister.Enabled = false;
            lblStatus.Text = "Registering...";

            // When CytaNixModule is set, that same instance is reused and its ModuleID is
            // overwritten with the box's text, so the caller's object changes too. Otherwise a
            // fresh module carries the global application name and key.
            CytaNixModuleType module = CytaNixModule ?? new CytaNixModuleType { ApplicationName = GlobalVariables.APPLICATION_NAME, ApplicationKey = GlobalVariables.APPLICATION_KEY };
            module.ModuleID = txtModuleId.Text;

            RegisterWorker worker = new RegisterWorker(new VanRequest_v1 { CytaNixModule = module });
            worker.EventLog = EventLog;
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }

        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Re-enabled on every outcome, so the user can try again after a failure.
            btnRegister.Enabled = true;
            VanResponse_v1 response = ((RegisterWorker)sender).Result;
            // A null answer or one without a token counts as failure, and Settings is left
            // untouched, so a token stored earlier is kept.
            if (response == null || string.IsNullOrEmpty(response.AccessToken))
            {
                lblStatus.Text = "Registration failed.";
                return;
            }

            Settings.ModuleID = txtModuleId.Text;
            Settings.AccessToken = response.AccessToken;
            // The features are stored before the event is set, so code released by the event finds
            // them already in place.
            GlobalVariables._moduleFeatures = response.ModuleFeatures;
            GlobalVariables._evtRegistered.Set();
            lblStatus.Text = "Registered.";

            if (OnRegisterationComplete != null)
            {
                OnRegisterationComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes only the module ID and does not register. An ID changed and saved this way is no
        /// longer the one the stored token was obtained for.
        /// </summary>
        public void Save()
        {
            Settings.ModuleID = txtModuleId.Text;
        }
    }
}
