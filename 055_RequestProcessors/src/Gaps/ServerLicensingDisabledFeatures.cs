using System;

namespace ServerCore
{
    public class ServerLicensingDisabledFeatures
    {
    }
}
