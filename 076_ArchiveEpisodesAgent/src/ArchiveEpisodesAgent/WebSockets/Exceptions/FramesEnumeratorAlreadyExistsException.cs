/*
 * Exception that carries the id of a frames enumerator that already exists.
 */
using System;

namespace ArchiveEpisodesAgent.WebSockets.Exceptions
{
    internal class FramesEnumeratorAlreadyExistsException : Exception
    {
        public Guid EnumeratorId { get; }
    }
}
