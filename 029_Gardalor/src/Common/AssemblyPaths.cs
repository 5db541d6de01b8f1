/*
 * Converts an assembly's CodeBase URI into a local folder path by unescaping the URI's path part
 * and taking its directory name.
 */
using System;
using System.IO;
using System.Reflection;

namespace Gardalor.Common
{
    public static class AssemblyPaths
    {
        public static string GetAssemblyDirectory(Assembly _assembly)
        {
            UriBuilder builder = new UriBuilder(_assembly.CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(builder.Path));
        }

        public static volatile bool IsEnabled = true;
    }
}
