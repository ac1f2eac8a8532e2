/*
 * Wraps a named Win32 mutex created through CreateMutex. Create fails both when no handle comes
 * back and when the name already exists; in the second case the handle is released and closed
 * first. Release gives up ownership without closing the handle, while Close and Dispose release it
 * and close it. All three do nothing once the handle is zero.
 */
using System;
using System.Runtime.InteropServices;

namespace RemoteObjectCL
{
  public class MyMutex:IDisposable
  {
    private IntPtr _ipHMutex = IntPtr.Zero;

    public void Create( Boolean own, string name ) {
      IntPtr attributes = IntPtr.Zero;

      _ipHMutex = Win32Calls.CreateMutex( attributes, own, name );

      if ( _ipHMutex == IntPtr.Zero ) {
        throw new Exception( "Unable to create mutex." );
      }

      // Reading the last error works because CreateMutex is imported with SetLastError.
      // CreateMutex returns a valid handle even when the name exists, and only the error code
      // tells the two cases apart.
      int error = Marshal.GetLastWin32Error();
      if ( error == Win32Calls.ERROR_ALREADY_EXISTS ) {
        // Someone else created the mutex, so we'll give it back to them.
        Win32Calls.ReleaseMutex( _ipHMutex );
        Win32Calls.CloseHandle( _ipHMutex );
        _ipHMutex = System.IntPtr.Zero;

        throw new Exception( "Mutex already exists." );
      }

      _pinned = GCHandle.Alloc( _ipHMutex, GCHandleType.Pinned );
    }

    GCHandle _pinned;

    public void Release() {
      if ( _ipHMutex != IntPtr.Zero ) {
        _pinned.Free();

        Win32Calls.ReleaseMutex( _ipHMutex );
        _ipHMutex = IntPtr.Zero;
      }
    }

    public void Close() {
      if ( _ipHMutex != IntPtr.Zero ) {
        _pinned.Free();

        Win32Calls.ReleaseMutex( _ipHMutex );
        Win32Calls.CloseHandle( _ipHMutex );
        _ipHMutex = IntPtr.Zero;
      }
    }

    public void Dispose() {
      if ( _ipHMutex != IntPtr.Zero ) {
        _pinned.Free();

        Win32Calls.ReleaseMutex( _ipHMutex );
        Win32Calls.CloseHandle( _ipHMutex );
        _ipHMutex = IntPtr.Zero;
      }

      GC.SuppressFinalize( this );
    }
  }
}
