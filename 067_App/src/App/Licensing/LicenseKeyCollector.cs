/*
 * Gathers license key records into one list from a HaspKeySource, built from the given
 * ILicenseValidator, and a SoftwareKeySource. CollectKeys appends the HASP keys first, then the
 * software keys fetched with false, and, when needUpdates is set, a second software fetch with
 * true. Entries are appended as returned, with no removal of duplicates.
 */
using System.Collections.Generic;

using Gardalor.ClientServer.LicenseInstall;

namespace App.Licensing
{
    /// <summary>
    /// Загрузка ключей 
    /// </summary>
    internal class LicenseKeyCollector
    {
        #region Поля

        private readonly HaspKeySource _diskLicenseKeyLoader;

        private readonly SoftwareKeySource _licenseKeyDownloader = new SoftwareKeySource();

        #endregion

        #region Конструкторы

        public LicenseKeyCollector(ILicenseValidator externalStorageGetter)
        {
            _diskLicenseKeyLoader = new HaspKeySource(externalStorageGetter);
        }

        #endregion
        #region Методы

        /// <summary>
        /// Получить ключи
        /// </summary>
        /// <param name="needUpdates">Выполнить проверку обновлений</param>
        /// <returns></returns>
        public List<LicenseKeyInfo> CollectKeys(bool needUpdates)
        {
            var licenseKeyInfos = new List<LicenseKeyInfo>();
            var keysFromDisk = _diskLicenseKeyLoader.GetLicenseKeys();
            licenseKeyInfos.AddRange(keysFromDisk);

            var keysFromProt = _licenseKeyDownloader.GetLicenseKeys(false);
            licenseKeyInfos.AddRange(keysFromProt);

            if (needUpdates)
            {
                // This second call runs only when needUpdates is true; its results come after all
                // other entries.
                var updatesFromProt = _licenseKeyDownloader.GetLicenseKeys(true);
                licenseKeyInfos.AddRange(updatesFromProt);
            }

            return licenseKeyInfos;
        }

        #endregion
    }
}
