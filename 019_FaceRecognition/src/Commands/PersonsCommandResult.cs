/*
 * Result with no payload of its own; it only forwards the failure flags and an optional error
 * message to the base result.
 */
using System;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class PersonsCommandResult : FaceCommandResult
    {
        public PersonsCommandResult(bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
            : base(isCommandFail, isModuleLoadingFail, errorMessage) { }
    }
}
