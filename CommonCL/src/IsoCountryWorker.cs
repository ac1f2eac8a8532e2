/*
 * Fetches ISO country data from Van.GetIsoCountries on the worker thread and puts it in both
 * Result and the completion result, with null on any exception.
 */
using System.ComponentModel;
using System.Data;

namespace CommonCL
{
	public class IsoCountryWorker : BackgroundWorker
	{
		public DataSet Result = null;

		public IsoCountryWorker()
		{ 
            WorkerReportsProgress = true;
            WorkerSupportsCancellation = true;
		}

		protected override void OnDoWork(DoWorkEventArgs e)
		{
            try
            {
                e.Result = Result = Van.GetIsoCountries();
            }
            catch (System.Exception)
            {
                e.Result = Result = null;
            }
        }
	}
}
