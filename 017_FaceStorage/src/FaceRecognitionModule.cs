using System;
using System.Runtime.InteropServices;
using FaceRecognition.Settings;

// The recognition module, the concrete face module the analytics server runs on a channel
// (the subclass of FaceModuleBase), with what its callers use: the REST
// service's "light" module id, the licence id the base checks, the SDK folder and database file
// the base composes, the engine the base starts.
namespace FaceStorage
{
    [Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240")]
    public class FaceRecognitionModule : FaceModuleBase
    {
        public static readonly Guid ModuleId = new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240");

        /// <summary>
        /// The most persons one face database holds.
        /// </summary>
        public const int MaxPersons = 100000;

        /// <summary>
        /// The SDK's managed engine comes with the SDK (assembly FaceSdk beside the server).
        /// </summary>
        protected override IFaceRecognitionEngine CreateEngineFactory()
        {
            var type = Type.GetType("FaceSdk.FaceSdkEngine, FaceSdk", true);
            return (IFaceRecognitionEngine)Activator.CreateInstance(type, ModuleId, MaxPersons);
        }

        protected override string GetSdkDirectoryName() => "Light";

        protected override string GetDbFileName() => "faces.fdb";

        /// <summary>
        /// The engine takes the general settings with the channel's at its start; the module
        /// itself keeps nothing of them.
        /// </summary>
        protected override void ApplyGeneralSettings(GeneralSettings general)
        {
            Diagnostics2.ErrorLogger.LogInfo("Face database " + (general.IsDedicated ? "on " + general.IpAddress : "on the system database server"));
        }
    }
}
