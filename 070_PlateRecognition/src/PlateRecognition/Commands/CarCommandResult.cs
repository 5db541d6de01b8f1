/*
 * Serializable command outcome with two failure flags and an optional error message. OptionalField
 * lets data that lacks ErrorMessage still deserialize, leaving the message null.
 */
using System;
using System.Runtime.Serialization;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class CarCommandResult
    {
        public readonly bool IsModuleLoadingFail;
        public readonly bool IsCommandFail;
        [OptionalField]
        public readonly string ErrorMessage;

        public CarCommandResult(bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
        {
            IsCommandFail = isCommandFail;
            IsModuleLoadingFail = isModuleLoadingFail;
            ErrorMessage = errorMessage;
        }
    }
}
