/*
 * Returns the ids of the objects a request created; the list reference is stored as passed, and
 * the parameterless constructor leaves it null.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;
    using System.Collections.Generic;

    using Logging;

    [Serializable, ClientData]
    public class RestObjectsCreated
    {
        public List<Guid> CreatedObjectsIds;

        public RestObjectsCreated()
        {
        }

        public RestObjectsCreated(List<Guid> createdObjectsIds)
        {
            CreatedObjectsIds = createdObjectsIds;
        }
    }
}
