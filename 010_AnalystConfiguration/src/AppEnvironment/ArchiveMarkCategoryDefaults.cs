using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveMarkCategoryDefaults
    {
        // <gen>
        public static Gardalor.ConfigProviding.ArchiveMarkCategory DefaultCategory() { throw new NotImplementedException(); }
        // </gen>
    }
}
