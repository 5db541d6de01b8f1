/*
 * Exception that carries the id of a frames enumerator that was not found.
 */
using System;

namespace ArchiveEpisodesAgent.WebSockets.Exceptions
{
    internal class FramesEnumeratorNotFoundException : Exception
    {
        public Guid EnumeratorId { get; set; }
    }
}
