/*
 * File-system helpers: one deletes the files directly inside a directory and leaves its
 * subdirectories in place. The other copies a directory tree recursively. The overwrite decision
 * is either fixed by a flag or asked through a callback the first time an existing target file is
 * met.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mp4Boxes
{
    public static class DirectoryUtilities
    {
        public static void DeleteFiles( string path)
        {
            foreach (string text in Directory.GetFiles(path))
            {
                File.Delete(text);
            }
        }

        public static void CopyDirectory(string sourcePath, string destinationPath, bool overwrite = false, Func<bool> confirmOverwrite = null)
        {
            var sourceDirectory = new DirectoryInfo(sourcePath);
            DirectoryInfo[] subDirectories = sourceDirectory.GetDirectories();
            if (!sourceDirectory.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourcePath);
            }
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
            }
            // flag holds the overwrite decision and flag2 records whether that decision is
            // settled. Without a callback it is settled at once from overwrite; with one it stays
            // open until a conflict arises.
            bool flag = false;
            bool flag2;
            if (confirmOverwrite == null) {flag2 = true;
                 flag = overwrite;
            } else
            {
                flag2 = false;
            }

            foreach (FileInfo current in sourceDirectory.GetFiles())
            {
                string path = Path.Combine(destinationPath, current.Name);
                bool flag3 = File.Exists(path);
                
                if (!flag2 && flag3)
                {
                    // The callback runs at most once per directory level, and only when a file
                    // already exists at the target.
                    flag=confirmOverwrite();flag2=true;
                }
                // Files that don't exist at the target are always copied. Existing ones are
                // replaced only when the decision is yes, so CopyTo can pass true.
                if (!flag3 || flag)
                {
                    current.CopyTo(path, true);
                }
            }
            foreach (DirectoryInfo subDirectory in subDirectories)
            {
                string targetPath = Path.Combine(destinationPath, subDirectory.Name);
                // Once settled, the decision goes to subdirectories with no callback, so they
                // never ask again. If it is still open, each subdirectory gets the callback and
                // may ask on its own.
                CopyDirectory(subDirectory.FullName, targetPath, flag2 ? flag : overwrite, (flag2 ? null : confirmOverwrite));
            }
        }
    }
}
