using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface INotificationSettings
    {
        // <gen>
        object PreferExternalUrl(object localUrl);
        bool IsUrlBlocked(string localUrl);
        void BlockUrl(string localUrl);
        // </gen>
    }
}
