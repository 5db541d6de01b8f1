/*
 * Carries the person ids whose portraits are wanted; the list is stored by reference, not copied.
 */
using System;
using System.Collections.Generic;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class GetPortraitsCommand : FaceCommand
    {
        public readonly List<Guid> PersonIds;

        public GetPortraitsCommand(List<Guid> ids)
        {
            PersonIds = ids;
        }
    }
}
