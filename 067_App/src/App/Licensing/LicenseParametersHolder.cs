/*
 * Holds the current license parameters and license information behind plain get/set properties and
 * exposes them through three interfaces, so consumers of each interface can share one instance.
 * Both fields start as new objects, so the getters never return null unless a caller assigns null.
 */
using Gardalor.Config;

namespace App.Licensing
{
    internal class LicenseParametersHolder : ILicenseState, 
        PluginContracts.ILicenseSource, 
        ILicenseParametersReader
    {
        #region Поля

        /// <summary>
        /// Параметры ключа
        /// </summary>
        private LicParams _licenseParameters = new LicParams();

        /// <summary>
        /// Информация о лицензии
        /// </summary>
        private LicenseInformation _licenseInformation = new LicenseInformation();

        #endregion

        #region Свойства

        /// <summary>
        /// The setter replaces the whole object, with no copying or validation.
        /// </summary>
        public LicParams LicenseParameters
        {
            get => this._licenseParameters;
            set => this._licenseParameters = value;
        }

        public LicenseInformation LicenseInformation
        {
            get => this._licenseInformation;
            set => this._licenseInformation = value;
        }

        #endregion
    }
}
