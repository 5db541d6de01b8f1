/*
 * Serializable command that carries one car group to add; the group is stored exactly as passed.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class AddGroupCommand : CarCommand
    {
        public readonly CarGroup CarGroup;

        public AddGroupCommand(CarGroup carGroup)
        {
            CarGroup = carGroup;
        }
    }
}
