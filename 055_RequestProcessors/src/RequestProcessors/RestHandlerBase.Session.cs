using Logging;

namespace RequestProcessors
{
    /// <summary>The signed-in user of a REST request, as its handlers check it (set by ClientApiRequestProcessor).</summary>
    public abstract partial class RestHandlerBase
    {
        /// <summary>The user's rights (UserAccessMapper); the config's super user has them all.</summary>
        public UserAccessInfo UserAccess { get; set; }

        public RestSession GetSession() => new RestSession(UserAccess);
    }

    public class RestSession
    {
        private readonly UserAccessInfo user;

        public RestSession(UserAccessInfo user)
        {
            this.user = user;
        }

        public UserAccessInfo GetUser() => user;
    }
}
