using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class ChannelsConfig
    {
        // <gen>
        public List<SecChannel> SecChannels { get; set; }
        public object RemoveSecChannels(List<Guid> noncurrentChannels) { throw new NotImplementedException(); }
        public List<SecObject> SecObjects { get; set; }
        public void RemoveSecObjects(List<Guid> emptyObjectsList) { throw new NotImplementedException(); }
        public bool HasSecChannel(object cameraGuid) { throw new NotImplementedException(); }
        public bool HasSecObject(object id) { throw new NotImplementedException(); }
        public SecObject GetParentSecObject(object id) { throw new NotImplementedException(); }
        public SecObject GetSecObject(object id) { throw new NotImplementedException(); }
        public void AddSecObject(SecObject actualParentSecObject, object serverChildObject) { throw new NotImplementedException(); }
        public SecObject RootSecObject { get; set; }
        public void RemoveSecChannel(object id) { throw new NotImplementedException(); }
        public void AddChannel(SecObject targetSecObject, SecChannel channel) { throw new NotImplementedException(); }
        public SecChannel GetChannel(Guid _cameraId) { throw new NotImplementedException(); }
        public void RemoveSecObject(object id) { throw new NotImplementedException(); }
        public int SecChannelsCount { get; set; }
        public void AddChannelsConfig(object rootSecObject, object channelsConfig, object arg2) { throw new NotImplementedException(); }
        public ChannelsConfig GetDeepCopy() { throw new NotImplementedException(); }
        // </gen>
    }
}
