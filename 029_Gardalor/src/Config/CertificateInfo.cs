using System;

namespace ServerCore
{
    /// <summary>What a certificate says: its name (subject), issuer and validity.</summary>
    [Serializable]
    public class CertificateInfo
    {
        public string Name { get; set; }
        public string Issuer { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
    }
}
