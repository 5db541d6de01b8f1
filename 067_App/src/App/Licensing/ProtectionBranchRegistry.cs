/*
 * Maps each ProtectionBranch to a protection provider that ProtectionProviderFactory creates once
 * in the constructor. GetModule calls GetTypes<ProtectionCheckStage>() on every registered
 * provider and then returns the one for the requested branch.
 */
using System.Collections.Generic;

using ServerCore.Protection;

namespace App.Licensing
{
    /// <summary>
    /// Загрузчик защиты
    /// </summary>
    internal class ProtectionBranchRegistry
    {
        #region Поля

        /// <summary>
        /// Словарь защиты по ветвям
        /// </summary>
        private readonly Dictionary<ProtectionBranch, LicenseHost.ProtectionProvider> _loadersByBranch = new Dictionary<ProtectionBranch, LicenseHost.ProtectionProvider>();

        #endregion
        #region Конструкторы

        public ProtectionBranchRegistry()
        {
            // The dictionary is filled only here; later calls only read it.
            this.InitLoaders();
        }

        #endregion
        #region Методы

        /// <summary>
        /// Получить метод загрузки ключа
        /// </summary>
        /// <param name="branch">Ветка защиты</param>
        /// <returns></returns>
        public LicenseHost.ProtectionProvider GetModule(ProtectionBranch branch)
        {
            // Every provider is refreshed on each lookup, not just the requested one, so the work
            // grows with the number of registered branches.
            RefreshLoaders();
            // A branch not added in InitLoaders makes the indexer throw KeyNotFoundException; five
            // branches are registered.
            return _loadersByBranch[branch];
        }

        /// <summary>
        /// Обновить загрузчики до текущих
        /// </summary>
        private void RefreshLoaders()
        {
            foreach (var loader in _loadersByBranch)
            {
                // The returned types are discarded; the call is made only for its effect on the
                // provider.
                loader.Value.GetTypes<LicenseHost.ProtectionCheckStage>();
            }
        }

        /// <summary>
        /// Инициализация загрузчиков
        /// </summary>
        private void InitLoaders()
        {
            // Dictionary.Add throws on a duplicate key, so each branch can be registered once.
            _loadersByBranch.Add(ProtectionBranch.Unknown, LicenseHost.ProtectionProviderFactory.GetLicense());
            _loadersByBranch.Add(ProtectionBranch.Guardant, LicenseHost.ProtectionProviderFactory.GetGuardantLicense());
            _loadersByBranch.Add(ProtectionBranch.HaspOld, LicenseHost.ProtectionProviderFactory.GetOldHaspLicense());
            _loadersByBranch.Add(ProtectionBranch.HaspNew, LicenseHost.ProtectionProviderFactory.GetNewHaspLicense());
            _loadersByBranch.Add(ProtectionBranch.NetworkHasp, LicenseHost.ProtectionProviderFactory.GetNetworkLicense());
        }
        #endregion
    }
}
