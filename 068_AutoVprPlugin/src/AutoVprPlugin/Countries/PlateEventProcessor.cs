/*
 * Turns frames into plate recognition events for one channel. EnsureRecognitionOpen must succeed
 * before RecognizeFrame is used. RecognizeFrame picks one of four detection strategies from the
 * motion-detector flag and whether analysed zones are configured, sets the recognizer's detection
 * regions, and returns its results. ProcessDetection filters each result by track state and a
 * repeat-suppression timer; CreateEvent then converts it into an event with normalized coordinates
 * and puts it on the queue. The dictionaries and the last frame size are plain per-instance state,
 * and only the recognizer calls in EnsureRecognitionOpen and RecognizeFrame run under the caller's
 * lock object.
 */
using CommonTools.DataQueue;
using AutoVPRSPlugin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AutoVprPlugin.Countries
{
    internal class PlateEventProcessor
    {
        /// <summary>
        /// ISO 3166 numeric code for Belarus, compared with result.CountryCode.
        /// </summary>
        private const uint BelarusCountryCode = 112;

        /// <summary>
        /// Maps plate text to the UTC time it was last reported; ShouldReportPlate prunes stale
        /// entries.
        /// </summary>
        private readonly Dictionary<string, DateTime> lastReportedPlates;
        /// <summary>
        /// Maps a track id to the last plate text kept for a track whose first result carried no
        /// start, end or change flag.
        /// </summary>
        private readonly Dictionary<uint, string> pendingPlates;
        private readonly ChannelSettings settings;
        private readonly PlateRecognizer recognizer;
        /// <summary>
        /// Frame size the recognizer settings were last applied for; ApplyFrameSize compares new
        /// frames against it.
        /// </summary>
        private int lastFrameWidth;
        private int lastFrameHeight;

        public PlateEventProcessor(ChannelSettings settings, PlateRecognizer recognitionFacade)
        {
            this.settings = settings;
            recognizer = recognitionFacade;
            lastReportedPlates = new Dictionary<string, DateTime>();
            pendingPlates = new Dictionary<uint, string>();
        }
        /// <summary>
        /// Opens the recognizer only while isOpen is false and the frame has positive width and
        /// height. Under lockObject it releases any previous recognizer state, initializes with the
        /// frame size and configured countries, and applies settings for the frame width. Failures
        /// throw CarException, so the method returns false only when isOpen was false and the frame
        /// has no positive size.
        /// </summary>
        public bool EnsureRecognitionOpen(ref bool isOpen, object lockObject, ImageFrame frame)
        {
            if (!isOpen)
            {
                if (frame.Width > 0)
                {
                    if (frame.Height > 0)
                    {
                        lock (lockObject)
                        {
                            recognizer.Dispose();
                            isOpen = recognizer.Initialize((uint)frame.Width, (uint)frame.Height, settings.AutoVPRSCountries);
                            if (!isOpen)
                            {
                                throw new PlateRecognition.CarException("Fail OpenRecognition");
                            }
                            if (!recognizer.ApplySettings(settings, frame.Width))
                            {
                                throw new PlateRecognition.CarException("Fail can't set settings.");
                            }
                        }
                        lastFrameWidth = frame.Width;
                        lastFrameHeight = frame.Height;
                    }
                }
            }
            if (!isOpen)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Re-applies settings when the frame size differs from the last one used, because the
        /// settings depend on the width. For example, after 1920x1080, a 1280x720 frame calls
        /// ApplySettings with 1280; a repeat of 1920x1080 does nothing.
        /// </summary>
        public void ApplyFrameSize(ImageFrame frame)
        {
            if (!(frame.Width != lastFrameWidth || frame.Height != lastFrameHeight))
            {
                return;
            }
            lastFrameWidth = frame.Width;
            lastFrameHeight = frame.Height;
            if (!recognizer.ApplySettings(settings, frame.Width))
            {
                throw new PlateRecognition.CarException("Fail can't set settings.");
            }
        }
        /// <summary>
        /// Suppresses a repeat of the same text within TimeSecNotRecognizeSamePlate seconds of its
        /// last report, and a window of 0 disables suppression. With a 10-second window, a plate
        /// reported at t=0 is suppressed at t=4 without updating its time, then reported at t=12,
        /// which becomes its new time. Pruning runs only after a repeat is reported, not when a new
        /// plate is added.
        /// </summary>
        private bool ShouldReportPlate(string plateText)
        {
            if (settings.TimeSecNotRecognizeSamePlate.Equals(0d))
            {
                return true;
            }
            if (!lastReportedPlates.ContainsKey(plateText))
            {
                lastReportedPlates.Add(plateText, DateTime.UtcNow);
                return true;
            }
            var elapsed = DateTime.UtcNow - lastReportedPlates[plateText];
            // A negative elapsed time, meaning the clock moved back, is not suppressed and resets
            // the stored time.
            if (elapsed.TotalSeconds < settings.TimeSecNotRecognizeSamePlate && elapsed.TotalSeconds >= 0d)
            {
                return false;
            }
            lastReportedPlates[plateText] = DateTime.UtcNow;
            var expiredPlates = new List<string>();
            foreach (var entry in lastReportedPlates)
            {
                elapsed = DateTime.UtcNow - entry.Value;
                if (elapsed.TotalSeconds > settings.TimeSecNotRecognizeSamePlate || elapsed.TotalSeconds < 0d)
                {
                    expiredPlates.Add(entry.Key);
                }
            }
            foreach (var expiredPlate in expiredPlates)
            {
                lastReportedPlates.Remove(expiredPlate);
            }
            return true;
        }
        /// <summary>
        /// Suppressed results produce no event at all, so the Cyrillic check and event construction
        /// are skipped for them.
        /// </summary>
        private void EnqueueResult(PlateResult result, int direction, DataQueue<PlateRecognizedEvent> queue, ImageFrame wwFrame)
        {
            if (!ShouldReportPlate(result.GetPlateText()))
            {
                return;
            }
            var plateEvent = CreateEvent(result, direction, wwFrame, ShouldTranslateFromCyrillic(result));
            queue.Enqueue(plateEvent);
        }
        /// <summary>
        /// Uses track flags (1 start, 2 end, 4 change) to decide which results become events. A new
        /// track's result with none of these flags is stored and reported. Later results for a
        /// stored track are ignored unless they carry end or change. With the same text they are
        /// dropped, and end also forgets the track. With different text, change replaces the stored
        /// text without reporting, while end forgets the track and reports. A result for an
        /// unstored track with any flag is reported without being stored.
        /// </summary>
        public void ProcessDetection(PlateResult result, ref DataQueue<PlateRecognizedEvent> queue, ImageFrame wwFrame)
        {
            var plateText = result.GetPlateText();
            var direction = GetDirection(result);
            if (pendingPlates.ContainsKey(result.TrackId))
            {
                // TryGetValue only fetches the stored text for a key that ContainsKey has just
                // confirmed.
                if ((!HasEndFlag(result.Flags) && !HasChangeFlag(result.Flags)) || !pendingPlates.TryGetValue(result.TrackId, out var value))
                {
                    return;
                }
                if (plateText == value)
                {
                    if (HasEndFlag(result.Flags))
                    {
                        pendingPlates.Remove(result.TrackId);
                    }
                    return;
                }
                else
                {
                    if (HasEndFlag(result.Flags))
                    {
                        pendingPlates.Remove(result.TrackId);
                        EnqueueResult(result, direction, queue, wwFrame);
                        return;
                    }
                    pendingPlates[result.TrackId] = plateText;
                    return;
                }
            }
            else
            {
                if (!HasEndFlag(result.Flags) && !HasStartFlag(result.Flags) && !HasChangeFlag(result.Flags))
                {
                    pendingPlates.Add(result.TrackId, plateText);
                }
            }
            EnqueueResult(result, direction, queue, wwFrame);
        }
        /// <summary>
        /// The four branches cover every combination of the motion-detector flag and an empty or
        /// non-empty zone list, and each holds syncRoot across region setup and recognition. When
        /// mustBeEmpty is true, regions may still be set, but no recognition runs.
        /// </summary>
        public PlateResult[] RecognizeFrame(ImageFrame frame, bool mustBeEmpty, uint imageTypeOfAnalyzed, object syncRoot)
        {
            if (!settings.ModuleEnableMotionDetector && settings.FrameAnalisedZones.Count == 0)
            {
                lock (syncRoot)
                {
                    return RecognizeWholeFrame(frame, mustBeEmpty, imageTypeOfAnalyzed);
                }
            }
            if (!settings.ModuleEnableMotionDetector && settings.FrameAnalisedZones.Count != 0)
            {
                lock (syncRoot)
                {
                    return RecognizeZones(frame, mustBeEmpty, imageTypeOfAnalyzed);
                }
            }
            if (settings.ModuleEnableMotionDetector && settings.FrameAnalisedZones.Count == 0)
            {
                lock (syncRoot)
                {
                    return RecognizeWholeFrameOnMotion(frame, mustBeEmpty, imageTypeOfAnalyzed);
                }
            }
            if (settings.ModuleEnableMotionDetector && settings.FrameAnalisedZones.Count != 0)
            {
                lock (syncRoot)
                {
                    return RecognizeZonesOnMotion(frame, mustBeEmpty, imageTypeOfAnalyzed);
                }
            }
            return null;
        }
        private PlateResult[] RecognizeWholeFrame(ImageFrame frame, bool mustBeEmpty, uint imageTypeOfAnalyzed)
        {
            var regions = new DetectionRegion[1] { new DetectionRegion(0, 0, frame.Width, frame.Height) };
            recognizer.SetDetectionRegions(regions);
            if (!mustBeEmpty)
            {
                return recognizer.Recognize(frame, imageTypeOfAnalyzed, false);
            }
            return new PlateResult[0];
        }
        /// <summary>
        /// Zones are stored as fractions of the frame and are scaled to pixels with truncation. For
        /// example, a zone Left of 0.25 on a 1920-wide frame gives 480, and a Bottom of 0.5 on a
        /// 1080-high frame gives 540.
        /// </summary>
        private PlateResult[] RecognizeZones(ImageFrame frame, bool mustBeEmpty, uint imageTypeOfAnalyzed)
        {
            var regions = new DetectionRegion[settings.FrameAnalisedZones.Count];
            for (var index = 0; index < regions.Length; index++)
            {
                var zone = settings.FrameAnalisedZones[index];
                regions[index] = new DetectionRegion((int)(zone.Left * (double)frame.Width), (int)(zone.Top * (double)frame.Height), (int)(zone.Right * (double)frame.Width), (int)(zone.Bottom * (double)frame.Height));
            }
            recognizer.SetDetectionRegions(regions);
            if (mustBeEmpty)
            {
                return new PlateResult[0];
            }
            return recognizer.Recognize(frame, imageTypeOfAnalyzed, false);
        }
        /// <summary>
        /// When the frame reports motion areas, it sets one whole-frame region and recognizes with
        /// false. Otherwise it calls Recognize with true without resetting regions, so whatever
        /// regions were set last stay in place.
        /// </summary>
        private PlateResult[] RecognizeWholeFrameOnMotion(ImageFrame frame, bool mustBeEmpty, uint imageTypeOfAnalyzed)
        {
            if (frame.MotionAreas != null && frame.MotionAreas.Count > 0)
            {
                var regions = new DetectionRegion[1] { new DetectionRegion(0, 0, frame.Width, frame.Height) };
                recognizer.SetDetectionRegions(regions);
                if (!mustBeEmpty)
                {
                    return recognizer.Recognize(frame, imageTypeOfAnalyzed, false);
                }
            }
            else
            {
                if (!mustBeEmpty)
                {
                    return recognizer.Recognize(frame, imageTypeOfAnalyzed, true);
                }
            }
            return new PlateResult[0];
        }
        /// <summary>
        /// Keeps only zones that intersect some motion area. The test compares the unscaled zone
        /// rectangles directly with MotionAreas, in whatever units those rectangles use. Surviving
        /// zones are scaled to pixels as in RecognizeZones.
        /// </summary>
        private PlateResult[] RecognizeZonesOnMotion(ImageFrame frame, bool mustBeEmpty, uint imageTypeOfAnalyzed)
        {
            var movingZones = new List<Rect>(20);
            foreach (var zone in settings.FrameAnalisedZones)
            {
                var rect = zone;
                if (frame.MotionAreas != null && frame.MotionAreas.Any((Rect type) => rect.IntersectsWith(type)))
                {
                    movingZones.Add(zone);
                }
            }
            var regions = new DetectionRegion[movingZones.Count];
            for (var index = 0; index < regions.Length; index++)
            {
                var movingZone = movingZones[index];
                regions[index] = new DetectionRegion((int)(movingZone.Left * (double)frame.Width), (int)(movingZone.Top * (double)frame.Height), (int)(movingZone.Right * (double)frame.Width), (int)(movingZone.Bottom * (double)frame.Height));
            }
            // When no zone intersects motion, Recognize is called with true and the previously set
            // regions are left unchanged.
            if (regions.Length != 0)
            {
                recognizer.SetDetectionRegions(regions);
                if (!mustBeEmpty)
                {
                    return recognizer.Recognize(frame, imageTypeOfAnalyzed, false);
                }
            }
            else
            {
                if (!mustBeEmpty)
                {
                    return recognizer.Recognize(frame, imageTypeOfAnalyzed, true);
                }
            }
            return new PlateResult[0];
        }
        private static bool HasEndFlag(uint flags)
        {
            return (2u & flags) != 0;
        }
        private static bool HasStartFlag(uint flags)
        {
            return (1u & flags) != 0;
        }
        private static bool HasChangeFlag(uint flags)
        {
            return (4u & flags) != 0;
        }
        /// <summary>
        /// Result.Timestamp times 10 is used as DateTime ticks of 100 ns, so one timestamp unit is
        /// one microsecond counted from the DateTime epoch. Box edges are divided by the wwFrame
        /// size; for example, Left 480 on a 1920-wide frame gives 0.25.
        /// </summary>
        private static PlateRecognizedEvent CreateEvent(PlateResult result, int direction, ImageFrame wwFrame, bool translateCyrillicToLatinChar = false)
        {
            var timestamp = new DateTime(result.Timestamp * 10L, DateTimeKind.Utc).ToUniversalTime();
            var width = wwFrame.Width;
            var height = wwFrame.Height;
            var xMin = (double)result.Left / width;
            var yMin = (double)result.Top / height;
            var xMax = (double)result.Right / width;
            var yMax = (double)result.Bottom / height;
            var plateText = result.GetPlateText();
            if (translateCyrillicToLatinChar)
            {
                plateText = CyrillicToLatin.Transliterate(plateText);
            }
            var countryName = result.GetCountryName();
            return new PlateRecognizedEvent(plateText, countryName, timestamp, xMin, yMin, xMax, yMax, result.Confidence, result.Category, direction);
        }
        /// <summary>
        /// Returns 1 when the reported direction is within one step of the configured direction and
        /// -1 when it is within one step of the opposite direction. It returns 0 otherwise, when
        /// direction use is off, or for the codes -1, 0, 2 and 11.
        /// </summary>
        private int GetDirection(PlateResult result)
        {
            if (!settings.PluginUseDirection)
            {
                return 0;
            }
            var isUnknown = result.Direction == -1;
            var isTwo = result.Direction == 2;
            var isZero = result.Direction == 0;
            var isEleven = result.Direction == 11;
            if (isUnknown || isTwo || isZero || isEleven)
            {
                return 0;
            }
            if (IsDirectionMatch(result.Direction, (int)settings.PluginMotionDirection))
            {
                return 1;
            }
            // The opposite direction is the configured one plus 4, wrapped with modulo 8 only from
            // 11 upward. Configured 3 gives 7, configured 8 gives 12 and then 4, and configured 6
            // gives 10, which stays 10.
            var oppositeDirection = (int)settings.PluginMotionDirection + 4;
            oppositeDirection = ((oppositeDirection >= 11) ? (oppositeDirection % 8) : oppositeDirection);
            if (IsDirectionMatch(result.Direction, oppositeDirection))
            {
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// Matches when the absolute difference modulo 7 is 0 or 1, which covers differences 0, 1,
        /// 7 and 8. For example, 1 and 8 differ by 7 and match, while 3 and 5 differ by 2 and do
        /// not.
        /// </summary>
        private static bool IsDirectionMatch(int vldAlgResult, int desiredResult)
        {
            return Math.Abs(vldAlgResult - desiredResult) % 7 <= 1;
        }
        /// <summary>
        /// The setting must be exactly 1, and the result's country code must be Belarus's.
        /// </summary>
        private bool ShouldTranslateFromCyrillic(PlateResult result)
        {
            return settings.ShouldBelarusPlateBeTranslatedFromCyrillic == 1 && result.CountryCode == BelarusCountryCode;
        }
    }
}
