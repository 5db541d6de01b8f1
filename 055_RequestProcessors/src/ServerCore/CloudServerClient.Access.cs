using System.Linq;
using System.Threading.Tasks;
using Gardalor;

namespace ServerCore
{
    public partial class CloudServerClient
    {
        /// <summary>
        /// A camera may be added to this (video analytics) server when the common config binds it to this server
        /// for its video analytics (no cloud server here to ask); the user is the connection's, signed in already.
        /// </summary>
        public Task<bool> CheckCameraAccessAsync(CameraRegistrationRequest camera, AuthInfo authInfo)
        {
            var config = configReader.GetCommonConfig();
            return Task.FromResult(authInfo != null && config != null
                && config.GetServerVideoAnalyticsChannels(ServerCoreAccessor.GetServerId()).Any(channel => channel.Id == camera.CameraId));
        }
    }
}
