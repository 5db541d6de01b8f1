using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveFrameSearch : IDisposable
    {
        public ArchiveFrameSearch()
        {
        }

        public ArchiveFrameSearch(ArchiveSearchSource searchSource, Guid channelId, User user, dynamic arg3, bool arg4)
        {
            SearchSource = searchSource;
            ChannelId = channelId;
            User = user;
            Arg3 = arg3;
            Arg4 = arg4;
        }

        public ArchiveSearchSource SearchSource { get; set; }
        public Guid ChannelId { get; set; }
        public User User { get; set; }
        public dynamic Arg3 { get; set; }
        public bool Arg4 { get; set; }

        public void Dispose() { FrameHandlers.Clear(); }
        public void StartGettingRawFrames(bool arg0, dynamic sync, bool arg2, bool arg3, int arg4, dynamic onlySync, dynamic synchronization, dynamic arg7, bool arg8, bool arg9, bool arg10) { throw new NotImplementedException(); }
        public void RemoveFrameHandler(Action<Guid, ArchiveFrameResult> handler) { FrameHandlers.Remove(handler); }
        public void AddFrameHandler(Action<Guid, ArchiveFrameResult> handler) { FrameHandlers.Add(handler); }
        public List<Action<Guid, ArchiveFrameResult>> FrameHandlers { get; } = new List<Action<Guid, ArchiveFrameResult>>();
        public void Stop() { throw new NotImplementedException(); }
        public dynamic GetNextFrames(bool arg0, int arg1, bool arg2, bool arg3, int arg4, int arg5, Guid empty, dynamic atTime, DateTime? searchTime, bool arg9, bool arg10, bool arg11) { throw new NotImplementedException(); }
    }
}
