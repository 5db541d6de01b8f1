/*
 * Holds three static lists of type and module names, created empty; readonly fixes only the list
 * references, so their contents can still change.
 */
using System.Collections.Generic;

namespace CommonTools
{
    internal static class SecureTypesProvider
    {
        public static readonly List<string> SystemSecureTypes = new List<string>();

        public static readonly List<string> SystemGenericSecureTypes = new List<string>();

        public static readonly List<string> SecureModules = new List<string>();
    }
}
