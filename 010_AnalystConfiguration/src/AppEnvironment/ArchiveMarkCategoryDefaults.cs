using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveMarkCategoryDefaults
    {
        // <gen>
        public static ARk372eYo1h aRk372eYo1h() { throw new NotImplementedException(); }
        // </gen>
    }
}
