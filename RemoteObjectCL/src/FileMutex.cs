/*
 * Uses an open file as a cross-process lock. Whoever holds a write handle that lets others only
 * read owns the lock, because no second writer can open the file. The owning constructor opens
 * that handle at once, while the non-owning one only makes sure the file exists. WaitOne polls
 * until a write handle can be taken, and ReleaseMutex closes the handle and deletes the file.
 */
namespace RemoteObjectCL {
  using System;
  using System.IO;
  using System.Threading;

  public class FileMutex:IDisposable {
    /// <summary>
    /// Non-null only while this instance holds the write handle, and so the lock.
    /// </summary>
    FileStream _file;
    string _fileName;

    public FileMutex( bool own, string name ) {
      // Request ownership
      if ( own ) {
        _fileName = name;
        _file = new FileStream( _fileName, FileMode.OpenOrCreate, System.IO.FileAccess.Write, FileShare.Read );
      }
      else {
        _fileName = name;
        if ( !File.Exists( _fileName ) ) {
          // Only creates the file so that later WaitOne calls and OpenExisting can find it; the
          // handle is closed straight away and no ownership is taken.
          using ( _file = new FileStream( _fileName, FileMode.OpenOrCreate, System.IO.FileAccess.Read, FileShare.ReadWrite) ) {
            _file.Close();
          }
          _file = null;
        }
      }

    }

    public bool WaitOne( int milliseconds ) {
      bool ret = false;

      long start;
      start = DateTime.Now.Ticks;

      // Retries every 10 ms until the timeout elapses. A zero or negative timeout makes no
      // attempt, and an instance that already holds the handle returns true at once.
      while ( new TimeSpan( DateTime.Now.Ticks - start ).TotalMilliseconds < milliseconds
                 && _file == null ) {
        try {
          _file = new FileStream( _fileName, FileMode.OpenOrCreate, System.IO.FileAccess.Write, FileShare.Read );
        }
        catch ( Exception ) {
          _file = null;
          Thread.Sleep( 10 );
        }
      }

      if ( _file != null ) {
        ret = true;
      }

      return ret;
    }

    public void ReleaseMutex() {
      // Release mutex
      if ( _file != null ) {
        using ( _file ) {
          _file.Close();
        }
        _file = null;
      }

      try {
        // Any failure to delete, for instance while another process still has the file open, is
        // swallowed.
        File.Delete( _fileName );
      }
      catch ( Exception ) {
      }
    }

    public void Close() {
      ReleaseMutex();
    }

    public static FileMutex OpenExisting( string name ) {
      if ( !File.Exists( name ) ) {
        throw new Exception( "FileMutex does not exist." );
      }

      return new FileMutex( false, name );
    }

    public void Dispose() {
      Close();
      GC.SuppressFinalize( this );
    }
  }
}
