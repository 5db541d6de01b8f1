/*
 * Carries a list of person ids, kept by reference in a public, writable field.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class GetFacePatternsCommand : FaceCommand
    {
        public List<Guid> PersonPersonIds;

        public GetFacePatternsCommand(List<Guid> personIds)
        {
            PersonPersonIds = personIds;
        }
    }
}
