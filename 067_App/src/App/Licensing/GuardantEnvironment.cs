/*
 * Starts the Guardant key environment once, at construction, in USB-and-network find mode, and
 * reports through IsValid whether that start succeeded. The constructor sets up the logger, runs
 * InitializeEnvironment, then hands ReleaseEnvironment to shutdownNotifier.SHA5Mf0pYo7.
 * ReleaseEnvironment clears the flag before calling GrdCleanup, so IsValid turns false even if
 * cleanup throws. HaspKeySource asks its ILicenseValidator's IsValid before it opens any Guardant
 * handle.
 */
using Guardant;
using PluginContracts;
using LicenseHost;

namespace App.Licensing
{
    public class GuardantEnvironment : ILicenseValidator, PluginContracts.ILicenseSource
    {
        /// <summary>Флаг, инициализации окружения</summary>
        private bool _isInitialized;

        /// <summary>
        /// Логирование
        /// </summary>
        private readonly Logger _logger;

        public GuardantEnvironment(Pn4Q1LVwr5ZwpjdXt6d shutdownNotifier)
        {
            _logger = ServiceHub.d0TR5lCTKu();
            InitializeEnvironment();
            shutdownNotifier.SHA5Mf0pYo7(ReleaseEnvironment);
        }

        public bool IsValid()
        {
            return _isInitialized;
        }

        /// <summary>
        /// Инициализация окружения защиты guardant
        /// </summary>
        private void InitializeEnvironment()
        {
            try
            {
                var grdResult = GrdApi.GrdStartup(GrdFMR.GrdFMR_UsbNet);
                // AlreadyStarted counts as success, so a repeated start in the same process still
                // leaves the flag true; any other result code leaves it false and is logged.
                _isInitialized = grdResult == GrdE.OK || grdResult == GrdE.AlreadyStarted;
                if (!_isInitialized)
                {
                    _logger.VeK570Na9GU($"Key environment is not initialized {grdResult}." +
                                                                       "Check the driver.");
                }
            }
            catch (System.Exception ex)
            {
                // If GrdStartup throws, the assignment above never runs and _isInitialized stays
                // false, so IsValid reports failure instead of the constructor throwing.
                _logger.f9y57Vlv7Ml(ex, "Error when initializing the environment.initnitnitniseExeex");
            }
        }

        /// <summary>
        /// Освобождение провайдера защиты
        /// </summary>
        private void ReleaseEnvironment()
        {
            _isInitialized = false;
            try
            {
                var grdResult = GrdApi.GrdCleanup();
                _logger.VeK570Na9GU($"Environment Deinitialized {grdResult}. rerelelease");
            }
            catch (System.Exception ex)
            {
                _logger.f9y57Vlv7Ml(ex, "Error during the dannitialization of the environment.reereleleaseExeex");
            }
        }
    }
}
