using System;
using System.Collections.Generic;

namespace ConfigStorage.Rest.Configure.Objects.System
{
    [Serializable]

    public class GridTypesHelper
    {
        // <gen>
        public static int TypeCapacity(dynamic gridType) { throw new NotImplementedException(); }
        // </gen>
    }
}
