/*
 * Progress dialog that runs a caller-supplied DoWork callback on a BackgroundWorker once the form
 * loads. It passes itself to the callback so the callback can update the label and the bar. The
 * setters marshal their calls to the UI thread, and the form closes itself when the work ends.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CommonCtrl
{   
    public partial class frmProgress : Form
    {        
        private delegate void SetStatusTextMethod(string text);
        private delegate void SetProgessValueMethod(int value);
        private delegate void SetProgressMaximumMethod(int value);

        public delegate void DoWork(frmProgress frm);
        DoWork _doWork;

        public frmProgress()
        {
            InitializeComponent();
        }

        public frmProgress(DoWork doWork)
        {
            InitializeComponent();
            _doWork = doWork;
        }

        /// <summary>
        /// When called from the worker thread, this re-invokes itself on the UI thread through
        /// Invoke, which blocks until the label is updated. Refresh then repaints at once.
        /// </summary>
        public void SetStatusText(string text)
        {
            if (this.InvokeRequired)
            {
                SetStatusTextMethod d = new SetStatusTextMethod(SetStatusText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                this.lblStatus.Text = text;
                this.Refresh();
            }
        }

        /// <summary>
        /// The bar's Value must stay between its Minimum and Maximum, so set the maximum first when
        /// both change.
        /// </summary>
        public void SetProgessValue(int value)
        {
            if (this.InvokeRequired)
            {
                SetProgessValueMethod d = new SetProgessValueMethod(SetProgessValue);
                this.Invoke(d, new object[] { value });
            }
            else
            {
                this.progressBar1.Value = value;
                this.Refresh();
            }
        }

        public void SetProgressMaximum(int maximum)
        {
            if (this.InvokeRequired)
            {
                SetProgressMaximumMethod d = new SetProgressMaximumMethod(SetProgressMaximum);
                this.Invoke(d, new object[] { maximum});
            }
            else
            {
                this.progressBar1.Maximum = maximum;
                this.Refresh();
            }
        }

        /// <summary>
        /// Without a callback, as with the parameterless constructor, no work starts and the form
        /// stays open until it is closed elsewhere.
        /// </summary>
        private void frmProgress_Load(object sender, EventArgs e)
        {
            if (_doWork != null)
            {
                this.backgroundWorker1.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on a pool thread. An exception from the callback reaches RunWorkerCompleted as
        /// e.Error.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {            
            _doWork(this);

        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Work that threw closes the dialog with Abort, so the caller can tell it failed.
            if (e.Error != null)
                this.DialogResult = DialogResult.Abort;
            // Runs on the UI thread, so the form can be closed here directly.
            this.Close();
        }
    }
}
