/*
 * Thrown when a frame is pushed to an enumerator ID that has no buffer. The exception keeps that
 * ID in EnumeratorId, and every constructor in the chain sets it.
 */
using System;
namespace ArchiveEpisodesAgent.WebSockets.Exceptions
{
    internal class FramesEnumeratorNotFoundException : Exception
    {
        public FramesEnumeratorNotFoundException(Guid enumeratorId) 
            : this(string.Empty, enumeratorId)
        {
            EnumeratorId = enumeratorId;
        }

        public FramesEnumeratorNotFoundException(string message, Guid enumeratorId) 
            : this(message, null, enumeratorId)
        {
            EnumeratorId = enumeratorId;
        }

        public FramesEnumeratorNotFoundException(string message, Exception innerException, Guid enumeratorId) 
            : base(message, innerException)
        {
            EnumeratorId = enumeratorId;
        }

        public Guid EnumeratorId { get; set; }
    }
}
