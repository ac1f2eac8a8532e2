/*
 * Drives a host process from the client side. Start launches the host executable with redirected
 * standard input and output and requires its first output line to be STARTED; Attach instead
 * adopts an already running process by id. GetObject returns a Remoting proxy for ObjectUri on
 * PortName. Stop ends the host, either by sending a SHUTDOWN line and expecting a STOPPED reply
 * or, for an attached process, by killing it. The Exited handler raises OnHostExited only for
 * exits that Stop did not cause.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace RemoteObjectCL {
  /// <summary>Represents a class that can be used to call a remote object.  In order to 
  /// use this class, a specific host for the remote object must be executing the process prior
  /// to calling Start.  The Start method must then be called on the class.  Then, GetObject should
  /// be called to get the remote object.</summary>
  /// <typeparam name="T">The class type of the object being called on the host.</typeparam>
  public class HostClient<T> {
    public string PortName { get; set; }
    public string ObjectUri { get; set; }
    public string FileName { get; set; }
    public string Arguments { get; set; }

    public delegate void HostExitedHandler( object sender, EventArgs e );
    public event HostExitedHandler OnHostExited;

    Process _process;
    StreamWriter _input;

    /// <summary>
    /// Set before Stop ends the process so that the Exited handler, which may run on another
    /// thread, treats the exit as expected.
    /// </summary>
    bool _shutdown = false;

    // If we attach to a process, we are not sure what address/uri to use to send for close.
    bool _attached = false;

    IpcChannel _channel = null;

    public void Start() {
      ProcessStartInfo procStartInfo = new ProcessStartInfo();

      procStartInfo.Arguments = Arguments;
      procStartInfo.FileName = FileName;
      procStartInfo.UseShellExecute = false;
      procStartInfo.RedirectStandardOutput = true;
      procStartInfo.RedirectStandardInput = true;

      _process = new Process();
      _process.EnableRaisingEvents = true;
      _process.Exited += _process_Exited;
      _process.StartInfo = procStartInfo;
      _process.Start();

      _input = _process.StandardInput;

      // Blocks until the host writes its first line; if the host exits without writing, ReadLine
      // returns null, which also fails the check below.
      String started = _process.StandardOutput.ReadLine();

      // Throw if we didn't start properly.
      if ( started != "STARTED" ) {
        throw new Exception( string.Format( "Unable to start host, {0}", started ) );
      }
    }

    public void Attach( int pid ) {
      _process = Process.GetProcessById( pid );
      _process.EnableRaisingEvents = true;
      _process.Exited += _process_Exited;
      _attached = true;
    }

    public void Stop() {
      _shutdown = true;

      if ( !_attached ) {
        // Ask the host to shut down.

        _input.WriteLine( "SHUTDOWN" );

        // The host replies STOPPED on standard output once it has shut down. Any other reply, or
        // null if the stream ends, throws before the wait for exit.
        String stopped = _process.StandardOutput.ReadLine();

        if ( stopped != "STOPPED" ) {
          throw new Exception( string.Format( "Unable to stop host, {0}", stopped ) );
        }
      }
      else {
        // An attached process has no redirected input to send SHUTDOWN on, so it can only be
        // killed.
        _process.Kill();
      }

      _process.WaitForExit();

      using ( _process ) {
      }
    }

    void _process_Exited( object sender, EventArgs e ) {
      // If we closed it ourselves, don't generate an error.
      if ( OnHostExited != null && !_shutdown ) {
        OnHostExited( this, e );
      }

      using ( _process ) {
      }
    }

    /// <summary>Gets an object (Remote Object Pattern).</summary>
    /// <returns>A proxy object of Type T.  This object is used like any other proxy object.  It pipes
    /// the calls to the host process.</returns>
    public T GetObject() {
      IpcChannel channel;

      // Only one client channel with the default name ipc is registered per application domain, so
      // repeated calls reuse it; the unique port name keeps it apart from other processes.
      if ( !IsChannelRegistered() ) {
        channel = IpcRemotingUtil.CreateIpcChannelWithUniquePortName();
        ChannelServices.RegisterChannel( channel, false );
      }

      return (T)Activator.GetObject( typeof( T ),
        string.Format( "ipc://{0}/{1}", PortName, ObjectUri ) );
    }

    bool IsChannelRegistered() {
      foreach ( IChannel channel in ChannelServices.RegisteredChannels ) {
        if ( channel.ChannelName == "ipc" ) {
          return true;
        }
      }

      return false;
    }

  }


}
