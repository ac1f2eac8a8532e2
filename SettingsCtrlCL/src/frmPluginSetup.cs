/*
 * Runs an extension install on a BackgroundWorker while the form shows progress. It gets a
 * manifest from Van.GetDataExtensionManifest for Id and calls Van.GetDataExtensionFile for each
 * listed path, with a target under ExtensionPath\Id.TEMP. When every row is done, it renames that
 * folder to ExtensionPath\Id. The outcome is reported through DialogResult: OK when installed or
 * already present, Retry when any step throws. The form closes itself when the worker ends, and
 * closing with Cancel asks the worker to stop between files.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Threading;



using CommonCL;



namespace SettingsCtrlCL
{
    public partial class frmPluginSetup : Form
    {
        public string Id { get; set; }
        public bool Remove { get; set; }
        public string ExtensionPath { get; set; }
        public IEventLog Log { get; set; }

        public frmPluginSetup()
        {
            InitializeComponent();
        }

        private void frmPluginSetup_Load(object sender, EventArgs e)
        {
            // The bar takes percentages, matching the row*100/rows values reported below.
            progressBar1.Maximum = 100;
            progressBar1.Step = 1;
            backgroundWorker1.RunWorkerAsync();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // An existing ExtensionPath\Id counts as installed, so nothing is fetched and the
                // form closes with OK.
                if (Directory.Exists(string.Format("{0}\\{1}",ExtensionPath, Id)))
                {
                    DialogResult = DialogResult.OK;
                    return;
                }

                if (Directory.Exists(string.Format("{0}\\{1}{2}", ExtensionPath, Id, ".TEMP")))
                {
                    Directory.Delete(string.Format("{0}\\{1}{2}", ExtensionPath, Id, ".TEMP"), true);
                }

                // The manifest's first table must have a Path column, with one row per file
                // relative to the temp folder.
                DataSet manifest = Van.GetDataExtensionManifest(Id);

                int rows = manifest.Tables[0].Rows.Count;
                int row = 0;
                foreach (DataRow dr in manifest.Tables[0].Rows)
                {
                    // Cancellation is checked once per file, so a file already being fetched
                    // completes first.
                    if (backgroundWorker1.CancellationPending)
                    {
                        break;
                    }

                    row += 1;

                    string filePath = string.Format("{0}\\{1}{2}\\{3}",ExtensionPath, Id, ".TEMP", dr["Path"].ToString());
                    if (!IsInsideFolder(string.Format("{0}\\{1}{2}", ExtensionPath, Id, ".TEMP"), filePath))
                    {
                        throw new InvalidDataException("Manifest entry points outside the extension folder.");
                    }
                    string folder = Path.GetDirectoryName(filePath);

                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    // Drops the last extension from the file name: a Path of "lib\a.dll.gz"
                    // targets "...\Id.TEMP\lib\a.dll".
                    filePath = string.Format("{0}\\{1}", folder, Path.GetFileNameWithoutExtension(filePath));
                    Van.GetDataExtensionFile(Id, dr["Path"].ToString(), filePath);

                    // Integer percentage: row 3 of 7 gives 300/7 = 42, and the last row gives 100.
                    // An empty manifest skips the loop and this division.
                    backgroundWorker1.ReportProgress(row * 100 / rows);
                    Thread.Sleep(1000);
                }

                // On cancel the temp folder stays in place; the next run deletes it before
                // starting.
                if (!backgroundWorker1.CancellationPending)
                {
                    // With an empty manifest no temp folder was created, so the move is skipped
                    // and the result is still OK.
                    if (Directory.Exists(string.Format("{0}\\{1}{2}", ExtensionPath, Id, ".TEMP")))
                    {
                        Directory.Move(string.Format("{0}\\{1}{2}", ExtensionPath, Id, ".TEMP"), string.Format("{0}\\{1}", ExtensionPath, Id));
                    }
                    
                    DialogResult = DialogResult.OK;
                }
            }

            catch (Exception)
            {
                // Any failure, including a rejected manifest path, ends with Retry, which the
                // caller can tell apart from OK.
                DialogResult = DialogResult.Retry;
            }
        }

        /// <summary>
        /// Same test as in PluginInstaller: the trailing separator keeps a sibling such as
        /// "abc.TEMPX" from passing the prefix check.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
            Refresh();
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closing from here keeps whatever DialogResult the worker set.
            Close();
        }

        private void frmPluginSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only requests cancellation; the worker stops at its next per-file check.
            if (DialogResult == DialogResult.Cancel)
            {
                backgroundWorker1.CancelAsync();
            }
        }

    }
}
