/*
 * Carries everything for one person update: the record, its face patterns and a list of raw index
 * byte arrays. All three are stored by reference, exactly as passed.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    public class UpdatePersonCommand : FaceCommand
    {
        public readonly FaceRecord Person;
        public readonly FacePatterns FacePatterns;
        public readonly List<byte[]> Indices;

        public UpdatePersonCommand(FaceRecord person,
            FacePatterns facePatterns,
            List<byte[]> indices)
        {
            Person = person;
            FacePatterns = facePatterns;
            Indices = indices;
        }
    }
}
