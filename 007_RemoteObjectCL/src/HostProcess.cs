namespace RemoteObjectCL {
  using System;
  using System.Diagnostics;
  using System.IO;

  public class HostProcess<T> {
    Host<T> _host;

    public event EventHandler OnStopped;

    public Stream _input;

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

      // Standard input is used to force a shutdown.
      Console.ReadLine();
      _host.Stop();

      if ( OnStopped != null ) {
        OnStopped( this, null );
      }
    }

    public void Stop() {
      IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

      User32.PostMessage(handle, User32.WM_KEYDOWN, User32.VK_RETURN, 0);
    }
  }
}
