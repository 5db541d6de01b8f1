using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IRequestProcessorParams
    {
        // <gen>
        object User { get; set; }
        object NetworkType { get; set; }
        // </gen>
    }
}
