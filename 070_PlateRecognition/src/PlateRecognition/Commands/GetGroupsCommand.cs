/*
 * Serializable command with no parameters that asks for the car groups.
 */
using System;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class GetGroupsCommand : CarCommand
    {
        public GetGroupsCommand()
        {
        }
    }
}
