using System;
using Gardalor;
using Gardalor.ClientServer;

namespace ServerCore
{
    /// <summary>A request about one object (a channel, a server...), by its id.</summary>
    [Serializable]
    public class SingleObjectRequest : ServerRequest
    {
        public SingleObjectRequest()
        {
        }

        public SingleObjectRequest(ServerUrls serverUrls, Guid objectId, AuthInfo authInfo)
            : base(serverUrls, authInfo)
        {
            ObjectId = objectId;
        }

        public Guid ObjectId { get; set; }
    }
}
