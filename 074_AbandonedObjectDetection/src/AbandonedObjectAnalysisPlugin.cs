/*
 * Runs abandoned-object detection on live camera frames and keeps a list of objects it has already
 * reported. Initialize must run first, because it sets the settings, the processing interval, the
 * detector and the image service. On each frame, objects older than twice the alarm time are
 * dropped from the list. The frame is then scaled to 320x240 and passed to the detector. Each
 * returned object is checked against the list: new objects raise an alert event, and objects
 * replaced by a larger enclosing box raise a delete event.
 */
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Services;
using AbandonedObject.Common;
using Analysis.Bricks;
using MacroscopSdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Drawing;
using CommonTools;

namespace AbandonedObjectDetection
{
    [RealTimeAnalysisPlugin]
    [Guid("EDF48EE0-55B0-75C0-93A0-98E739AA6124")]
    [PluginDisplayName("Plugins.AbandonedObjectDetector.PluginName")]
    public class AbandonedObjectDetector2 : RealTimeFramesAnalysisPlugin
    {
        /// <summary>
        /// Computed once in Initialize from the settings; it stays TimeSpan.Zero until then.
        /// </summary>
        private TimeSpan waitInterval;
        private AbandonedObjectSettings Settings;
        private AbandonedObjectDetector Detector;
        private readonly IAlarmTimeProvider settingsProvider;
        /// <summary>
        /// The objects already reported, shared by HandleObjects, which adds and removes entries,
        /// and Sweep, which expires them.
        /// </summary>
        private readonly List<TrackedObject> detectedObjects;
        private IImageService imageService;

        public AbandonedObjectDetector2()
        {
            detectedObjects = new List<TrackedObject>();

            settingsProvider = new SamplingIntervalProvider();
        }

        public override TimeSpan ProcessingInterval
        {
            get
            {
                // The host reads this interval, so it is only meaningful after Initialize has run.
                return waitInterval;
            }
        }

        public override void Initialize(Guid pluginModelGuid,
            IPluginServices services, PluginSettings settings)
        {
            // Falls back to default settings when the model parameters are missing or of another
            // type.
            var casted = settings.Model.Parameters as AbandonedObjectSettings;
            Settings = casted ?? AbandonedObjectSettings.DefaultSettings();
            waitInterval = settingsProvider.CalculateAlarmTime(Settings);
            Detector = new AbandonedObjectDetector(Settings);
            imageService = services.GetImageService();
        }

        public override void ProcessFrame(ImageInfo cameraFrame, FrameContext frameContext,
            FrameOptions frameOptions)
        {
            // Sweeps before detection, so expired objects cannot block a new detection in
            // HandleObjects.
            Sweep(cameraFrame.FrameTime);
            var resizedFrame = imageService.Resize(cameraFrame, new System.Drawing.Size(320, 240), ScaleQuality.BILINEAR);
            var detected = Detector.ProcessFrame(resizedFrame);
            HandleObjects(detected, cameraFrame.FrameTime);
        }

        /// <summary>
        /// Example: if (10,10,20,20) is tracked, a detection of (5,5,40,40) strictly contains it,
        /// so the old entry is deleted and the new one alerted. A detection of (15,15,20,20) only
        /// overlaps it, so nothing is raised.
        /// </summary>
        private void HandleObjects(IEnumerable<TrackedObject> listOfDetectedObjects, DateTime time)
        {
            foreach (var detected in listOfDetectedObjects)
            {
                var add = true;
                for (int i = 0; i < detectedObjects.Count; i++)
                {
                    var tracked = detectedObjects[i].Bounds;
                    var detectedObj = detected.Bounds;
                    // A box equal to a tracked one fails this test but intersects it, so an exact
                    // repeat sets add to false and raises nothing.
                    if (detectedObj.Contains(tracked) && !detectedObj.Equals(tracked))
                    {
                        var raw = new AbandonedObjectDeleteEvent(detectedObjects[i].Id);
                        raw.EventTime = time;
                        detectedObjects.RemoveAt(i);
                        RaiseEvent(raw, false);
                        // Stops the scan right after RemoveAt, so the shifted indices are never
                        // read. An overlap found earlier in the scan still leaves add false.
                        break;
                    }
                    else if (detectedObj.IntersectsWith(tracked))
                    {
                        add = false;
                    }
                }
                if (add)
                {
                    var position = detected.PositionData;
                    var raw = new AbandonedObjectAlertEvent(position.Id, position.ZoneId,
                        position.Position, position.AppearanceTime);
                    raw.EventTime = time;
                    detectedObjects.Add(detected);
                    RaiseEvent(raw, true);
                }
            }
        }

        private void Sweep(DateTime time)
        {
            // With AlarmTimeSec = 30, objects that appeared more than 60 seconds before the frame
            // time are removed. No delete event is raised for them.
            var threshold = Settings.AlarmTimeSec * 2d;
            detectedObjects.RemoveAll((obj) =>
                (time - obj.PositionData.AppearanceTime).TotalSeconds > threshold
            );
        }

        public override PluginResponse ProcessResponse(Guid pluginModelGuid, GeneralEvent generalEvent,
            PluginResponse response)
        {
            // Returns the response unchanged.
            return response;
        }

        public override void Dispose()
        {
        }
    }

    /// <summary>
    /// Wraps one AbandonedObjectPositionData. Id, Bounds and State read and write that object
    /// directly, so changes show up in the data sent with events.
    /// </summary>
    internal class TrackedObject
    {
        public System.Guid Id { get { return PositionData.Id; } }
        public AbandonedObjectPositionData PositionData { get { return Data; } }
        public Rect Bounds { get { return PositionData.Position; } set { PositionData.Position = value; } }
        public AbandonedObjectState State { get { return PositionData.State; } set { PositionData.State = value; } }
        public DateTime LastUpdateTime { get; set; }
        public double Confidence { get; set; }
        public double Stability { get; set; }
        public double Priority { get; private set; }
        private readonly AbandonedObjectPositionData Data;

        public TrackedObject(Rect r, DateTime lastUpdate, Guid zId, DateTime time)
        {
            // Each new object gets a fresh id, so two objects with the same box still count as
            // separate entries.
            var id = Guid.NewGuid();
            Data = new AbandonedObjectPositionData(r, id, zId, time);
            LastUpdateTime = lastUpdate;
            Confidence = 1;
            Stability = 1;
            Priority = 1;
            State = AbandonedObjectState.Checking;
        }
    }
}
