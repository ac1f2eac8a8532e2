/*
 * Publishes type T for .NET Remoting over a named IPC channel. Start creates and registers a
 * server channel on PortName, registers T under ObjectUri and then raises OnStarted; Stop
 * unregisters the channel and raises OnStopped.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;

namespace RemoteObjectCL {
  public enum ObjectMode {
    SingleCall,
    Singleton,
  }

  public class Host<T> {
    public string PortName { get; set; }
    public string ObjectUri { get; set; }

    public ObjectMode ObjectMode { get; set; }

    public event EventHandler OnStarted;
    public event EventHandler OnStopped;

    IpcServerChannel _channel = null;

    public void Start() {
      _channel = IpcRemotingUtil.CreateServerIpcChannel( PortName );

      ChannelServices.RegisterChannel( _channel, false );

      // SingleCall creates a new T for every call, while Singleton serves all calls from one
      // shared instance.
      RemotingConfiguration.RegisterWellKnownServiceType(
          typeof( T ),
          ObjectUri,
          this.ObjectMode == ObjectMode.SingleCall ? WellKnownObjectMode.SingleCall : WellKnownObjectMode.Singleton );

      // Handlers run synchronously, so Start does not return until OnStarted's handlers have
      // returned.
      if ( OnStarted != null ) {
        OnStarted( this, null );
      }
    }

    public void Stop() {
      if ( _channel != null ) {
        ChannelServices.UnregisterChannel( _channel );
      }

      if ( OnStopped != null ) {
        OnStopped( this, null );
      }

    }
  }
}
