using System;
using System.Collections.Generic;
using Gardalor.Config;

namespace Gardalor.ClientServer
{
    // ServerRequest (and AppEnvironment.RequestBase) are 029's: one copy for 010, 040, 053 and 055.

    /// <summary>A request that asks the server to do something.</summary>
    [Serializable]
    public class CommandRequest : ServerRequest
    {
        public CommandRequest()
        {
        }

        public CommandRequest(ServerUrls serverUrls, Guid objectId, AuthInfo authInfo) : base(serverUrls, authInfo)
        {
            ObjectId = objectId;
        }

        public Guid ObjectId { get; set; }
    }

    /// <summary>
    /// A request about one object, named by its id.
    /// </summary>
    [Serializable]
    public class SingleObjectRequest : ServerRequest
    {
        public SingleObjectRequest()
        {
        }

        public SingleObjectRequest(ServerUrls serverUrls, Guid objectId, AuthInfo authInfo) : base(serverUrls, authInfo)
        {
            ObjectId = objectId;
        }

        public Guid ObjectId { get; set; }
    }
}
