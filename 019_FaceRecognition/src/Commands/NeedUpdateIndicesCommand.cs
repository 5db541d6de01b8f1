/*
 * Parameterless serializable command; its type alone identifies the request.
 */
using System;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class NeedUpdateIndicesCommand : FaceCommand { }
}
