using System;
using System.Collections.Generic;
using Gardalor.Config;
using Guardant;
using ktgixxJi60BKeNuMwdgC;

namespace App.Secrets
{
    /// <summary>
    /// Access to the Guardant key: open a handle, log in, read its value cells, and run its
    /// block cipher. Everything goes through the key; without one, nothing opens or decrypts.
    /// </summary>
    internal class BlockCipher
    {
        private readonly LicenseStore _store;
        private uint _handle;

        public BlockCipher(LicenseStore store)
        {
            _store = store;
        }

        /// <summary>Opens a key handle; 0 when none can be made.</summary>
        public uint Open()
        {
            var handle = GrdApi.GrdCreateHandle(GrdCHM.GrdCHM_UsbNet);
            if (handle.Address == IntPtr.Zero)
                return 0;
            _handle = _store.Add(handle);
            return _handle;
        }

        public bool Login(uint handle)
        {
            var key = _store.Get(handle);
            return key != null && GrdApi.GrdLogin(key, 0, 0) == GrdE.OK;
        }

        /// <summary>Reads the value cell at index; hasValue is false when the cell cannot be read.</summary>
        public int ReadValue(int index, out bool hasValue)
        {
            var data = new byte[4];
            var key = _store.Get(_handle);
            hasValue = key != null && GrdApi.GrdRead(key, (uint)index * 4, 4, data) == GrdE.OK;
            return hasValue ? BitConverter.ToInt32(data, 0) : 0;
        }

        public void Close()
        {
            var key = _store.Remove(_handle);
            if (key != null)
                GrdApi.GrdCloseHandle(key);
            _handle = 0;
        }

        /// <summary>Whether the key behind the handle still answers a login.</summary>
        public static bool Pupf5W7aasf(object keyHandle)
        {
            return keyHandle is Handle key && GrdApi.GrdLogin(key, 0, 0) == GrdE.OK;
        }

        /// <summary>Encrypts or decrypts data in place with the key's cipher; throws when the key refuses.</summary>
        public static void sCdf5OUuSMX(Handle keyHandle, uint algorithm, byte[] data, uint mode, byte[] iv)
        {
            var result = GrdApi.GrdCrypt(keyHandle, algorithm, data, mode, iv);
            if (result != GrdE.OK)
                throw new ServerCore.ServerCoreException("Key cipher " + result);
        }
    }

    /// <summary>
    /// Builds the licence parameters from the values read from the key, in the query's cell order.
    /// A value the key does not hold leaves its parameter at nothing allowed.
    /// </summary>
    internal class LicenseParamsBuilder
    {
        private readonly LicenseQuery _query;

        public LicenseParamsBuilder(LicenseQuery query)
        {
            _query = query;
        }

        public LicParams Build(List<int> values)
        {
            var parameters = new LicParams();
            for (int i = 0; i < values.Count && i < _query.Fields.Count; i++)
            {
                var value = values[i];
                switch (_query.Fields[i])
                {
                    case LicenseQuery.Field.ProductEdition:
                        parameters.ProductEdition = Enum.IsDefined(typeof(ProductEditions), value) ? (ProductEditions)value : ProductEditions.Unknown;
                        break;
                    case LicenseQuery.Field.MaxCameras: parameters.MaxCameras = value; break;
                    case LicenseQuery.Field.MaxClients: parameters.MaxClients = value; break;
                    case LicenseQuery.Field.MaxSoundChannels: parameters.MaxSoundChannels = value; break;
                    case LicenseQuery.Field.MaxPTZChannels: parameters.MaxPTZChannels = value; break;
                    case LicenseQuery.Field.MaxPlateRecognChannels: parameters.MaxPlateRecognChannels = value; break;
                    case LicenseQuery.Field.MaxAutoMarshalChannels: parameters.MaxAutoMarshalChannels = value; break;
                    case LicenseQuery.Field.MaxPeopleCntChannels: parameters.MaxPeopleCntChannels = value; break;
                    case LicenseQuery.Field.MaxReservedChannels: parameters.MaxReservedChannels = value; break;
                    case LicenseQuery.Field.MaxClusterSM: parameters.MaxClusterSM = value; break;
                }
            }
            return parameters;
        }
    }
}
