/*
 * Declares the kernel32 mutex functions used by MyMutex. CreateMutex is imported with SetLastError
 * so that the ERROR_ALREADY_EXISTS code can be read after the call.
 */
using System;
using System.Runtime.InteropServices;

namespace RemoteObjectCL
{
  public class Win32Calls
  {
    public const int ERROR_ALREADY_EXISTS = 183;

    [DllImport( "kernel32.dll", SetLastError = true )]
    static public extern IntPtr CreateMutex( IntPtr lpMutexAttributes, Boolean bInitialOwner, string lpName );

    [DllImport( "kernel32.dll" )]
    static public extern bool ReleaseMutex( IntPtr hMutex );

    [DllImport( "kernel32.dll" )]
    static public extern bool CloseHandle( IntPtr hObject );

  }
}
