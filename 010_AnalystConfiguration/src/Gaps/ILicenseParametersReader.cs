using AppEnvironment;
using System;
using System.Collections.Generic;

namespace Gardalor.Rest.Exceptions
{
    public interface ILicenseParametersReader
    {
        // <gen>
        SystemEditions LicenseParameters { get; set; }
        // </gen>
    }
}
