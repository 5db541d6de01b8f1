/*
 * Adds the byte lengths of all files in a directory and, recursively, of every subdirectory.
 */
using System;
using System.IO;
using System.Linq;

namespace ColorTools
{
    public static class DirectoryExtensions
    {
        public static Int64 GetDirectorySize(this DirectoryInfo di)
        {
            return di.GetFiles().Sum(file => file.Length) + di.GetDirectories().Sum(subdir => subdir.GetDirectorySize());
        }
    }
}
