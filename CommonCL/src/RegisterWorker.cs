/*
 * Sends a registration request through Van.ProcessRequest on a background thread, retries on
 * failure, and hands back the response as the worker result.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using SpsXmlCL.VAN.VanRequest_v1;
using SpsXmlCL.VAN.VanResponse_v1;

namespace CommonCL
{
    public class RegisterWorker : BackgroundWorker
    {
		public VanResponse_v1 Result = null;
        /// <summary>
        /// Set only by the constructor that takes a request; the parameterless constructor leaves
        /// it null.
        /// </summary>
        public readonly VanRequest_v1 VanRequest = null;
		
		public IEventLog EventLog;

		public RegisterWorker()
		{
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
		}

        public RegisterWorker(VanRequest_v1 vanRequest) : this()
        {
            this.VanRequest = vanRequest;
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            Work();
            e.Result = Result;
		}

		public void Work()
		{
		    // Runs up to four attempts, pausing one second after each failure, including the last;
		    // Result stays null if all attempts fail. EventLog must be set first, or the logging
		    // in the catch throws out of the loop.
		    for (int i = 0; i <= 3; i++)
		    {
		        try
		        {
                    EventLog.WriteEntry("Sending registration information");

                    Result = Van.ProcessRequest(VanRequest);
                }
		        catch (System.Exception ex)
		        {
		            Result = null;
                    EventLog.WriteEntry(string.Format("Exception while registering, <{0}>", ex.Message));
		            Thread.Sleep(1000);
		            continue;
		        }

		        break;
		    }
		}
    }
}
