/*
 * Returns an array of face groups held by reference; the failure flags pass straight to the base
 * result, with an empty string as the default message.
 */
using System;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class GetGroupsCommandResult : FaceCommandResult
    {
        public readonly FaceGroup[] Groups;

        public GetGroupsCommandResult(FaceGroup[] groups, bool isCommandFail = false, bool isModuleLoadingFail = false, string errorMessage = "")
            : base(isCommandFail, isModuleLoadingFail, errorMessage)
        {
            Groups = groups;
        }
    }
}
