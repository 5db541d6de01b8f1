/*
 * Plugin entry point for the archive reader host. It exposes a fixed Id, the name "Basic" and an
 * empty manufacturer. Initialize wires the host's services into the static helpers that the rest
 * of the code reads. Initialize must run before anything uses LogHelper, SettingsProvider or
 * StringTransformerProvider, because each of them holds only what Initialize stores.
 */
using System;
using Basic.Device.Analysts.AccessControl;
using Basic.Device.Analysts.AreaMonitoring;
using Basic.Device.Analysts.AreaPeopleCounting;
using Basic.Device.Analysts.AudioDetection;
using Basic.Device.Analysts.FlameDetection;
using Basic.Device.Analysts.InformationStrings;
using Basic.Device.Analysts.LeftAndRemovedObjects;
using Basic.Device.Analysts.LineCrossing;
using Basic.Device.Analysts.ObjectDetection.Events;
using Basic.Device.Analysts.PeopleCounting;
using Basic.Device.Analysts.PlateRecognition;
using Basic.Device.Analysts.QueueMonitoring;
using Basic.Device.Analysts.SmokeAndFogDetection;
using Basic.Device.Analysts.Tampering;
using Basic.Device.Analysts.ThermalAlarm;
using Basic.Device.Analysts.TrackingMetadata;

namespace Mp4Boxes
{
    public class BasicPlugin : ArchiveReadContext.IPlugin
    {
        /// <summary>
        /// Parsed once per instance; because the string is constant, every instance reports the
        /// same Id.
        /// </summary>
        private readonly Guid id = Guid.Parse("D3A7C77E-6B79-47BC-AD75-86FBC45B2E76");

        public Guid Id
        {
            get { return this.id; }
        }

        public string Name
        {
            get { return "Basic"; }
        }

        public string Manufacturer
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Order matters: the logger is installed first, so the steps after it can log. Settings
        /// and the string transformer are stored last, so they are only available once registration
        /// has completed.
        /// </summary>
        public void Initialize(ArchiveReadContext.IPluginHost host)
        {
            LogHelper.Logger = host.GetLogger();
            ModuleInitializer.Initialize();

            // Registers 27 event types one at a time. Adding a new event type means adding a line
            // here, or the host will not know about it.
            host.RegisterEventType(typeof(CameraBuiltInThermalAlarmEvent));
            host.RegisterEventType(typeof(CameraLineCrossingDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInPlateRecognitionEvent));
            host.RegisterEventType(typeof(CameraBuiltInIntrusionDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInAreaEntranceEvent));
            host.RegisterEventType(typeof(CameraBuiltInAreaExitingEvent));
            host.RegisterEventType(typeof(CameraBuiltInAreaAppearingEvent));
            host.RegisterEventType(typeof(CameraBuiltInAreaLoiteringEvent));
            host.RegisterEventType(typeof(CameraBuiltInAudioDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInTamperingEvent));
            host.RegisterEventType(typeof(CameraBuiltInSmokeAndFogDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInQueueEvent));
            host.RegisterEventType(typeof(CameraBuiltInFaceDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInPersonDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInPlateDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInVehicleDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInPeopleCountingAlarmEvent));
            host.RegisterEventType(typeof(CameraBuiltInPeopleCountersUpdatedEvent));
            host.RegisterEventType(typeof(CameraBuiltInObjectCounterAlarmEvent));
            host.RegisterEventType(typeof(CameraBuiltInAreaPeopleCountingAlarmEvent));
            host.RegisterEventType(typeof(CameraBuiltInLeftObjectDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInRemovedObjectDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInTrackingAlarmEvent));
            host.RegisterEventType(typeof(CameraBuiltInTrackingMetadataEvent));
            host.RegisterEventType(typeof(CameraBuiltInFlameDetectionEvent));
            host.RegisterEventType(typeof(CameraBuiltInUpdatingInformationStringsEvent));
            host.RegisterEventType(typeof(CameraBuiltInAccessControlEvent));
            // Device types are registered after the event types, through the same host.
            GenericDeviceTypes.Register(host);
            SettingsProvider.SetSettings(host.GetSettings());
            StringTransformerProvider.SetTransformer(host.GetStringTransformer());
        }
    }
}
