/*
 * Copies a directory's files, optionally through all its subdirectories, replacing files already
 * at the destination. It also gives the per-user configuration folder and file path under local
 * application data. Copy handles one level through CopyFiles, then calls itself for each
 * subdirectory.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CommonCL
{
    public class DirectoryUtilities
    {
        public static void Copy(string sourceDirName, string destDirName, bool recursive)
        {
            // A missing source is not an error: nothing is copied and no destination folder is
            // created.
            if (!Directory.Exists(sourceDirName))
            {
                return;
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            CopyFiles(sourceDirName, destDirName);

            if (recursive)
            {
                DirectoryInfo dirSub = new DirectoryInfo(sourceDirName);
                DirectoryInfo[] dirSubSource = dirSub.GetDirectories();
                foreach (var subDir in dirSubSource)
                {
                    // Each recursive call creates its own destination subfolder, so empty source
                    // subdirectories are still reproduced.
                    Copy(Path.Combine(dirSub.FullName, subDir.Name),
                         Path.Combine(destDirName, subDir.Name),
                         recursive);
                }
            }
        }

        public static void CopyFiles(string sourceDirName, string destDirName)
        {
            if (!Directory.Exists(sourceDirName))
            {
                return;
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            DirectoryInfo dirSource = new DirectoryInfo(sourceDirName);
            FileInfo[] files = dirSource.GetFiles();
            foreach (FileInfo file in files)
            {
                string destPathWithFileName = destDirName;
                // A separator is added only when destDirName lacks one, so a destination with or
                // without a trailing separator gives the same full file path.
                if (destPathWithFileName[destPathWithFileName.Length - 1] != Path.DirectorySeparatorChar)
                {
                    destPathWithFileName += Path.DirectorySeparatorChar;
                }
                destPathWithFileName += file.Name;
                // Overwrite is true, so an existing file with the same name is replaced.
                file.CopyTo(destPathWithFileName, true);
            }
        }

        //This variable does not actually represent the folder anymore -- its just a leftover name
        public static string SEDGPConfigFileDir
        {
            get
            {
                // Resolved on every read from the current user's local application data folder;
                // nothing here creates the folder.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Fabrikam Processing", "Fabrikam Checkout Client");
            }
        }

        //The configuration file where we should read and write to
        public static string SEDGPConfigFilePath
        {
            get
            {
                return Path.Combine(SEDGPConfigFileDir, "SEDGP.config");                                         
            }
        }
    }
}
