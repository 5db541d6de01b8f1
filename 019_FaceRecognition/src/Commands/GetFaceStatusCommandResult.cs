/*
 * Maps each Guid to a list of booleans about photo recognizability; the constructor always passes
 * false for both failure flags and a null message to the base.
 */
using System;
using System.Collections.Generic;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class GetFaceStatusCommandResult : FaceCommandResult
    {
        public readonly Dictionary<Guid, List<bool>> PhotosRecognizable;

        public GetFaceStatusCommandResult(Dictionary<Guid, List<bool>> photosRecognizable)
            : base(isCommandFail: false, isModuleLoadingFail: false, errorMessage: null)
        {
            PhotosRecognizable = photosRecognizable;
        }
    }
}
