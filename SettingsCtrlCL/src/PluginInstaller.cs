/*
 * Downloads a gzip-compressed XML manifest from DownloadURL into InstallPath\Id.TEMP, decompresses
 * it, writes each manifest row's base64 FileData to a file in that folder, and then replaces
 * InstallPath\Id with the temp folder. InstallAsync registers one AsyncOperation under a fixed key
 * and runs InstallWorker on a thread-pool thread. The worker blocks on a ManualResetEvent while
 * WebClient downloads, then decompresses and extracts in sequence. Progress and completion are
 * posted through the AsyncOperation, so handlers run on the synchronization context captured when
 * InstallAsync was called. Cancellation is signalled only by removing the key from
 * m_userStateToLifetime.
 */
using System;
using System.IO;
using System.Data;
using System.Net;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Threading;
using System.Security.Permissions;
using System.IO.Compression;

namespace SettingsCtrlCL
{
    public class PluginInstaller : Component
    {
        #region Public Properties
        /// <summary>
        /// Set these before InstallAsync because the worker reads them on its own thread;
        /// DownloadURL must be an absolute URI string, since the worker builds a Uri from it.
        /// </summary>
        public string DownloadURL { get; set; }
        public string InstallPath { get; set; }
        /// <summary>
        /// Id names the temp folder (Id.TEMP), the manifest inside it (Id.xml.gz) and the final
        /// folder InstallPath\Id.
        /// </summary>
        public string Id { get; set; }
        #endregion

        #region Public Component Events
        public event InstallCompletedHandler InstallCompleted;
        /// <summary>
        /// Raised without a sender. Maximum is 100 during the download and decompress stages, and
        /// the manifest row count during extraction.
        /// </summary>
        public event InstallProgressChangedHandler InstallProgressChanged;
        #endregion

        private const string INSTALL_TASK_ID = "INSTALL";
        /// <summary>
        /// Maps the task key to its AsyncOperation while an install runs. The key being present
        /// means running and not canceled; its absence is what InstallCanceled reports.
        /// </summary>
        private HybridDictionary m_userStateToLifetime = new HybridDictionary();
        private SendOrPostCallback m_onInstallCompleted;
        private SendOrPostCallback m_onInstallProgressChanged;

        #region Constructor
        public PluginInstaller()
            : base()
        {
            InitializeDelegates();
        }
        #endregion

        #region InitializeDelegates

        /// <summary>
        /// Wraps the raise methods in SendOrPostCallbacks so AsyncOperation.Post can marshal event
        /// args to the caller's context. The constructor runs this before any install can start.
        /// </summary>
        protected void InitializeDelegates()
        {
            m_onInstallCompleted = new SendOrPostCallback(MyInstallCompleted);
            m_onInstallProgressChanged = new SendOrPostCallback(MyInstallProgressChanged);
        }
        #endregion


        #region Delegate and EventHandler Definitions

        /// <summary>
        /// Passed as the WebClient user token and shared with its callbacks: they store the
        /// download error and set evtComplete to release the waiting worker.
        /// </summary>
        public class InstallState
        {
            public AsyncOperation asyncOp;
            public ManualResetEvent evtComplete;
            public Exception Error;
        }

        public class InstallCompletedEventArgs : AsyncCompletedEventArgs
        {
            public InstallCompletedEventArgs(Exception ex, bool canceled, object userState) : base(ex, canceled, userState)
            {
            }
        }

        public class InstallProgressChangedEventArgs : ProgressChangedEventArgs
        {
            public InstallProgressChangedEventArgs(int maximum, string status, int progressPercentage, Object userState) : base(progressPercentage, userState)
            {
                m_maximum = maximum;
                m_status = status;
            }
            private int m_maximum;
            
            public int Maximum
            {
                get
                {
                    return m_maximum;
                }
            }

            private string m_status;

            public string Status
            {
                get
                {
                    return m_status;
                }
            }
        }

        private delegate void InstallWorkEventHandler(AsyncOperation asyncOp);

        public delegate void InstallCompletedHandler(object sender, InstallCompletedEventArgs e);

        public delegate void InstallProgressChangedHandler(InstallProgressChangedEventArgs e);
        #endregion

        #region Event Raising

        /// <summary>
        /// Turns the posted object back into event args; this runs on the context captured by the
        /// AsyncOperation.
        /// </summary>
        private void MyInstallCompleted(Object state)
        {
            InstallCompletedEventArgs e = state as InstallCompletedEventArgs;
            OnInstallCompleted(e);
        }
        
        private void MyInstallProgressChanged(Object state)
        {
            InstallProgressChangedEventArgs e = state as InstallProgressChangedEventArgs;
            OnInstallProgressChanged(e);
        }

        protected void OnInstallCompleted(InstallCompletedEventArgs e)
        {
            //Raise the event
            if (InstallCompleted != null)
            {
                InstallCompleted(this, e);
            }
        }

        protected void OnInstallProgressChanged(InstallProgressChangedEventArgs e)
        {
            //Raise the event
            if (InstallProgressChanged != null)
            {
                InstallProgressChanged(e);
            }
        }

        #endregion

        #region Operation Completion

        /// <summary>
        /// When canceled, InstallCancelAsync has already removed the key, so only the normal path
        /// removes it here. PostOperationCompleted ends the AsyncOperation, so no further Post may
        /// follow it.
        /// </summary>
        private void InstallCompletion(Exception ex, bool canceled, AsyncOperation asyncOp)
        {
            if (!canceled)
            {
                lock (m_userStateToLifetime.SyncRoot)
                {
                    m_userStateToLifetime.Remove(asyncOp.UserSuppliedState);
                }
            }

            InstallCompletedEventArgs e = new InstallCompletedEventArgs(ex, canceled, asyncOp.UserSuppliedState);

            asyncOp.PostOperationCompleted(m_onInstallCompleted, e);
        }
        #endregion


        #region Operation Cancellation
        /// <summary>
        /// A missing key means canceled; this also becomes true once InstallCompletion has removed
        /// the key.
        /// </summary>
        private bool InstallCanceled()
        {
            return ((m_userStateToLifetime[INSTALL_TASK_ID] == null));
        }
        #endregion

        #region Public Methods
        //This is the asynchronous task
        private void InstallWorker(AsyncOperation asyncOp)
        {
            // ex stays null when the install was canceled before starting, so completion reports
            // canceled with no error.
            Exception ex = null;

            if (!(this.InstallCanceled()))
            {
                string status = null;
                InstallState state = new InstallState();
                state.asyncOp = asyncOp;
                state.evtComplete = new ManualResetEvent(false);
                state.Error = null;

                status = "Installing...";
                InstallProgressChangedEventArgs e = new InstallProgressChangedEventArgs(100, status, 0, null);
                state.asyncOp.Post(m_onInstallProgressChanged, e);

                Uri downloadUrl = new Uri(DownloadURL);
                // For InstallPath "C:\P" and Id "abc" this yields "C:\P\abc.TEMP\abc.xml.gz",
                // which lies inside temp_path "C:\P\abc.TEMP".
                string filename = string.Format("{0}\\{1}.TEMP\\{1}.xml.gz", InstallPath, Id);
                string temp_path = string.Format("{0}\\{1}.TEMP", InstallPath, Id);
                // Leftovers from an earlier failed run are wiped so that extraction starts in an
                // empty folder.
                if (Directory.Exists(temp_path))
                {
                    Directory.Delete(temp_path, true);
                }
                Directory.CreateDirectory(temp_path);
                WebClient wc = new WebClient();
                wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
                wc.DownloadFileCompleted += new AsyncCompletedEventHandler(wc_DownloadFileCompleted);
                // state travels as the user token to the two WebClient handlers below.
                wc.DownloadFileAsync(downloadUrl, filename, state);

                // Blocks this worker thread until wc_DownloadFileCompleted sets the event, turning
                // the asynchronous download into a sequential step; the event is then closed and
                // the WebClient released.
                state.evtComplete.WaitOne();
                state.evtComplete.Reset();
                wc.Dispose();
                state.evtComplete.Close();

                // A download error becomes the completion error and skips all extraction below.
                ex = state.Error;

                if (state.Error == null)
                {
                    try
                    {
                        Thread.Sleep(250);

                        FileInfo file = new FileInfo(filename); //manifest file

                        status = "Decompressing...";
                        e = new InstallProgressChangedEventArgs(100, status, 0, null);
                        state.asyncOp.Post(m_onInstallProgressChanged, e);

                        // Decompress writes abc.xml next to abc.xml.gz, and the .gz is deleted
                        // afterwards.
                        Decompress(file);
                        file.Delete();

                        status = "Decompressed";
                        e = new InstallProgressChangedEventArgs(100, status, 100, null);
                        state.asyncOp.Post(m_onInstallProgressChanged, e);

                        Thread.Sleep(250);

                        // Strips ".gz" to name the decompressed file: "C:\P\abc.TEMP\abc.xml.gz"
                        // becomes "C:\P\abc.TEMP\abc.xml", the same name Decompress wrote.
                        filename = filename.Remove(filename.Length - file.Extension.Length);

                        using (DataSet ds = new DataSet())
                        {
                            // The first table must hold FileName and FileData columns, with
                            // FileData as base64 text; a missing column or bad base64 throws into
                            // the catch below.
                            ds.ReadXml(filename);

                            status = "Extracting files...";

                            // Extraction reports row numbers rather than a percentage. With 5
                            // rows, handlers see Maximum 5 and the values 0, then 1 through 5.
                            e = new InstallProgressChangedEventArgs(ds.Tables[0].Rows.Count, status, 0, null);
                            state.asyncOp.Post(m_onInstallProgressChanged, e);
                            int row = 1;
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                e = new InstallProgressChangedEventArgs(ds.Tables[0].Rows.Count, status, row, null);
                                state.asyncOp.Post(m_onInstallProgressChanged, e);

                                // FileName is joined as-is to the temp folder, so it may contain
                                // ".." segments. The check below rejects any entry that resolves
                                // outside temp_path and aborts the whole install.
                                string target = string.Format("{0}\\{1}.TEMP\\{2}", InstallPath, Id, dr["FileName"]);
                                if (!IsInsideFolder(temp_path, target))
                                {
                                    throw new InvalidDataException("Manifest entry points outside the install folder.");
                                }
                                File.WriteAllBytes(target, Convert.FromBase64String(dr["FileData"].ToString()));
                                // Clears the row's data once it has been written and commits that
                                // change in the table.
                                dr["FileData"] = null;
                                ds.Tables[0].AcceptChanges();
                                Thread.Sleep(250);
                                row += 1;
                            }
                        }

                        // Removes the manifest XML so only the extracted files are moved into
                        // place.
                        File.Delete(filename);

                        DirectoryInfo di = new DirectoryInfo(string.Format("{0}\\{1}.TEMP", InstallPath, Id));
                        // A reinstall or update replaces the folder installed before.
                        if (Directory.Exists(string.Format("{0}\\{1}", InstallPath, Id)))
                        {
                            Directory.Delete(string.Format("{0}\\{1}", InstallPath, Id), true);
                        }
                        // DirectoryInfo.MoveTo fails when the destination exists, which is why the
                        // delete comes first; the temp folder then becomes the installed folder.
                        di.MoveTo(string.Format("{0}\\{1}", InstallPath, Id));
                    }
                    catch (Exception exc)
                    {
                        // Reported through InstallCompleted like a failed download.
                        ex = exc;
                    }
                }
            }

            // Cancellation is sampled only here and before starting. A cancel during the download
            // or extraction lets the work finish, but the result is reported as canceled.
            this.InstallCompletion(ex, InstallCanceled(), asyncOp);
        }

        /// <summary>
        /// Resolves both paths to absolute form and compares prefixes, ignoring case. For folder
        /// "C:\P\abc.TEMP" the root is "C:\P\abc.TEMP\". "C:\P\abc.TEMP\..\x.dll" resolves to
        /// "C:\P\x.dll" and fails. The trailing separator stops "C:\P\abc.TEMPX\y" from passing.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs when the WebClient finishes, whether it succeeded or failed; the Set is what
        /// releases the worker blocked in WaitOne.
        /// </summary>
        void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            InstallState state = (InstallState)e.UserState;
            state.Error = e.Error;
            state.evtComplete.Set();
        }

        /// <summary>
        /// Relayed as a percentage with Maximum 100. TotalBytesToReceive is -1 when the server
        /// sends no length.
        /// </summary>
        void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            InstallState state = (InstallState)e.UserState;
            string tempStatus = String.Format("Downloaded {0} of {1} bytes", e.BytesReceived, e.TotalBytesToReceive);
            InstallProgressChangedEventArgs a = new InstallProgressChangedEventArgs(100, tempStatus, e.ProgressPercentage, null);
            state.asyncOp.Post(m_onInstallProgressChanged, a);
        }

        /// <summary>
        /// The key is the constant INSTALL_TASK_ID, so a second call throws ArgumentException while
        /// an install is registered. After InstallCancelAsync the key is gone, so a new install may
        /// start while the canceled worker still runs.
        /// </summary>
        public virtual void InstallAsync()
        {
            string taskId = INSTALL_TASK_ID;
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(taskId);

            lock (m_userStateToLifetime.SyncRoot)
            {
                if (m_userStateToLifetime.Contains(taskId))
                {
                    throw new ArgumentException("Task ID parameter must be unique", "taskId");
                }

                m_userStateToLifetime[taskId] = asyncOp;
            }

            InstallWorkEventHandler worker = new InstallWorkEventHandler(InstallWorker);
            // Runs InstallWorker asynchronously; results come back only through the posted events.
            worker.BeginInvoke(asyncOp, null, null);
        }

        /// <summary>
        /// Removing the key is the entire cancel signal: it stops neither the download nor the
        /// extraction. If no install is registered, it does nothing.
        /// </summary>
        public void InstallCancelAsync()
        {
            AsyncOperation asyncOp = m_userStateToLifetime[INSTALL_TASK_ID] as AsyncOperation;

            if ((asyncOp != null))
            {
                lock (m_userStateToLifetime.SyncRoot)
                {
                    m_userStateToLifetime.Remove(INSTALL_TASK_ID);
                }
            }
        }

        public void Install()
        {
        }
        #endregion

        /// <summary>
        /// Writes to the same path minus its last extension, overwriting any file there. For
        /// example, "abc.xml.gz" yields "abc.xml".
        /// </summary>
        public static void Decompress(FileInfo fi)
        {
            // Get the stream of the source file.
            using (FileStream inFile = fi.OpenRead())
            {
                // Get original file extension, for example
                // "doc" from report.doc.gz.
                string curFile = fi.FullName;
                string origName = curFile.Remove(curFile.Length - fi.Extension.Length);

                //Create the decompressed file.
                using (FileStream outFile = File.Create(origName))
                {
                    using (GZipStream Decompress = new GZipStream(inFile, CompressionMode.Decompress))
                    {
                        // Copy the decompression stream
                        // into the output file.
                        byte[] buffer = new byte[4096];
                        int numRead;
                        // Read returns 0 only at the end of the stream, so the loop copies chunks
                        // of up to 4096 bytes until the data is exhausted.
                        while ((numRead = Decompress.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            outFile.Write(buffer, 0, numRead);
                        }
                    }
                }
            }
        }
    }
}
