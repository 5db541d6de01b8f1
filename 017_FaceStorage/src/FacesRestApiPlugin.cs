/*
 * Describes a plugin with a fixed id and name. On Initialize it builds a FaceResourceResolver from
 * a FacesModuleService over the server context and the configuration store. It registers that
 * resolver as a service and registers FaceRecognitionModule as an analyst type.
 */
using System;
using FaceRecognition.Common;
using FaceRecognition.Events;
using ArchiveQueries;
using PluginContracts;
using Action_ = Gardalor.Action_;

namespace FaceStorage
{
    internal class FacesRestApiPlugin : IPluginDescriptor
    {
        /// <summary>
        /// A new Guid object is created on each read, but it always has the same value.
        /// </summary>
        public Guid Id => new Guid("DC20EE6A-BB78-49A1-8935-08AD2D4DD410");
        public string Name => "Faces REST API plugin";
        public string Manufacturer => string.Empty;

        public void Initialize(IPluginRegistrar context)
        {
            ServerContext connect = context.GetServerContext();
            ConfigurationStore networkSettings = context.GetConfigurationStore();
            var server = new FaceResourceResolver(new FacesModuleService(connect), networkSettings);
            context.RegisterService(server);
            // The recognition module the server runs on channels (nothing registered it).
            context.RegisterAnalystType(typeof(FaceRecognitionModule));
        }
    }
}
