/*
 * Base for the REST configuration endpoints. The caller runs Authorize and then one of the verb
 * methods, and every verb here throws a not-found error, so a subclass answers only the verbs it
 * overrides. By default, authorization requires REST configuration to be enabled in the system
 * settings.
 */
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using AppEnvironment;

namespace AnalystConfiguration
{
    abstract class RestEndpointBase
    {
        #region Constructors
        protected RestEndpointBase()
        {
        }
        #endregion // Constructors

        //--------------------------------------------------------------------------------------------------

        #region Methods
        public virtual void Authorize( ISystemContext systemContext, ILicenseParametersReader licenseParametersReader, HttpRequestMethod requestMethod )
        {
            // The overrides in this code skip this check only for certain GET requests and call it
            // in every other case.
            EnsureRestConfigurationEnabled( systemContext, licenseParametersReader );
        }

        public virtual object Get( CommonConfig commonConfig )
        {
            throw new RestNotFoundException();
        }

        public virtual object Post( CommonConfig commonConfig, string contentJson )
        {
            throw new RestNotFoundException();
        }

        public virtual object Put( CommonConfig commonConfig, string contentJson )
        {
            throw new RestNotFoundException();
        }

        public virtual void Delete( CommonConfig commonConfig )
        {
            throw new RestNotFoundException();
        }

        /// <summary>
        /// A second Delete form that also receives a request body; a subclass overrides whichever
        /// form it supports.
        /// </summary>
        public virtual void Delete( CommonConfig commonConfig, string contentJson )
        {
            throw new RestNotFoundException();
        }

        /// <summary>
        /// Only the settings flag decides the outcome; the license edition is read just to name it
        /// in the error message.
        /// </summary>
        protected void EnsureRestConfigurationEnabled( ISystemContext systemContext, ILicenseParametersReader licenseParametersReader )
        {
            bool isRestConfigurationDisabled = systemContext.GetSettings().IsRestConfigurationDisabled;
            SystemEditions systemEdition = licenseParametersReader.LicenseParameters.SystemEdition;
            if ( isRestConfigurationDisabled ) {
                throw new RestApiConfigureForbiddenException( $"REST API is not available for current system edition [{systemEdition}]." );
            }
        }
        #endregion // Methods
    }
}
