/*
 * Runs inside the host executable. The constructor starts a Host<T>, and its OnStarted handler
 * prints STARTED for the HostClient reading standard output. The handler then blocks until a line
 * arrives on standard input or Stop is called, stops the host (which prints STOPPED) and raises
 * OnStopped. Because the handler blocks, the constructor does not return until shutdown.
 */
namespace RemoteObjectCL {
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Threading;

  public class HostProcess<T> {
    Host<T> _host;

    public event EventHandler OnStopped;

    public Stream _input;

    readonly ManualResetEvent _stop = new ManualResetEvent( false );

    public HostProcess( string[] args, string portName, string objectUri, ObjectMode objectMode ) {
      _host = new Host<T> {
        ObjectMode = objectMode,
        ObjectUri = objectUri,
        PortName = portName
      };

      _host.OnStarted += _host_OnStarted;
      _host.OnStopped += _host_OnStopped;

      _host.Start();
    }

    void _host_OnStopped( object sender, EventArgs e ) {
      Console.WriteLine( "STOPPED" );
    }

    void _host_OnStarted( object sender, EventArgs e ) {
      Console.WriteLine( "STARTED" );

      // A line on standard input, or a call of Stop, forces a shutdown.
      ThreadPool.QueueUserWorkItem( state => { Console.ReadLine(); _stop.Set(); } );
      _stop.WaitOne();
      _host.Stop();

      if ( OnStopped != null ) {
        OnStopped( this, null );
      }
    }

    public void Stop() {
      _stop.Set();
    }
  }
}
