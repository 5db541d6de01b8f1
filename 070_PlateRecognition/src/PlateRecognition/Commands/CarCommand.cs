/*
 * Empty serializable base for the group, record and manual barrier commands; it holds no state.
 */
using System;

namespace PlateRecognition.Commands
{
    [Serializable]
    public abstract class CarCommand
    {
        protected CarCommand()
        {
        }
    }
}
