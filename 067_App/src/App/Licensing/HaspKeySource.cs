/*
 * Lists the Guardant keys found locally or over the network as LicenseKeyInfo entries of type
 * GuardantUsb, each identified by its id in hexadecimal. GetLicenseKeys wraps FindKeyIds, which
 * returns nothing unless the injected ILicenseValidator reports a started environment. FindKeyIds
 * then opens a handle, sets access codes and find mode, and enumerates keys, and the handle is
 * closed in every path once it exists. An exception is logged through ServiceHub.ExmRWlpQOA and
 * the list built so far is returned.
 */
using System.Collections.Generic;
using Gardalor.ClientServer.LicenseInstall;
using Guardant;
using LicenseHost;

namespace App.Licensing
{
    internal class HaspKeySource
    {
        private const uint PublicAccessCode = 0u;
        private const uint PrivateReadAccessCode = 0u;

        /// <see cref="GuardantEnvironment"/>
        private readonly ILicenseValidator _licenseValidator;

        /// <summary>
        /// Конструктор класса <see cref="HaspKeySource"/>.
        /// </summary>
        /// <param name="provider">Ссылка на провайдер.</param>
        public HaspKeySource(ILicenseValidator provider)
        {
            _licenseValidator = provider;
        }

        /// <summary>
        /// Получение списка ключей Guardant.
        /// </summary>
        /// <returns>Список доступных ключей.</returns>
        public List<LicenseKeyInfo> GetLicenseKeys()
        {
            var availableKeys = new List<LicenseKeyInfo>();

            try
            {
                var ids = FindKeyIds();
                foreach (var id in ids)
                {
                    // Example: id 305419896 becomes "12345678", which is uppercase hex with no
                    // prefix and no leading zeros.
                    var idHex = id.ToString("X");
                    var osdKeyInfo = new LicenseKeyInfo(LicenseKeyTypes.GuardantUsb, idHex, false);
                    availableKeys.Add(osdKeyInfo);
                }
            }
            catch (System.Exception ex)
            {
                ServiceHub.ExmRWlpQOA(ex, "Could not get a list of available USB keys.");
            }
            return availableKeys;
        }

        private List<uint> FindKeyIds()
        {
            uint lpId = default;
            FindInfo findInfo = default;
            var ids = new List<uint>();

            if (!_licenseValidator.IsValid())
                return ids;

            var grdHandle = GrdApi.GrdCreateHandle(GrdCHM.GrdCHM_UsbNet);

            try
            {
                // A zero native address means no handle was made; returning here still runs the
                // finally block.
                if (grdHandle.Address.ToString() == "0")
                    return ids;

                if (GrdApi.GrdSetAccessCodes(grdHandle, PublicAccessCode, PrivateReadAccessCode) != GrdE.OK)
                    return ids;

                if (GrdApi.GrdSetFindMode(grdHandle, GrdFMR.GrdFMR_UsbNet, GrdFM.GrdFM_Auto, 0, 0, 0, 0, 0,
                        GrdDT.GrdDT_Auto, GrdFMM.GrdFMM_OnlyRLM, GrdFMI.GrdFMI_AllLocalKeys) != GrdE.OK)
                {
                    return ids;
                }

                var first = true;
                // The first call asks for GrdF_First and every later call asks for GrdF_Next. The
                // loop stops at the first result other than OK, so ids holds each key found, in
                // order, or none.
                while (GrdApi.GrdFind(grdHandle, first ? GrdF.GrdF_First : GrdF.GrdF_Next, ref lpId, ref findInfo) ==
                       GrdE.OK)
                {
                    first = false;
                    ids.Add(lpId);
                }
            }
            finally
            {
                GrdApi.GrdCloseHandle(grdHandle);
            }

            return ids;
        }
    }
}
