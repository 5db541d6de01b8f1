/*
 * Serializable command that carries one car group to update; the group is stored exactly as
 * passed.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class UpdateGroupCommand : CarCommand
    {
        public readonly CarGroup Group;

        public UpdateGroupCommand(CarGroup carGroup)
        {
            Group = carGroup;
        }
    }
}
