/*
 * Records installation activity as comma-separated lines appended to one log file. Each line
 * starts with the current time and an action, Created or Removed, then the path; created items
 * also get their times, and files their size. WriteLine creates the log's folder when needed and
 * swallows any error. LogDirectoryContents logs a whole folder tree.
 */
using System;
using System.IO;

namespace CommonCL
{
	public class InstallLogWriter : ILogWriter
	{
		private string _path;

		public InstallLogWriter(string path)
		{
			_path = path;
		}

		public void AddFile(string fileName)
		{
			// These line takes existing file and appends in log to disk.
			FileInfo fileInfo = new FileInfo(fileName);
			// Reads the file's metadata at call time; FileInfo.Length throws for a missing file,
			// and that exception is not caught here.
			string newLine = string.Format("{0},{1},{2},{3},{4},{5}", DateTime.Now, "Created", fileInfo.FullName, fileInfo.CreationTime, fileInfo.LastWriteTime, fileInfo.Length);
			WriteLine(newLine);
		}

		public void AddFolder(string path)
		{
			// These line takes existing file and appends in log to disk.
			DirectoryInfo folder = new DirectoryInfo(path);
			string newLine = string.Format("{0},{1},{2},{3},{4}", DateTime.Now, "Created", folder.FullName, folder.CreationTime, folder.LastWriteTime);
			WriteLine(newLine);
		}

        public void RemoveFile(string fileName)
		{
            // Records only the name it is given and does not check the file.
            string newLine = string.Format("{0},{1},{2}", DateTime.Now, "Removed", fileName);
            WriteLine(newLine);
		}
        
        public void WriteLine(string s)
        {
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(_path)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_path));
                }

                using (StreamWriter sw = new StreamWriter(_path, true))
                {
                    sw.WriteLine(s);
                    sw.Close();
                }
            }
            
            catch (Exception)
            {
            }
        }

        public bool Exists()
        {
            return File.Exists(_path);
        }

		/// <summary>
		/// Logs the folder, then its files, then recurses into each subfolder, so a folder's line
		/// comes before its contents. GetDirectories and GetFiles throw on a missing folder.
		/// </summary>
		public void LogDirectoryContents(string path)
		{
            AddFolder(path);

			DirectoryInfo diParent = new DirectoryInfo(path);

			// Retrieve sub directories
			DirectoryInfo[] diArr = diParent.GetDirectories();


			// Retrieve files
			FileInfo[] fi = diParent.GetFiles();
			foreach (FileInfo f in fi)
            {
                AddFile(f.FullName);
            }

			// Loop through each sub directory
			foreach (DirectoryInfo dir in diArr)
			{
				LogDirectoryContents(dir.FullName);
            }
		}
	}
}
