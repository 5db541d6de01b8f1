using System;

namespace ServerCore
{
    public interface ICameraStreamSettingsProvider
    {
    }
}
