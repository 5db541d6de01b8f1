/*
 * Picks the protection module for the host from the kind of the installed licence file and whether
 * its key can be reached. BuildProtectionStatus maps the licence kind to a ProtectionBranch,
 * checks the key for that branch, logs both results, and asks ProtectionBranchRegistry for the
 * matching module. If the check fails, it falls back to the Unknown module. Detection and the key
 * check each read the licence again through LicenceFileSource.GetLicense.
 */
using Gardalor;
using PluginContracts;
using App.Licensing;
using LicenseHost;
using ServerCore.Protection;
using System;
using System.Threading;

namespace App.Licensing
{
    internal class ProtectionBranchDetector
    {
        private readonly LicenceFileSource _licenceFileSource;
        private readonly HaspKeyManager _haspKeyManager = new HaspKeyManager();
        public ProtectionBranchDetector()
        {
            _licenceFileSource = new LicenceFileSource();
        }

        public ProtectionProvider BuildProtectionStatus()
        {
            var builder = new ProtectionBranchRegistry();

            var type = DetectProtectionBranch();
            // Unknown always fails this check, so an Unknown branch and an unavailable key both
            // lead to the same Unknown module.
            var keyExists = IsKeyAvailable(type);
            HRZZwMJVoybbttf54KUm.ODhJVWiU5Iu().VeK570Na9GU($"ProtectionBranch: {type}, key availability {keyExists}");

            if (!keyExists)
            { return builder.GetModule(ProtectionBranch.Unknown); }

            return builder.GetModule(type);
        }

        private bool IsKeyAvailable(ProtectionBranch type)
        {
            var keyFromFile = _licenceFileSource.GetLicense();
            switch (type)
            {
                case ProtectionBranch.Unknown:
                    return false;
                case ProtectionBranch.Guardant:
                    // Guardant is reported available without probing any key.
                    return true;
                case ProtectionBranch.HaspOld:
                case ProtectionBranch.HaspNew:
                case ProtectionBranch.NetworkHasp:
                    return TryLoginHasp(keyFromFile);
            }

            return false;
        }

        /// <summary>
        /// Проверка ключа HASP при входе
        /// </summary>
        /// <param name="currentKey">ключ</param>
        /// <returns>флаг входа</returns>
        private bool TryLoginHasp(LicenceFileInfo currentKey)
        {
            // Makes up to 30 attempts one second apart, so a key that never answers costs about 30
            // seconds. Success returns true at once and KeyExpired returns false at once; any
            // other status retries.
            for (int i = 0; i < 30; ++i)
            {
                KeyLoginStatus loginStatus = _haspKeyManager.CheckLoginStatus(currentKey.vR5J0Bla8J2());
                if (loginStatus == KeyLoginStatus.Success)
                    return true;

                if (loginStatus == KeyLoginStatus.KeyExpired)
                    return false;

                Thread.Sleep(1000);
            }

            return false;
        }

        /// <summary>
        /// Определить тип защиты, соответствующий установленному лицензионному ключу
        /// </summary>
        /// <returns></returns>
        private ProtectionBranch DetectProtectionBranch()
        {
            try
            {
                var currentKey = _licenceFileSource.GetLicense();
                HRZZwMJVoybbttf54KUm.ODhJVWiU5Iu()
                    .VeK570Na9GU($"LicenceFileInfo {currentKey.vR5J0Bla8J2()} {currentKey.oKNJ0u5ix3B()}");
                // Kinds are compared in order and the first match wins. A kind that matches none
                // of them, or an exception while reading the licence, gives Unknown.
                if (currentKey.oKNJ0u5ix3B() == LicenceFileKinds.CdcJ0IoUiN6())
                {
                    return ProtectionBranch.Unknown;
                }

                if (currentKey.oKNJ0u5ix3B() == LicenceFileKinds.MxCJ081NXuh())
                {
                    return ProtectionBranch.NetworkHasp;
                }

                if (currentKey.oKNJ0u5ix3B() == LicenceFileKinds.PI8J018KL4B())
                {
                    return ProtectionBranch.HaspNew;
                }

                if (currentKey.oKNJ0u5ix3B() == LicenceFileKinds.pXmJ0LkghCT())
                {
                    return ProtectionBranch.Guardant;
                }

                // Two different licence kinds both map to HaspOld.
                if (currentKey.oKNJ0u5ix3B() == LicenceFileKinds.cpTJ0b3c8FX() ||
                    currentKey.oKNJ0u5ix3B() == LicenceFileKinds.b7ZJ0cPpLoM())
                {
                    return ProtectionBranch.HaspOld;
                }

                return ProtectionBranch.Unknown;
            }
            catch (Exception e)
            {
                HRZZwMJVoybbttf54KUm.ODhJVWiU5Iu().f9y57Vlv7Ml(e, "Error while determine protection branch");
                return ProtectionBranch.Unknown;
            }
        }

    }
}
