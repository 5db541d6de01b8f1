using System;

namespace PluginContracts
{
    /// <summary>
    /// Plug-in descriptor. The server looks for classes implementing this in the assemblies of its
    /// plug-ins folder, creates each one (its constructor may be non-public) and calls Initialize
    /// once with its host, where the plug-in registers what it brings.
    /// </summary>
    public interface IPluginDescriptor
    {
        Guid Id { get; }

        string Name { get; }

        string Manufacturer { get; }

        void Initialize(IPluginRegistrar host);
    }
}
