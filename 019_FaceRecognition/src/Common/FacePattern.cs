/*
 * Serializable face pattern pairing a compressed frame with a binary face index, and a collection
 * of patterns in which PortraitIndex picks the frame used as the portrait.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FaceRecognition.Common
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class FacePattern
    {
        public FacePattern(ImageCompressed24Bit frame, FaceCompressedIndex binaryIndex)
        {
            CompressedFrame = frame;
            BinaryIndex = binaryIndex;
        }

        public ImageCompressed24Bit CompressedPhoto;

        public ImageCompressed24Bit CompressedFrame;

        public FaceCompressedIndex BinaryIndex;

        /// <summary>
        /// Clears CompressedPhoto after deserialization, so a received pattern keeps only its frame
        /// and index.
        /// </summary>
        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            CompressedPhoto = null;
        }
    }

    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class FacePatterns
    {
        public List<FacePattern> Array = new List<FacePattern>();

        public int PortraitIndex;

        /// <summary>
        /// Throws from the list indexer when PortraitIndex is outside Array.
        /// </summary>
        public ImageCompressed24Bit GetPortrait() => Array[PortraitIndex].CompressedFrame;

        [NonSerialized]
        public static int MaxPhotosPerPersonCount = 5;
    }
}
