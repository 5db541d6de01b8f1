/*
 * Serializable command that carries one car group to remove; the group is stored exactly as
 * passed.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class RemoveGroupCommand : CarCommand
    {
        public readonly CarGroup CarGroup;

        public RemoveGroupCommand(CarGroup carGroup)
        {
            CarGroup = carGroup;
        }
    }
}
