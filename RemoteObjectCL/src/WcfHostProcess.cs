/*
 * Runs the host side of the handshake with WcfClientProcess, using named objects built from the
 * server, service and endpoint. Start opens the client's file lock, creates the Stop and Server
 * mutexes already owned, opens the service and releases Server to signal that it is ready. It then
 * loops until Stop is called or the client either goes away or asks to stop. Finally it raises
 * OnHostStopping with the reason and closes the service.
 */
using System;
using System.Threading;

namespace RemoteObjectCL {
  public class WcfHostProcess<T, I> {
    WcfHost<T, I> _wcfHost;

    FileMutex _mutexClient;
    Mutex _mutexStop;
    Mutex _mutexServer;

    public event HostStoppingHandler OnHostStopping;

    ManualResetEvent _stop;

    public WcfHostProcess( WcfHost<T, I> wcfHost ) {
      _wcfHost = wcfHost;

      _stop = new ManualResetEvent( false );
    }

    public void Start() {
      bool stopped = false;
      bool orderlyShutdown = true;
      string reason = "";

      _mutexClient = FileMutex.OpenExisting( string.Format("{0}{1}{2}{3}{4}.dat", AppDomain.CurrentDomain.BaseDirectory, _wcfHost.ServerName, _wcfHost.Service, _wcfHost.EndPoint, "Client" ) );

      _mutexStop = new Mutex( true, string.Format( "Global\\{0}{1}{2}{3}", _wcfHost.ServerName, _wcfHost.Service, _wcfHost.EndPoint, "Stop" ) );

      _mutexServer = new Mutex( true, string.Format( "Global\\{0}{1}{2}{3}", _wcfHost.ServerName, _wcfHost.Service, _wcfHost.EndPoint, "Server" ) );

      _wcfHost.Start();

      // Tell the client the host is ready to go.
      _mutexServer.ReleaseMutex();

      // Main loop
      while ( !_stop.WaitOne( 100 ) && !stopped ) {
        // See if the client shutdown on its own.  If it exits, it should release the mutex.
        try {
          // The client holds this file lock for as long as it runs, so acquiring it within 100 ms
          // means the client has let go; releasing it again closes the handle and deletes the
          // file.
          if ( _mutexClient.WaitOne( 100 ) ) {
            reason = "Client shutdown.";
            stopped = true;
            _mutexClient.ReleaseMutex();
          }
        }
        catch ( AbandonedMutexException ex ) {
          // This means the client has exited.
          if ( ex.Mutex != null ) {
            ex.Mutex.ReleaseMutex();
          }

          stopped = true;
          reason = "Client is no longer running.";
        }

        if ( !stopped ) {
          // Releasing Stop for 250 ms gives a waiting client the chance to take it. If the host
          // cannot reacquire it within 1 ms, the client holds it, which means it wants the host to
          // stop.
          _mutexStop.ReleaseMutex();

          Thread.Sleep( 250 );

          if ( !_mutexStop.WaitOne( 1 ) ) {
            // If we caught the stop, the client signaled it wants us to stop.
            reason = "Client signaled to stop.";
            orderlyShutdown = false;
            stopped = true;
          }
        }
      }

      if ( OnHostStopping != null ) {
        OnHostStopping( this, new HostStoppingEventArgs( reason ) );
      }

      _wcfHost.Stop();

      // Release the client only if we did an orderly shut down (otherwise
      // the client already knows we're gone).
      using ( _mutexClient ) {
        if ( orderlyShutdown ) {
          _mutexClient.ReleaseMutex();
        }
      }

      using ( _mutexServer ) {
      }

      using ( _stop ) {
      }
    }

    public void Stop() {
      _stop.Set();
    }

    public class HostStoppingEventArgs : EventArgs {
      public HostStoppingEventArgs( string reason ) {
        Reason = reason;
      }

      public string Reason { get; set; }
    }

    public delegate void HostStoppingHandler( object sender, HostStoppingEventArgs e );
  }
}
