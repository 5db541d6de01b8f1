/*
 * Immutable request for adding one person: the record, its face patterns and a list of byte arrays
 * named Indices, all kept by reference as passed in.
 */
using System;
using System.Collections.Generic;
using FaceRecognition.Common;

namespace FaceRecognition.Commands
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class AddPersonCommand : FaceCommand
    {
        public readonly FaceRecord Person;
        public readonly FacePatterns FacePatterns;
        public readonly List<byte[]> Indices;

        public AddPersonCommand(FaceRecord person, FacePatterns facePatterns, List<byte[]> indices)
        {
            Person = person;
            FacePatterns = facePatterns;
            Indices = indices;
        }
    }
}
