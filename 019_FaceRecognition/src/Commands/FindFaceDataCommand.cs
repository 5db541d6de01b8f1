/*
 * Serializable command that carries one FacePattern in a public readonly field set at
 * construction.
 */
using System;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class FindFaceDataCommand : FaceCommand
    {
        public readonly FacePattern FacePattern;

        public FindFaceDataCommand(FacePattern facePattern)
        {
            this.FacePattern = facePattern;
        }
    }
}
