/*
 * Returns one compressed 24-bit image per person id in a dictionary kept by reference; the failure
 * flags and the message, empty by default, go to the base result.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class GetPortraitsCommandResult : FaceCommandResult
    {
        public readonly Dictionary<Guid, ImageCompressed24Bit> Portraits;

        public GetPortraitsCommandResult(Dictionary<Guid, ImageCompressed24Bit> portraits, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = "")
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            Portraits = portraits;
        }
    }
}
