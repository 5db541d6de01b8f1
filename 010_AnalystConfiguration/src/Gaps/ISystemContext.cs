using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface ISystemContext
    {
        // <gen>
        object GetLicenseParameters();
        bool GetSettings();
        // </gen>
    }
}
