/*
 * Carries the ids of the persons to remove, in a list held by reference.
 */
using System;
using System.Collections.Generic;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class RemovePersonsCommand : FaceCommand
    {
        public readonly List<Guid> PersonIds;

        public RemovePersonsCommand(List<Guid> ids)
        {
            PersonIds = ids;
        }
    }
}
