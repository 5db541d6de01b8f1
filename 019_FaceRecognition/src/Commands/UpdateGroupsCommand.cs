/*
 * Carries whole FaceGroup objects rather than just ids, in a list held by reference.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class UpdateGroupsCommand : FaceCommand
    {
        public readonly List<FaceGroup> Groups;

        public UpdateGroupsCommand(List<FaceGroup> groups)
        {
            Groups = groups;
        }
    }
}
