/*
 * Reads and updates the monitoring settings held in the common configuration. Authorization is
 * relaxed for reads: a GET passes without the REST-configuration check unless the edition is Basic
 * or Lite. Every other verb, and any request on those editions, goes through the base check. PUT
 * validates the posted description fully before the mapper writes anything, so a rejected body
 * leaves the configuration as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using AppEnvironment;
using ConfigStorage.Rest.Configure.Objects;
using ConfigStorage.Rest.Configure.Objects.System;
using Newtonsoft.Json;

namespace AnalystConfiguration
{
    #region MonitoringEndpoint

    class MonitoringEndpoint : RestEndpointBase
    {
        #region Fields
        private readonly MonitoringMapper _monitoringInfoHandler;
        /// <summary>
        /// Put accepts only these push intervals, in seconds, and the same list forms its error
        /// text.
        /// </summary>
        private readonly List<int> _validMonitoringPushIntervalSeconds = new List<int>() { 2, 5, 10, 30, 45 };
        #endregion // Fields

        //--------------------------------------------------------------------------------------------------

        #region Constructors
        public MonitoringEndpoint( MonitoringMapper monitoringInfoHandler )
        {
            _monitoringInfoHandler = monitoringInfoHandler;
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public override void Authorize( ISystemContext systemContext, ILicenseParametersReader licenseParametersReader, HttpRequestMethod requestMethod )
        {
            SystemEditions systemEdition = licenseParametersReader.LicenseParameters.SystemEdition;
            bool isRestrictedEdition = systemEdition == SystemEditions.Basic || systemEdition == SystemEditions.Lite;
            // Example: a GET on an edition other than Basic or Lite returns here, while a PUT on
            // any edition, or a GET on Lite, falls through to the check below.
            if ( requestMethod == HttpRequestMethod.Get && !isRestrictedEdition ) {
                return;
            }

            EnsureRestConfigurationEnabled( systemContext, licenseParametersReader );
        }

        public override object Get( CommonConfig commonConfig )
        {
            MonitoringInfo monitoringInfo = commonConfig.MonitoringInfo;
            return _monitoringInfoHandler.GetMonitoringDescription( monitoringInfo );
        }

        public override object Put( CommonConfig commonConfig, string contentJson )
        {
            var restEntities = JsonConvert.DeserializeObject<RestMonitoringInfoDescription>( contentJson );
            // A literal JSON null body deserializes to null and is rejected here.
            if ( restEntities == null ) {
                throw new RestParsingException( "No monitoring settings to modify" );
            }
            if ( restEntities.MonitoringUrl == null ) {
                throw new RestParsingException( "MonitoringUrl cannot be empty" );
            }
            // Server ids may be missing or empty only when IncludeAllServers is explicitly true; a
            // null flag counts the same as false.
            if ( ( ( restEntities.ServerIds == null || restEntities.ServerIds.Count == 0 )
                && restEntities.IncludeAllServers != true ) ){
                throw new RestParsingException( "ServerIds cannot be empty" );
            }
            int intervalSeconds = restEntities.MonitoringPushIntervalSeconds;
            // Example: an interval of 15 is rejected with "Value 15 is incorrect. Valid values: 2,
            // 5, 10, 30, 45".
            if ( !_validMonitoringPushIntervalSeconds.Contains( intervalSeconds ) ) {
                throw new RestParsingException( $"Value {intervalSeconds} is incorrect. Valid values: " + string.Join( ", ", _validMonitoringPushIntervalSeconds ) );
            }

            _monitoringInfoHandler.ApplyRestMonitoring( commonConfig, restEntities );
            return string.Empty;
        }
        #endregion // Methods
    }
    #endregion // MonitoringEndpoint
}
