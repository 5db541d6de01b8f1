/*
 * Reports the plate recognition license state for the plate recognition plugin id. The registry
 * lookup picks one of three answers: no registered controller means the module is not installed, a
 * controller without license info means an installed module with no key, and otherwise the
 * controller's info is returned with the key marked installed. HasModuleLicense comes from the
 * server config in every case, whatever the controller says.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using Gardalor.PluginsLicensing;
using System;
using System.Linq;

namespace RequestProcessors
{
    /// <summary>
    /// Выдает информацию о лицензии в распознавании номеров
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    public class PlateRecognitionLicenseInfoProcessor : SingleObjectRequestProcessor<PlateRecognitionLicenseInfoRequest, PlateRecognitionLicenseInfo>
    {
        private readonly ServerCore.LicenseControllerRegistry _licenseControllers;
        private readonly ISingleServerConfigReader _serverConfigReader;

        public PlateRecognitionLicenseInfoProcessor(ServerCore.LicenseControllerRegistry licenseControllers, ISingleServerConfigReader serverConfigReader)
        {
            _licenseControllers = licenseControllers;
            _serverConfigReader = serverConfigReader;
        }

        protected override PlateRecognitionLicenseInfo ProcessAndGetResult(PlateRecognitionLicenseInfoRequest request)
        {
            var pluginTypeId = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");
            Logging.ILicenseController controller;
            bool isRegistered = _licenseControllers.TryGetController(pluginTypeId, out controller);

            // Placeholder license info shared by both answers that have no key: TrialNoHardware,
            // not temporary, zero days left.
            var noHardware = new PlateRecognitionPluginLicenseInfo
            {
                LicenseType = PlateRecognitionLicenseType.TrialNoHardware,
                IsTemporaryKey = false,
                TimeLeftInDays = 0
            };
            // Evaluated before the registration check, so the server config is read even when the
            // module is not installed.
            bool hasModuleLicense = HasPlateRecognitionChannels();

            var notInstalled = new PlateRecognitionLicenseInfo
            {
                PlateRecognitionPluginLicenseInfo = noHardware,
                IsModuleInstalled = false,
                HasModuleLicense = hasModuleLicense,
                IsKeyInstalled = false
            };

            if (!isRegistered)
            {
                return notInstalled;
            }

            PluginLicenseInfo licenseInfo;
            if (!controller.TryGetLicenseInfo(out licenseInfo))
            {
                return new PlateRecognitionLicenseInfo
                {
                    PlateRecognitionPluginLicenseInfo = noHardware,
                    IsModuleInstalled = true,
                    HasModuleLicense = hasModuleLicense,
                    IsKeyInstalled = false
                };
            }

            // The controller's info must be a PlateRecognitionPluginLicenseInfo, otherwise this
            // cast throws InvalidCastException.
            return new PlateRecognitionLicenseInfo
            {
                PlateRecognitionPluginLicenseInfo = (PlateRecognitionPluginLicenseInfo)licenseInfo,
                IsModuleInstalled = true,
                HasModuleLicense = hasModuleLicense,
                IsKeyInstalled = true
            };
        }

        /// <summary>
        /// Reads only the first server of the single-server config, and First throws
        /// InvalidOperationException if the server list is empty. Example: MaxPlateRecognChannels 0
        /// gives false, 4 gives true.
        /// </summary>
        private bool HasPlateRecognitionChannels()
        {
            return _serverConfigReader.TryGetSingleServerConfig().Config.Servers.First().LicParams.MaxPlateRecognChannels >
                   0;
        }
    }
}
