using Gardalor.Rest.Exceptions;

namespace RequestProcessors
{
    /// <summary>
    /// The HTTP verbs a REST handler may answer (see HandleHttpMethod); one it does not override is
    /// answered as not found.
    /// </summary>
    public abstract partial class RestHandlerBase
    {
        /// <summary>Handlers that name no logger log to the REST log.</summary>
        protected RestHandlerBase()
            : this(ServerCore.LoggerFactory.GetLogger("Rest"))
        {
        }

        public virtual object Execute()
        {
            throw new RestNotFoundException();
        }

        public virtual object ExecutePost(string body)
        {
            throw new RestNotFoundException();
        }

        public virtual object ExecutePut(string body)
        {
            throw new RestNotFoundException();
        }

        public virtual void ExecuteDelete()
        {
            throw new RestNotFoundException();
        }
    }
}
