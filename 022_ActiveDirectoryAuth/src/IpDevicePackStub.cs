/*
 * Behaves as if no device pack is installed: both version queries throw
 * IpDevicePackNotFoundException, and the install path is null.
 */
using System;
using Gardalor.PlatformDependent.IpDevicePack.Exceptions;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class IpDevicePackStub : IIpDevicePack
    {
        public Version GetInstalledVersion()
        {
            throw new IpDevicePackNotFoundException();
        }

        public Version GetLatestVersion()
        {
            throw new IpDevicePackNotFoundException();
        }

        public string GetInstallPath()
        {
            return null;
        }
    }
}
