/*
 * Immutable bundle tying a record id to one compressed face image and its compressed face index.
 * Values are set once in the constructor and only read afterwards, with the image and index
 * objects held by reference.
 */
using System;

namespace FaceRecognition.Common
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class FaceRecordBinaryData
    {
        private readonly Guid _recordId;
        private readonly ImageCompressed24Bit _faceImage;
        private readonly FaceCompressedIndex _faceCompressedIndex;

        public FaceRecordBinaryData(Guid recordId, ImageCompressed24Bit faceImage,
            FaceCompressedIndex faceCompressedIndex)
        {
            _recordId = recordId;
            _faceImage = faceImage;
            _faceCompressedIndex = faceCompressedIndex;
        }

        public Guid RecordId => _recordId;
        public ImageCompressed24Bit FaceImage => _faceImage;
        public FaceCompressedIndex FaceCompressedIndex => _faceCompressedIndex;
    }
}
