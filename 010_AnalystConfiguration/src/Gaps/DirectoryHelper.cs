using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Videowall
{
    [Serializable]

    public class DirectoryHelper
    {
        // <gen>
        public static void TryDeleteDirectoryWithFiles(object getDataDirectory) { throw new NotImplementedException(); }
        // </gen>
    }
}
