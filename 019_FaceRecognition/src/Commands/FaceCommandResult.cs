/*
 * Base result for face commands, with two failure flags and an optional error message, all
 * defaulting to success with no message.
 */
using System;
using System.Runtime.Serialization;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class FaceCommandResult
    {
        public readonly bool IsModuleLoadingFail;
        public readonly bool IsCommandFail;

        /// <summary>
        /// OptionalField lets streams serialized without this field still deserialize, leaving
        /// ErrorMessage null.
        /// </summary>
        [OptionalField]
        public readonly string ErrorMessage;

        public FaceCommandResult(bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
        {
            IsCommandFail = isCommandFail;
            IsModuleLoadingFail = isModuleLoadingFail;
            ErrorMessage = errorMessage;
        }
    }
}
