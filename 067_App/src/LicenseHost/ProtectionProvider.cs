using System;
using System.Collections.Generic;
using System.Linq;
using AppServices;

namespace LicenseHost
{
    /// <summary>
    /// The protection of one branch (no licence, Guardant, old/new/network HASP), added to the host
    /// as a sub-module: it names the branch and lists the component types the branch brings
    /// (its check stages, its expiry notifiers).
    /// </summary>
    public class ProtectionProvider : HostModule
    {
        private readonly List<Type> _types;

        public ProtectionProvider(string branchName, IEnumerable<Type> types)
        {
            BranchName = branchName;
            _types = new List<Type>(types ?? Enumerable.Empty<Type>());
        }

        public string BranchName { get; }

        /// <summary>
        /// The provider binds itself, so the server can ask the chosen branch for its components.
        /// </summary>
        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            services.AddInstance(this);
        }

        /// <summary>
        /// The branch's component types that are T or derive from it, in the order given.
        /// </summary>
        public IEnumerable<Type> GetTypes<T>()
        {
            return _types.Where(t => typeof(T).IsAssignableFrom(t)).ToList();
        }
    }

    /// <summary>
    /// A check a protection branch runs on its key.
    /// </summary>
    public abstract class ProtectionCheckStage
    {
    }

    /// <summary>
    /// Builds the provider of each protection branch. The branches' own check stages and expiry
    /// notifiers are not part of this code, so every provider lists no component type.
    /// </summary>
    public static class ProtectionProviderFactory
    {
        public static ProtectionProvider GetLicense()
        {
            return new ProtectionProvider("Unknown", null);
        }

        public static ProtectionProvider GetGuardantLicense()
        {
            return new ProtectionProvider("Guardant", null);
        }

        public static ProtectionProvider GetOldHaspLicense()
        {
            return new ProtectionProvider("HaspOld", null);
        }

        public static ProtectionProvider GetNewHaspLicense()
        {
            return new ProtectionProvider("HaspNew", null);
        }

        public static ProtectionProvider GetNetworkLicense()
        {
            return new ProtectionProvider("NetworkHasp", null);
        }
    }
}
