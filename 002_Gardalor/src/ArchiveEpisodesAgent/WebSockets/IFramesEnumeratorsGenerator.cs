/*
 * Declares a registry of frame enumerators keyed by GUID. Frames are pushed by id, enumerators are
 * created by id, and asynchronous removal reports success.
 */
using System;
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.ArchiveEpisodes;

namespace ArchiveEpisodesAgent.WebSockets
{
    public interface IFramesEnumeratorsGenerator
    {
        Task<bool> TryRemoveEnumeratorAsync(Guid enumeratorId);
        
        public Task PushFrame(Guid enumeratorId, RawFrameWrapper rawFrameWrapper);

        public IFramesEnumerator CreateFramesEnumerator(Guid enumeratorId);
    }
}
