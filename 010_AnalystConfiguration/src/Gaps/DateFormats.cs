using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum DateFormats
    {
        // <gen>
        Standard,
        // </gen>
    }
}
