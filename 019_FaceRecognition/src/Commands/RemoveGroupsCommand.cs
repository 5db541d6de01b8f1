/*
 * Carries the ids of the groups to remove, in a list held by reference.
 */
using System;
using System.Collections.Generic;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class RemoveGroupsCommand : FaceCommand
    {
        public readonly List<Guid> Groups;

        public RemoveGroupsCommand(List<Guid> groups)
        {
            Groups = groups;
        }
    }
}
