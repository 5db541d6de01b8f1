/*
 * Creates, removes and feeds frames enumerators keyed by a Guid. Here creation returns null,
 * removal reports false and PushFrame ignores the frame, so no enumerator is ever registered.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using Gardalor.RealTimeFrameProviding;
using Microsoft.Extensions.Logging;

namespace ArchiveEpisodesAgent.WebSockets
{
    internal class FramesEnumeratorsGenerator : IFramesEnumeratorsGenerator
    {

        public ArchiveEpisodes.IFramesEnumerator CreateFramesEnumerator(Guid enumeratorId)
        {
            return null;
        }

        public async Task<bool> TryRemoveEnumeratorAsync(Guid enumeratorId)
        {
            return false;
        }

        public void PushFrame(Guid enumeratorId, RawFrameWrapper rawFrameWrapper)
        {
        }
    }
}
