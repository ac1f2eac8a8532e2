/*
 * Builds .NET Remoting IPC channels whose authorized group is the current Windows user's account
 * name, with the given port name and a binary formatter using full type filtering on the server
 * side. CreateIpcChannel returns a two-way channel for clients, CreateServerIpcChannel a
 * listening-only one for Host, and CreateIpcChannelWithUniquePortName a client channel on a new
 * GUID port.
 */
using System;
using System.Collections;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels;

namespace RemoteObjectCL {
  public static class IpcRemotingUtil {

    public static IpcChannel CreateIpcChannel( string portName ) {
      SecurityIdentifier identity = CurrentUserSid();

      NTAccount accountIdentity =
        identity.Translate( typeof( NTAccount ) ) as NTAccount;

      BinaryServerFormatterSinkProvider formatterProvider =
        new BinaryServerFormatterSinkProvider();

      // Full level lets the server deserialize any type, including object references passed as
      // arguments, rather than only the low-level set.
      formatterProvider.TypeFilterLevel = TypeFilterLevel.Full;

      BinaryClientFormatterSinkProvider clientProvider =
          new BinaryClientFormatterSinkProvider();

      IDictionary properties = new Hashtable();
      properties["portName"] = portName;
      properties["authorizedGroup"] = accountIdentity.Value;
      properties["exclusiveAddressUse"] = false;

      return new IpcChannel( properties, clientProvider, formatterProvider );
    }

    public static IpcServerChannel CreateServerIpcChannel( string portName ) {
      SecurityIdentifier identity = CurrentUserSid();

      NTAccount accountIdentity =
        identity.Translate( typeof( NTAccount ) ) as NTAccount;

      BinaryServerFormatterSinkProvider formatterProvider =
        new BinaryServerFormatterSinkProvider();

      formatterProvider.TypeFilterLevel = TypeFilterLevel.Full;

      IDictionary properties = new Hashtable();
      properties["portName"] = portName;
      properties["authorizedGroup"] = accountIdentity.Value;
      properties["exclusiveAddressUse"] = false;

      return new IpcServerChannel( properties, formatterProvider );
    }

    public static IpcChannel CreateIpcChannelWithUniquePortName() {
      // A new GUID on each call keeps the client's own pipe name from colliding with any other.
      return CreateIpcChannel( Guid.NewGuid().ToString() );
    }

    static SecurityIdentifier CurrentUserSid() {
      using ( WindowsIdentity current = WindowsIdentity.GetCurrent() ) {
        return current.User;
      }
    }

  }
}
