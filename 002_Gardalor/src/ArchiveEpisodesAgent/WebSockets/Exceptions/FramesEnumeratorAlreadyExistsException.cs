/*
 * Thrown when a frames enumerator is requested for an ID that already has a buffer. The exception
 * carries that ID in EnumeratorId.
 */
using System;
namespace ArchiveEpisodesAgent.WebSockets.Exceptions
{
    internal class FramesEnumeratorAlreadyExistsException : Exception
    {
        public FramesEnumeratorAlreadyExistsException(Guid enumeratorId) 
            : this(string.Empty, null, enumeratorId)
        {
        }

        public FramesEnumeratorAlreadyExistsException(string message, Guid enumeratorId) 
            : this(message, null, enumeratorId)
        {
        }

        public FramesEnumeratorAlreadyExistsException(string message, Exception innerException, Guid enumeratorId) : base(message, innerException)
        {
            EnumeratorId = enumeratorId;
        }

        public Guid EnumeratorId { get; }
    }
}
