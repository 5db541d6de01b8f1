/*
 * Turns a face-detected event into its transfer object. Fields are copied one to one, the
 * comma-joined group string becomes a trimmed list, and the image bytes become Base64 text. Any
 * other event type is rejected with UnsupportedEventTypeException. Temperature, external id, index
 * bytes, emotion confidence, the covered and rotated flags and the trajectory id are not carried
 * over.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Gardalor.Events.Dto;
using Gardalor.RealTimeFrameProviding;

namespace FaceRecognition.Common.Internal
{
    public class FaceDetectedNotifyEventDtoConverter : Gardalor.Common.IEventConverter
    {
        public EventDtoBase Convert(RawEvent evt)
        {
            var faceEvent = evt as FaceRecognition.Events.FaceDetectedNotifyEvent;

            if (faceEvent == null)
            {
                throw new UnsupportedEventTypeException();
            }

            var groupsList = SplitGroups(faceEvent.Groups);
            var imgBase64 = System.Convert.ToBase64String(faceEvent.ImageBytes);

            return new FaceRecognition.Events.Dto.FaceDetectedNotifyEventDto
            {
                FaceId = faceEvent.FaceId,
                EventTime = faceEvent.EventTime,
                IsIdentified = faceEvent.IsIdentified,
                LastName = faceEvent.LastName,
                FirstName = faceEvent.FirstName,
                Patronymic = faceEvent.Patronymic,
                AdditionalInfo = faceEvent.AdditionalInfo,
                Age = faceEvent.Age,
                Gender = faceEvent.Gender,
                Similarity = faceEvent.Similarity,
                Groups = groupsList,
                FaceImageBase64 = imgBase64,
                RecTop = faceEvent.FaceTop,
                RecLeft = faceEvent.FaceLeft,
                RecHeight = faceEvent.FaceHeight,
                RecWidth = faceEvent.FaceWidth,
                Emotion = faceEvent.Emotion
            };
        }

        private List<string> SplitGroups(string concatString)
        {
            // Example: "A, B,,C " gives ["A", "B", "C"]. An entry of only spaces survives the
            // split and becomes an empty string after Trim.
            var ar = concatString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            return ar.Select(name => name.Trim()).ToList();
        }
    }
}
