using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface INotificationSettings
    {
        bool PreferExternalUrl(string localUrl);
        bool IsUrlBlocked(string localUrl);
        void BlockUrl(string localUrl);
    }
}
