/*
 * Answers the config description request that ConfigRouteResolver builds. Execute checks, in
 * order, the user's configure right, the license edition, whether the config can be read and
 * whether the server id is known, and throws a REST exception at the first failure. When every
 * check passes it returns a RestConfigDescription with the config id, the server id and a fixed
 * version string.
 */
using System;
using Gardalor.ClientServer.Rest.Config.JsonObjects;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Rest.Exceptions;

namespace RequestProcessors
{
    public class ConfigDescriptionHandler : RequestProcessors.RestHandlerBase
    {
        private readonly ISingleServerConfigReader configReader;
        private readonly ILicenseParametersReader licenseParametersReader;

        public ConfigDescriptionHandler(ISingleServerConfigReader configReader, ILicenseParametersReader licenseParametersReader)
        {
            this.configReader = configReader;
            this.licenseParametersReader = licenseParametersReader;
        }

        public override object Execute()
        {
            if (!UserAccess.Rights.CanConfigure)
            {
                throw new RestForbiddenException();
            }
            SystemEditions edition = licenseParametersReader.LicenseParameters.SystemEdition;
            // Start and Lite editions get RestApiConfigureForbiddenException, which
            // RestHandlerBase maps to 403.
            if (edition == SystemEditions.Start || edition == SystemEditions.Lite)
            {
                throw new RestApiConfigureForbiddenException(string.Format("REST API is not available for current system edition [{0}].", edition));
            }
            CommonConfig config = configReader.TryGetSingleServerConfig()?.Config;
            if (config == null)
            {
                throw new RestUnknownException("Failed to get config");
            }
            // Guid.Empty is treated as a failed lookup of the server id.
            Guid serverId = configReader.TryGetServerId();
            if (serverId == Guid.Empty)
            {
                throw new RestUnknownException("Failed to get current server ID");
            }
            return new RestConfigDescription
            {
                CurrentServerId = serverId,
                ConfigId = config.Id,
                CurrentServerVersion = "3.6.84"
            };
        }
    }
}
