/*
 * Returns the configuration hash for the current user, computed by the injected hash provider. The
 * provider receives the inherited User and the local URL taken from the request's server URLs.
 * Registration requires a license, a config and authentication before this runs.
 */
using Gardalor.ClientServer;
using Gardalor.Config.ConfigHash;
using Gardalor.Config;
using AnalystConfiguration;
using Gardalor.Config.ConfigHash.Requests;
// ReSharper disable All
namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(
        NeedLicense = true,
        NeedConfig = true,
        NeedAuth = true)]
    class GetSingleUserConfigHashRequestProcessor
        : SingleObjectRequestProcessor<GetSingleUserConfigHashRequest, SingleUserConfigHash>
    {
        readonly IUserConfigHashProvider userConfigHashProvider;

        public GetSingleUserConfigHashRequestProcessor(IUserConfigHashProvider singleUserConfigHashController)
        {
            userConfigHashProvider = singleUserConfigHashController;
        }

        protected override SingleUserConfigHash ProcessAndGetResult(GetSingleUserConfigHashRequest request)
        {
            var serverLocalUrl = request.ServerUrls.LocalUrl;
            return userConfigHashProvider.GetUserConfigHash(User, serverLocalUrl);
        }
    }
}
