/*
 * Each call returns a new one-element list holding the request name, so a caller may change its
 * copy without affecting any other caller.
 */
using System.Collections.Generic;

namespace SmartAssistantHandlers
{
    class ArchiveFragmentRequestNames
    {
        public static List<string> GetRequestNames()
        {
            return new List<string> { "getarchivefragments" };
        }
    }
}
