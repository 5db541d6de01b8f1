using System;

namespace ServerCore
{
    public class LicenseControllerRegistry
    {
    }
}
