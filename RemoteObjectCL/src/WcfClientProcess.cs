/*
 * Launches a WCF host executable, waits until it is ready, and then hands out proxies through the
 * WcfClient. Before starting the process it takes a file lock named from the server, service and
 * endpoint with a Client suffix; the host watches this lock to learn whether the client is still
 * running. Start then polls for the host's global Server mutex until it can be acquired. Stop
 * closes the client and waits on the host's Stop mutex, then frees the file lock and waits for the
 * process to exit.
 */
using System;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Threading;

namespace RemoteObjectCL {
  public class WcfClientProcess<I,C> where C : class {
    WcfClient<I,C> _wcfClient;

    Process _process;

    FileMutex _mutexClient;
    Mutex _mutexServer;

    public event HostExitedHandler OnExited;

    string _fileName;
    string _arguments;

    public WcfClientProcess( WcfClient<I,C> wcfClient, string fileName, string arguments) {
      _wcfClient = wcfClient;
      _fileName = fileName;
      _arguments = arguments;
    }

    ~WcfClientProcess() {
    }

    public void Start( int millisecondsTimeout ) {
      _mutexClient = new FileMutex( true, string.Format("{0}{1}{2}{3}.dat", _wcfClient.ServerName, _wcfClient.Service, _wcfClient.EndPoint, "Client" ) );

      ProcessStartInfo startInfo = new ProcessStartInfo();

      startInfo.Arguments = _arguments;
      startInfo.FileName = _fileName;
      startInfo.UseShellExecute = false;

      _process = new Process();
      _process.StartInfo = startInfo;
      _process.EnableRaisingEvents = true;
      _process.Exited += _process_Exited;
      _process.Start();

      Exception exn = null;

      bool exists = false;

      long startTime;
      startTime = DateTime.Now.Ticks;

      // The host creates the Server mutex already owned and releases it only after its service is
      // open, so a failed OpenExisting or a timed-out WaitOne both mean the host is not ready yet.
      // Each pass retries with a fresh handle and keeps the last exception for the timeout error.
      while ( !exists && new TimeSpan( DateTime.Now.Ticks - startTime ).TotalMilliseconds < millisecondsTimeout )
      {
				try {
					if ( _mutexServer != null ) {
						_mutexServer.Dispose();
					}
					_mutexServer = Mutex.OpenExisting( string.Format( "Global\\{0}{1}{2}{3}", _wcfClient.ServerName, _wcfClient.Service, _wcfClient.EndPoint, "Server" ), MutexRights.FullControl );

					exists = _mutexServer.WaitOne(10);

					if (exists)
					{
						_mutexServer.ReleaseMutex();
					}
				}
				catch ( Exception ex ) {
					exn = ex;
				}
      }

      if ( this._mutexServer != null ) {
        using ( this._mutexServer )
        {
        }
      }

      if ( !exists ) {
        throw new Exception( "Timeout detecting host startup.", exn );
      }
    }

    void _process_Exited( object sender, EventArgs e ) {
      if ( OnExited != null ) {
        OnExited( sender, e );
      }
    }

    public I Object {
      get {
        return _wcfClient.GetObject();
      }
    }

    public void Stop() {
      _wcfClient.Stop();

      using ( Mutex mutex = Mutex.OpenExisting( string.Format("Global\\{0}{1}{2}{3}", _wcfClient.ServerName, _wcfClient.Service, _wcfClient.EndPoint, "Stop" ), MutexRights.FullControl ) ) {
        mutex.WaitOne();
      }

      using ( _mutexClient ) {
        _mutexClient.Close();
      }

      using ( _process ) {
        _process.WaitForExit();
      }
    }

    public delegate void HostExitedHandler( object sender, EventArgs e );
  }
}
