/*
 * Checks a complete face channel settings object before it is used. A failure throws a parsing
 * exception that names the first rule broken, checking the database id format first and then the
 * unknown-face threshold range.
 */
using System;
using System.Text.RegularExpressions;
using Gardalor.Rest.Exceptions;
using FaceRecognition.Settings;

namespace FaceRecognitionSupport
{
    public class FaceChannelValidator
    {
        public readonly int MinThreshold = 60;
        public readonly int MaxThreshold = 99;

        public void Validate(CompleteFaceChannelSettings completeSettings)
        {
            if (!IsValidDbId(completeSettings.DbId))
                throw new RestParsingException("DbId must be from 0 to 32 symbols and contains only [A-Za-z0-9_]");
            if (!IsValidThreshold(completeSettings.UnknownFaceThreshold))
                throw new RestParsingException(String.Format("{0} must be from {1} to {2}",
                    nameof(completeSettings.UnknownFaceThreshold), MinThreshold, MaxThreshold));
        }

        public bool IsValidDbId(string dbId)
        {
            // The anchors force the whole string to match, so an id of 33 characters or one
            // containing a hyphen is rejected.
            var regex = new Regex("^[A-Za-z0-9_]{0,32}$");
            return regex.IsMatch(dbId);
        }

        private bool IsValidThreshold(float? unknownFaceThreshold)
        {
            // A missing threshold is accepted. Otherwise the inclusive 60 to 99 bounds apply, so
            // 59.5 fails and 99.0 passes.
            return !unknownFaceThreshold.HasValue ||
                   unknownFaceThreshold.Value >= MinThreshold && unknownFaceThreshold.Value <= MaxThreshold;
        }
    }
}
