namespace Gardalor.ClientServer.LicenseInstall
{
    public enum LicenseKeyTypes
    {
        GuardantUsb,
        Hasp,
        HaspNetwork
    }

    public enum LicenseKeyVendor
    {
        Guardant,
        Aladdin
    }

    /// <summary>
    /// A protection key found on this machine or its network, as listed to the client.
    /// </summary>
    public class LicenseKeyInfo
    {
        public LicenseKeyInfo(LicenseKeyTypes type, string id, bool hasUpdate)
            : this(type, id, hasUpdate, string.Empty, LicenseKeyVendor.Guardant, false, false)
        {
        }

        public LicenseKeyInfo(LicenseKeyTypes type, string id, bool hasUpdate, string updateInfo,
            LicenseKeyVendor vendor, bool isMixLicenseType, bool isExpress)
        {
            Type = type;
            Id = id;
            HasUpdate = hasUpdate;
            UpdateInfo = updateInfo;
            Vendor = vendor;
            IsMixLicenseType = isMixLicenseType;
            IsExpress = isExpress;
        }

        public LicenseKeyTypes Type { get; }
        public string Id { get; }
        public bool HasUpdate { get; }
        public string UpdateInfo { get; }
        public LicenseKeyVendor Vendor { get; }
        public bool IsMixLicenseType { get; }
        public bool IsExpress { get; }
    }
}
