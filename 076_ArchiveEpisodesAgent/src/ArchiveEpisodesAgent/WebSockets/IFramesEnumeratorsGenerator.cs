/*
 * Keyed registry of frame enumerators: one is created per id, PushFrame feeds frames to the
 * enumerator with that id, and TryRemoveEnumeratorAsync drops it.
 */
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using System;
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.WebSockets
{
    public interface IFramesEnumeratorsGenerator
    {
        IFramesEnumerator CreateFramesEnumerator(Guid enumeratorId);

        void PushFrame(Guid enumeratorId, RawFrameWrapper rawFrameWrapper);

        Task<bool> TryRemoveEnumeratorAsync(Guid enumeratorId);
    }
}
