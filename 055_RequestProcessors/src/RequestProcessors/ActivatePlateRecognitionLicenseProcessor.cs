/*
 * Activates a plate recognition license of the requested type through the license controller
 * registered for the plate recognition plugin id. The work is done inside request validation, so
 * any failure reaches the caller as a LicenseControllerException.
 */
using Gardalor.ClientServer;
using Gardalor.PluginsLicensing;
using System;

namespace RequestProcessors
{
    /// <summary>
    /// Активация пробной лицензии распознавания номеров
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class ActivatePlateRecognitionLicenseProcessor : RequestProcessor<ActivateTrialPlateRecognitionLicenseRequest>
    {
        private readonly ServerCore.LicenseControllerRegistry _licenseControllers;
        
        public ActivatePlateRecognitionLicenseProcessor(ServerCore.LicenseControllerRegistry licenseControllers)
        {
            _licenseControllers = licenseControllers;
        }

        protected override Exception _ValidateRequestSafe(ActivateTrialPlateRecognitionLicenseRequest request)
        {
            // Same plugin type id that PlateRecognitionLicenseInfoProcessor looks up in the
            // registry.
            var pluginTypeId = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");
            Logging.ILicenseController controller;
            if (!_licenseControllers.TryGetController(pluginTypeId, out controller))
            {
                return new LicenseControllerException("License controller for plate recognition was not registered");
            }

            var licenseInfo = new PlateRecognitionPluginLicenseInfo
            {
                LicenseType = request.LicenseType
            };

            // Any exception thrown by the controller is wrapped, with the original kept as the
            // inner exception, instead of propagating.
            try
            {
                controller.ActivateLicense(licenseInfo);
            }
            catch (Exception ex)
            {
                return new LicenseControllerException("Error during activation license", ex);
            }

            // Null is returned only after the controller accepted the license without throwing.
            return null;
        }

        /// <summary>
        /// Left empty because activation already happened in _ValidateRequestSafe.
        /// </summary>
        protected override void ProcessRequestInternal(
            ActivateTrialPlateRecognitionLicenseRequest request)
        {
        }
    }
}
