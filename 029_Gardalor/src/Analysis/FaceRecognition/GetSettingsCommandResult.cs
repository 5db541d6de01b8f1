/*
 * Defines the request for one face by its Guid, sent to an external face provider, and the reply
 * type the provider returns. The reply carries the face Guid, optional image bytes, and first and
 * last names. Constructors that take no names set both to empty strings, and those without image
 * bytes leave FaceImageData null.
 */
using Gardalor.Common;
using System;

namespace Gardalor.Analysis.FaceRecognition
{
    /// <summary>
    /// Команда получения лица 
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class GetFaceCommand : ExternalFaceCommand
    {
        public GetFaceCommand(Guid faceId)
        {
            this.FaceId = faceId;
        }

        public Guid FaceId { get; }
    }

    /// <summary>
    /// Результат возвращаемый провайдером по команде GetFaceCommand
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class GetFaceCommandResult : ExternalFaceCommandResult
    {
        public GetFaceCommandResult(Guid faceId)
        {
            this.FaceId = faceId;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;
        }

        public GetFaceCommandResult(Guid faceId, byte[] faceImageData)
        {
            this.FaceId = faceId;
            this.FaceImageData = faceImageData;

            this.FirstName = string.Empty;
            this.LastName = string.Empty;
        }

        /// <summary>
        /// The names are stored as given, so null names passed here are kept as null.
        /// </summary>
        public GetFaceCommandResult(Guid faceId, byte[] faceImageData, string firstName, string lastName)
        {
            this.FaceId = faceId;
            this.FaceImageData = faceImageData;
            this.FirstName = firstName;
            this.LastName = lastName;
        }

        public Guid FaceId { get; }
        public byte[] FaceImageData { get; }
        public string FirstName { get; }
        public string LastName { get; }
    }
}
