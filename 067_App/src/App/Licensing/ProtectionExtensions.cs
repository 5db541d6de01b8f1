/*
 * Creates an instance of the first ILicenseNotifier type that a protection provider reports,
 * through Activator.CreateInstance with no arguments.
 */
using System;
using System.Linq;

using ServerCore;

namespace App.Licensing
{
    internal static class ProtectionExtensions
    {
        public static ILicenseNotifier CreateFirstHandler(this LicenseHost.ProtectionProvider loader)
        {
            Type type = loader.GetTypes<ILicenseNotifier>().FirstOrDefault();
            // With no such type a ServerCoreException carrying only an identifier is thrown;
            // CreateInstance also throws if the type has no public parameterless constructor.
            if (type == null)
            {
                throw new ServerCoreException("C0BAA315-EF01-4A38-B399-A88A5C2CC665");
            }
            return (ILicenseNotifier)Activator.CreateInstance(type);
        }
    }
}
