/*
 * Describes the server plugin by its id, name and maker. On Initialize it registers the generic
 * services and then the mask handler function type with the host registrar.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;
using Plugins.Server.Common;

namespace MotionBlurPlugin
{
    [Guid("7BDCC5B6-B4EA-4878-A011-F3D4FAADB4AB")]
    sealed class MotionBlurServerPlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("7BDCC5B6-B4EA-4878-A011-F3D4FAADB4AB");
        public string Name => "MotionBlur.Server";
        public string Manufacturer => "Example Video Systems, LLC";

        public void Initialize(IPluginRegistrar environment)
        {
            GenericServiceRegistration.RegisterGenericServices(environment);
            environment.RegisterFunction(typeof(MotionBlurMaskHandler));
        }
    }
}
