/*
 * Turns a batch of face indexes into notification events in two passes. First, each index that
 * passes the covered, rotated and blur checks is matched against the face index, and every index
 * is recorded in the debugger as a DetectedFace. Second, the detections that the debugger returns
 * for the given time are each sent as a recognized event, with person data and groups, or as an
 * unrecognized event. A sensor temperature is attached to each event, and a temperature alarm
 * follows when it reaches the threshold. When debug mode is on, trajectory debug data is sent in
 * all cases, even after an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using FaceRecognition.Common;
using FaceRecognition.Events;
using Diagnostics2;
using ArchiveQueries;
using Rect = System.Windows.Rect;

namespace FaceStorage
{
    internal class FaceIndexProcessor
    {
        public FaceIndexProcessor(
            IFaceIndex faceIndex,
            IFaceIndexMapper indexMapper,
            FaceDataAdapter faceData,
            IFaceDebugger debugger,
            Gardalor.Action_.GenerateEventDelegate generateEvent,
            float matchThreshold,
            TemperatureSensor temperatureSensor,
            Gardalor.Common.ICameraSettings cameraConfig,
            bool allowCoveredFaces,
            bool allowRotatedFaces)
        {
            _indexMapper = indexMapper;
            _faceIndex = faceIndex;
            _faceData = faceData;
            _debugger = debugger;
            _generateEvent = generateEvent;
            _matchThreshold = matchThreshold;
            _temperatureSensor = temperatureSensor;
            _allowCoveredFaces = allowCoveredFaces;
            _allowRotatedFaces = allowRotatedFaces;
            // The temperature threshold and the debug flag are read once here, so changes made
            // later are not picked up by this instance.
            _temperatureThreshold = FaceRecognitionSupport.ThermalSettingsReader.GetMaxFaceTemperatureThreshold(cameraConfig);
            _debugEnabled = FaceRecognitionSupport.StartupFlags.CheckDebugModeOn().Item1;
        }

        public void ProcessFaceIndex(DateTime time, List<ProcessedIndex> indexes, bool recognize)
        {
            try
            {
                foreach (var index in indexes)
                {
                    ErrorLogger.LogDebug($"We begin processing the face index.");

                    // These values stay as they are when a check fails, so such faces go out as
                    // unrecognized.
                    Guid faceId = Guid.Empty;
                    double faceDistance = double.MinValue;
                    // Passes when covered faces are allowed or this face is not covered; the
                    // rotate check below follows the same form.
                    var maskCheck = _allowCoveredFaces || !_allowCoveredFaces && !index.IsFaceCovered;
                    var rotateCheck = _allowRotatedFaces || !_allowRotatedFaces && !index.IsRotated;
                    var blurCheck = !index.IsBlurred;
                    if (rotateCheck && maskCheck && blurCheck)
                    {
                        _faceIndex.TryFindMatch(index.Index, _matchThreshold, out faceId, out faceDistance);
                    }
                    var detectedFace = new DetectedFace(faceId, index, faceDistance);
                    // Detections are buffered in the debugger, and the second loop sends whatever
                    // it returns for the time, not this input list directly.
                    _debugger.RecordDebugEvent(detectedFace);
                }

                foreach (var detected in _debugger.GetDebugEvents(time))
                {
                    var nowIndex = detected.Face;
                    // With recognize false, every detection is sent as unrecognized, even one that
                    // matched.
                    if (recognize && detected.Id != Guid.Empty)
                    {
                        ErrorLogger.LogDebug("The face is recognized.");
                        var faceRecords = _faceData.GetRecords();
                        // Skipping here moves on to the next buffered detection, so the remaining
                        // detections in this pass are still sent.
                        if (!faceRecords.ContainsKey(detected.Id))
                        {
                            ErrorLogger.LogDebug("The face was not found in the database." +
                                                 "We complete the processing of the index.");
                            continue;
                        }
                        var faceRecord = faceRecords[detected.Id];
                        // Only the groups whose Id appears among the record's own groups are kept.
                        var faceGroups = _faceData.GetGroups().Where(group => faceRecord.Groups.Any(group2 => group2.Id == group.Id)).ToList();

                        bool intercept = false;
                        string faceGroupsNames = string.Empty;
                        int faceGroupsCount = 0;
                        // Names are joined with ", ", so groups A and B give "A, B", and intercept
                        // becomes true if any one group has Intercept set.
                        foreach (var group in faceGroups)
                        {
                            if (faceGroupsCount++ != 0)
                                faceGroupsNames += ", ";
                            faceGroupsNames += group.Name;
                            if (group.Intercept)
                                intercept = true;
                        }

                        // The raw index is converted through the mapper, and its bytes are carried
                        // in the event.
                        var compressedIndex = _indexMapper.ToIndex(nowIndex.Index);
                        var faceDistance = detected.Score;
                        // The temperature is 0 when there is no sensor; the alarm check below also
                        // returns early in that case.
                        var notifyEvent = new FaceDetectedNotifyEvent(nowIndex.TimestampUtc, faceRecord.Id,
                            faceRecord.ExternalId, true,
                            faceRecord.LastName, faceRecord.FirstName, faceRecord.Patronymic, faceGroupsNames,
                            faceRecord.AdditionalInfo,
                            nowIndex.FaceRect, compressedIndex.Bytes, faceDistance, nowIndex.Age, nowIndex.Gender,
                            nowIndex.ImageBytes,
                            nowIndex.Emotion.Emotion, nowIndex.Emotion.EmotionConfidence, detected.GetTrackingId(),
                            nowIndex.IsFaceCovered,
                            nowIndex.IsRotated)
                        {
                            TemperatureDegreesCelsius = _temperatureSensor?.GetTemperature(nowIndex.TimestampUtc, nowIndex.FaceRect) ?? 0
                        };
                        // The intercept flag from the person's groups is passed with the event;
                        // unrecognized faces always pass false.
                        _generateEvent?.Invoke(notifyEvent, intercept);
                        ErrorLogger.LogDebug("Event on face recognition sent.");

                        RaiseTemperatureAlarmIfNeeded(notifyEvent.EventTime, notifyEvent.TemperatureDegreesCelsius, nowIndex.FaceRect);
                    }
                    else
                    {
                        ErrorLogger.LogDebug("The face is not recognized.");
                        // Each unrecognized detection gets a new Guid, so no two such events share
                        // an id.
                        var faceId = Guid.NewGuid();

                        var compressedIndex = _indexMapper.ToIndex(nowIndex.Index);
                        var notifyEvent = new FaceDetectedNotifyEvent(nowIndex.TimestampUtc, faceId, string.Empty, false,
                            null, null, null, null, null, nowIndex.FaceRect, compressedIndex.Bytes, 0, nowIndex.Age,
                            nowIndex.Gender, nowIndex.ImageBytes, nowIndex.Emotion.Emotion,
                            nowIndex.Emotion.EmotionConfidence, detected.GetTrackingId(), nowIndex.IsFaceCovered,
                            nowIndex.IsRotated)
                        {
                            TemperatureDegreesCelsius = _temperatureSensor?.GetTemperature(nowIndex.TimestampUtc, nowIndex.FaceRect) ?? 0
                        };
                        _generateEvent?.Invoke(notifyEvent, false);
                        ErrorLogger.LogDebug("Events about the detection of the face sent.");

                        RaiseTemperatureAlarmIfNeeded(notifyEvent.EventTime, notifyEvent.TemperatureDegreesCelsius, nowIndex.FaceRect);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception ends the whole batch, including detections not yet sent, and it is
                // logged rather than rethrown.
                ErrorLogger.LogError(e, $"Error processing index face.");
            }
            finally
            {
                // Because this sits in finally, the debug data is sent even when processing failed
                // partway.
                if (_debugEnabled)
                {
                    List<FaceDebugData> faceDebugDatas = _debugger.GetDebugData();
                    _generateEvent?.Invoke(new DebugTrajEvent(faceDebugDatas), false);
                }
            }
        }

        /// <summary>
        /// Sends an alarm only when a sensor exists and the temperature is at or above the
        /// threshold. Example: with a threshold of 37.5, a reading of 37.5 raises the alarm and
        /// 37.4 does not.
        /// </summary>
        private void RaiseTemperatureAlarmIfNeeded(DateTime eventTime, double temperature, Rect faceRect)
        {
            if (_temperatureSensor == null)
                return;
            if (_temperatureThreshold > temperature)
                return;

            var alarm = new FaceHighTemperatureAlarm(eventTime, temperature, faceRect.Left, faceRect.Top, faceRect.Width, faceRect.Height);
            _generateEvent?.Invoke(alarm, true);
        }

        private readonly FaceDataAdapter _faceData;
        private readonly IFaceIndexMapper _indexMapper;
        private readonly IFaceIndex _faceIndex;
        private readonly IFaceDebugger _debugger;
        private readonly Gardalor.Action_.GenerateEventDelegate _generateEvent;
        private readonly float _matchThreshold;
        private readonly TemperatureSensor _temperatureSensor;
        private readonly float _temperatureThreshold;
        private readonly bool _allowCoveredFaces;
        private readonly bool _allowRotatedFaces;
        private readonly bool _debugEnabled;
    }
}
