/*
 * Maps each person id to its face patterns. The default error message here is an empty string
 * rather than null, and the map sits in a public, writable field.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class GetFacePatternsCommandResult : FaceCommandResult
    {
        public Dictionary<Guid, FacePatterns> FacePatternsMap;

        public GetFacePatternsCommandResult(Dictionary<Guid, FacePatterns> facePatternsMap, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = "")
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            FacePatternsMap = facePatternsMap;
        }
    }
}
