/*
 * Request carrying a list of face groups to add; the list is stored by reference, not copied.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class AddGroupsCommand : FaceCommand
    {
        public List<FaceGroup> Groups;

        public AddGroupsCommand(List<FaceGroup> groups)
        {
            Groups = groups;
        }
    }
}
