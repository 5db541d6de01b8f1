using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveMarkCategoryDefaults
    {
        public static Gardalor.ConfigProviding.ArchiveMarkCategory DefaultCategory() { throw new NotImplementedException(); }
    }
}
