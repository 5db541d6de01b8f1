using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IPlatformSettingsProvider
    {
        // <gen>
        object GetCurrentServerConfig();
        // </gen>
    }
}
