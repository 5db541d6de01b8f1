using System;

namespace FaceRecognition.Commands
{
    /// <summary>
    /// Common serializable base for the command types; it has no members.
    /// </summary>
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public abstract partial class FaceCommand
    {
    }
}
