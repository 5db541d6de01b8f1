/*
 * Routes the path /api/config/description to a new ConfigDescriptionHandler and declines every
 * other path, so the registry can try its remaining routers.
 */
using System.Text.RegularExpressions;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Logging;

namespace RequestProcessors
{
    public class ConfigRouteResolver : IRestMessageUriRouter, IAnalyticsLifecycle
    {
        private readonly ISingleServerConfigReader configReader;
        private readonly ILicenseParametersReader licenseParametersReader;

        public ConfigRouteResolver(ISingleServerConfigReader configReader, ILicenseParametersReader licenseParametersReader)
        {
            this.configReader = configReader;
            this.licenseParametersReader = licenseParametersReader;
        }

        public bool TryResolveRoute(string path, out RequestProcessors.RestHandlerBase handler)
        {
            handler = null;
            // The pattern is not anchored. For /api/config/description the groups are config and
            // description. For a path without /api/ the match fails, both groups are empty
            // strings, and the checks below return false.
            Match match = Regex.Match(path, "\\/api\\/(?<entityNameFirstLevel>[\\w_-]+)(\\/(?<entityNameSecondLevel>[\\w_-]+)?)?");
            string entityNameFirstLevel = match.Groups["entityNameFirstLevel"].Value;
            string entityNameSecondLevel = match.Groups["entityNameSecondLevel"].Value;
            if (!entityNameFirstLevel.Equals("config"))
            {
                return false;
            }
            if (!entityNameSecondLevel.Equals("description"))
            {
                return false;
            }
            handler = new ConfigDescriptionHandler(configReader, licenseParametersReader);
            return true;
        }
    }
}
