/*
 * Holds one FaceData value as a command result, fixed at construction, alongside the base failure
 * flags and optional error message.
 */
using System;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public sealed class FindFaceDataCommandResult : FaceCommandResult
    {
        private readonly Guid _similarPersonId;
        private readonly FaceData _faceData;

        public FindFaceDataCommandResult(FaceData faceData, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = null)
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            this._faceData = faceData;
        }

        public FaceData FaceData => _faceData;
    }
}
