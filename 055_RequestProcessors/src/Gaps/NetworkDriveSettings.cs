using System;

namespace ServerCore
{
    public class NetworkDriveSettings
    {
    }
}
