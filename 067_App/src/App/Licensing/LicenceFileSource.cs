using System;
using System.IO;
using AppServices;
using Guardant;
using LicenseHost;

namespace App.Licensing
{
    /// <summary>
    /// Kind of the installed licence file (which protection key it was issued for).
    /// </summary>
    public sealed class LicenceFileKinds
    {
        private static readonly LicenceFileKinds[] Kinds =
        {
            new LicenceFileKinds("Unknown"), new LicenceFileKinds("NetworkHasp"), new LicenceFileKinds("HaspNew"),
            new LicenceFileKinds("Guardant"), new LicenceFileKinds("HaspSmall"), new LicenceFileKinds("HaspBig")
        };

        private readonly string _name;

        private LicenceFileKinds(string name)
        {
            _name = name;
        }

        /// <summary>No licence, or one that cannot be read.</summary>
        public static LicenceFileKinds CdcJ0IoUiN6() => Kinds[0];
        /// <summary>Network HASP licence.</summary>
        public static LicenceFileKinds MxCJ081NXuh() => Kinds[1];
        /// <summary>New HASP licence.</summary>
        public static LicenceFileKinds PI8J018KL4B() => Kinds[2];
        /// <summary>Guardant licence.</summary>
        public static LicenceFileKinds pXmJ0LkghCT() => Kinds[3];
        /// <summary>Old HASP licence, small key.</summary>
        public static LicenceFileKinds cpTJ0b3c8FX() => Kinds[4];
        /// <summary>Old HASP licence, big key.</summary>
        public static LicenceFileKinds b7ZJ0cPpLoM() => Kinds[5];

        internal static LicenceFileKinds FromIndex(int index)
        {
            return index > 0 && index < Kinds.Length ? Kinds[index] : Kinds[0];
        }

        public override string ToString() => _name;
    }

    /// <summary>
    /// What the licence file says: the key it was issued for and its kind.
    /// </summary>
    public class LicenceFileInfo
    {
        private readonly ulong _keyId;
        private readonly LicenceFileKinds _kind;

        public LicenceFileInfo(ulong keyId, LicenceFileKinds kind)
        {
            _keyId = keyId;
            _kind = kind ?? LicenceFileKinds.CdcJ0IoUiN6();
        }

        /// <summary>Id of the key the licence was issued for.</summary>
        public ulong vR5J0Bla8J2() => _keyId;

        /// <summary>Kind of the licence.</summary>
        public LicenceFileKinds oKNJ0u5ix3B() => _kind;
    }

    /// <summary>
    /// Reads the installed licence file (License.lic in the config directory unless FilePath is
    /// set). Its body is encrypted with the protection key's cipher, so it is read through the
    /// key: with no key, or a file that cannot be decrypted, the licence is of Unknown kind.
    /// Decrypted, the body starts with the kind (Int32) and the key id (UInt64).
    /// </summary>
    public class LicenceFileSource : ILicenseSource
    {
        public static string FilePath;

        public static string GetFilePath()
        {
            return FilePath ?? Path.Combine(ServerPaths.GetConfigDirectory(), "License.lic");
        }

        public LicenceFileInfo GetLicense()
        {
            var unknown = new LicenceFileInfo(0, LicenceFileKinds.CdcJ0IoUiN6());
            var path = GetFilePath();
            if (!File.Exists(path))
                return unknown;

            var body = File.ReadAllBytes(path);
            if (body.Length < 12)
                return unknown;

            var result = Decrypt(body);
            if (result != GrdE.OK)
            {
                ServiceHub.tVbRvDa778($"The licence file {path} cannot be decrypted ({result}); the licence is unknown.");
                return unknown;
            }

            return new LicenceFileInfo(BitConverter.ToUInt64(body, 4), LicenceFileKinds.FromIndex(BitConverter.ToInt32(body, 0)));
        }

        private static GrdE Decrypt(byte[] body)
        {
            var handle = GrdApi.GrdCreateHandle(GrdCHM.GrdCHM_UsbNet);
            try
            {
                if (handle.Address == IntPtr.Zero)
                    return GrdE.NotInitialized;
                var result = GrdApi.GrdLogin(handle, 0, 0);
                if (result != GrdE.OK)
                    return result;
                return GrdApi.GrdCrypt(handle, GrdAlgNum.GSII64, body, GrdAM.CFB + GrdAM.Decrypt, new byte[8]);
            }
            finally
            {
                GrdApi.GrdCloseHandle(handle);
            }
        }
    }
}
