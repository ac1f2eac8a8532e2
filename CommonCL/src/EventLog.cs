/*
 * Appends timestamped lines to CytaNix.log in a configured folder, but only while Write is true.
 * Any error while opening or writing the file is swallowed, so a failed entry is lost without
 * notice.
 */
using System;
using System.IO;

namespace CommonCL
{
	public class EventLog : IEventLog
	{
		private string _path;
		private bool _write;

		public EventLog(string path, bool write)
		{
			_path = path;
			_write = write;
		}

		public string LogPath
		{
			get
			{
				// The file that WriteEntry writes: the folder, a separator unless it ends with one,
				// and the file name. An empty path throws here.
				return _path[_path.Length - 1] != Path.DirectorySeparatorChar ? _path + Path.DirectorySeparatorChar + "CytaNix.log" : _path + "CytaNix.log";
			}
		}

		public bool Write
		{
			get
			{
				return _write;
			}
			set
			{
				_write = value;
			}
		}

		public void WriteEntry(string message)
		{
			if (!_write)
				return;

			// Locks on the path string object, so instances holding that same string instance
			// write their entries one at a time.
			lock (_path)
			{
				StreamWriter file = null;
			    try
			    {
			        string fileName;
			        if (_path[_path.Length - 1] != Path.DirectorySeparatorChar)
			        {
			            fileName = _path + Path.DirectorySeparatorChar;
			        }
			        else
			        {
			            fileName = _path;
			        }

			        // Append mode creates the file if it is missing and keeps existing entries;
			        // the file is reopened and closed for every entry.
			        file = new StreamWriter(fileName + "CytaNix.log", true);
			        file.WriteLine("[" + DateTime.Now + "] - " + message);
			    }
			    catch (Exception)
			    {
			    }
				finally
				{
					if (file != null)
						file.Close();
				}
			}
		}
	}
}
