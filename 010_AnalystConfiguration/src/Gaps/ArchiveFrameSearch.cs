using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ArchiveFrameSearch
    {
        public ArchiveFrameSearch()
        {
        }

        public ArchiveFrameSearch(ArchiveSearchSource searchSource, Guid channelId, object user, object arg3, bool arg4)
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
        public object Arg3 { get; set; }
        public bool Arg4 { get; set; }

        // <gen>
        public void StartGettingRawFrames(bool arg0, object sync, bool arg2, bool arg3, int arg4, object onlySync, object synchronization, object arg7, bool arg8, bool arg9, bool arg10) { throw new NotImplementedException(); }
        public void RemoveFrameHandler(object onFrameResult) { throw new NotImplementedException(); }
        public void Dispose() { throw new NotImplementedException(); }
        public void AddFrameHandler(object onFrameResult) { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public object GetNextFrames(bool arg0, int arg1, bool arg2, bool arg3, int arg4, int arg5, Guid empty, object atTime, DateTime? searchTime, bool arg9, bool arg10, bool arg11) { throw new NotImplementedException(); }
        // </gen>
    }
}
