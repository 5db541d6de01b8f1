/*
 * Runs tampering detection as a host plugin for one channel. StartSession must run first: it reads
 * the settings, creates the detectors, the frame analyzer and the debug settings, and starts the
 * timers. ProcessFrame skips the first 15 seconds and frames without a motion grid or frame data.
 * Otherwise it analyzes the frame once, ORs every detector's result and hands the combined flags
 * to Notify. Notify decides when to raise alert, on-screen and cleared events using two 30-second
 * timers. Any exception during a frame is logged and the frame is dropped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Capture;
using CommonTools;
using Diagnostics;
using GUISDK;
using Tampering.Common;
using Loc = Localization.PluginStrings.TamperingStrings;

namespace ImageTampering.Detection
{
    [Guid("37EA4B56-949B-4AB7-B8A7-80EB116BF56D")]
    [Traceable]
    [PluginName("Plugins.Tampering.TamperingPluginName")]
    internal class TamperingDetector : PluginInstance
    {
        private FrameAnalyzer _frameProcessor;
        private IReadOnlyList<TamperDetectorBase> _detectors;
        private Guid _id;
        private ZoneBase _zone;
        /// <summary>
        /// Tampering types already reported in the current 30-second period.
        /// </summary>
        private TamperingType _last;
        /// <summary>
        /// Start of the current 30-second period, in local time, matching Notify's clock.
        /// </summary>
        private DateTime _firstTimestamp;
        /// <summary>
        /// Time of the last alert; the cleared event waits until 30 seconds have passed since it.
        /// </summary>
        private DateTime _lastMallnoinfoAlertTime;
        private DateTime _pluginLoadedTime;
        private Tuple<bool, string> _debug;

        public TamperingDetector()
        {
            _detectors = new List<TamperDetectorBase>(5);
        }
 
        #region * IPluginInstance *

        public override bool ProcessesRawFrames => true;

        public override bool RequiresFrameData => true;

        public override TimeSpan ProcessingTimeout => TimeSpan.FromMilliseconds(167);

        public override void StartSession(Guid channelId, ChnAnalyticParams chnAnaPar, IPluginInitParams initParams)
        {
            // Falls back to default settings when the host supplies no sensor parameters; the
            // later ?. guards cover a null default as well.
            var settings = (TamperingSettings)initParams.AnalyticParams.DetectionSensorParams ?? TamperingSettings.GetDefaultSettings();
            TamperingType enabled = settings?.EnabledDetectors ?? TamperingType.All;

            _debug = TamperingDebugOutput.LoadDebugOutput();
            var detectorFactory = new DetectorFactory();
            _detectors = detectorFactory.CreateDetectors(settings, enabled, _debug);

            // The 5-second interval becomes a 10-second smoother inside FrameAnalyzer.
            _frameProcessor = new FrameAnalyzer(TimeSpan.FromSeconds(5));
            _zone = settings?.Zone;
            _last = TamperingType.None;

            // These two use local time for Notify, while _pluginLoadedTime below uses UTC to pair
            // with the UtcNow in ProcessFrame.
            _firstTimestamp = DateTime.Now;
            _lastMallnoinfoAlertTime = DateTime.Now;

            _id = channelId;

            _pluginLoadedTime = DateTime.UtcNow;
        }

        public override void ProcessFrame(FrameHeader frame, MotionGrid motionGrid, FrameData frameData)
        {
            try
            {
                var now = DateTime.UtcNow;
                // Frames are skipped while either input is missing and during the 15-second
                // warm-up after StartSession.
                if (motionGrid?.Cells == null || frameData == null || IsFirstFrame(now))
                {
                    return;
                }

                if (_zone != null)
                {
                    FrameTools.ApplyZone(frame, _zone);
                }

                SaveDebugFrame(frame);

                var features = _frameProcessor.Analyze(frame, motionGrid, frameData, _debug);

                TamperingType cur = TamperingType.None;
                foreach (var adt in _detectors)
                {
                    // Null entries are skipped; all other results are ORed, so the order of the
                    // detectors does not change the outcome.
                    if (adt == null)
                        continue;

                    var res = adt.Inspect(frame, frameData, features);
                    cur |= res;
                }

                Notify(cur);
            }
            catch (Exception ex)
            {
                PluginLog.GetLogger()?.Error(ex, @"Failed to process tampering");
            }
        }

        public override void Dispose()
        {
        }

        public override OutputFrameDrawingData TransformResult(Guid channelId, SourceFrameData sourceFrameData, OutputFrameDrawingData outputFrameDrawingData)
        {
            return outputFrameDrawingData;
        }

        #endregion

        private bool IsFirstFrame(DateTime now)
        {
            // Warm-up lasts 15 000 ms from StartSession.
            return (now - _pluginLoadedTime).TotalMilliseconds < 15_000;
        }

        private static string GetTamperingReason(TamperingType tt)
        {
            var reason = new System.Text.StringBuilder();
            // Uses the not-detected message when tt shares no bit with All, and the detected
            // message otherwise.
            reason.Append(!ImageMath.IsFlagSet(tt, TamperingType.All) ? Loc.TamperingNotDetectedMessage : Loc.TamperingDetectedMessage);
            return reason.ToString();
        }

        #region * Notification logic *

        private void Notify(TamperingType cur)
        {
            var now = DateTime.Now;

            double ms1 = (now - _firstTimestamp).TotalMilliseconds;
            double ms2 = (now - _lastMallnoinfoAlertTime).TotalMilliseconds;

            bool curHasCrit = ImageMath.IsFlagSet(cur, TamperingType.All);
            // True when cur has a bit missing from _last; with _last = Defocusing and cur =
            // Defocusing | Lightering, cur & _last is Defocusing, which differs from cur.
            bool hasNew = cur != (cur & _last);
            bool goneAway = cur != _last;

            bool time30On1 = ms1 > 30000;
            bool time30On2 = ms2 > 30000;

            // An alert fires on any newly seen type, or on any ongoing type once more than 30
            // seconds have passed since the period started. It also restarts the period, so a new
            // type within a period delays the reset below.
            if (hasNew || curHasCrit && time30On1)
            {
                _lastMallnoinfoAlertTime = now;

                var un = new TamperingOnScreenEvent(GetTamperingReason(cur));
                SendEvent(un, false);

                // Within a period the reported types accumulate, so a type already present is not
                // announced again until the period ends.
                _last |= cur;
                _firstTimestamp = now;

                var tamperingAlertEvent = new TamperingAlertEvent(Loc.TamperingDetectedMessage, cur);
                SendEvent(tamperingAlertEvent, true);
                PluginLog.GetLogger()?.Debug($@"Tampering alert! {tamperingAlertEvent.TamperingType}; ch: {_id}");
            }

            // Example: cur = None, _last = Defocusing, and 40 seconds since the last alert; the
            // cleared event is sent. Once the period has elapsed, _last becomes None, so the event
            // is not repeated.
            if (!curHasCrit && goneAway && time30On2)
            {
                var tamperingNoAlertEvent = new TamperingNoAlertEvent(GetTamperingReason(cur));
                SendEvent(tamperingNoAlertEvent, false);
            }

            // After 30 seconds the reported set is replaced by the current flags and a new period
            // starts; this also runs right after an alert that fired on the timeout.
            if (!time30On1)
                return;

            _last = cur;
            _firstTimestamp = now;
        }

        #endregion

        #region * Debug *

        private void SaveDebugFrame(FrameHeader frame)
        {
            if (!_debug.Item1 || String.IsNullOrEmpty(_debug.Item2))
            {
                return;
            }

            FrameTools.SaveImage(frame, $@"{_debug.Item2}/common/{DateTime.Now.Ticks}.png");
        }

        #endregion
    }
}
