/*
 * Holds a license's validity flag, header, payload and checksum in readonly fields; the
 * constructor stores the given arrays as references, not copies.
 */
namespace App.Secrets
{
    internal class LicenseBlob
    {
        public readonly bool IsValid ;
        public readonly byte[] Header ;
        public readonly byte[] Payload ;
        public readonly byte[] Checksum ;

        public LicenseBlob ( bool isValid, byte [ ] header, byte [ ] payload, byte [ ] checksum)
        {
            IsValid = isValid;
            Header = header;
            Payload = payload;
            Checksum = checksum;
        }
    }
}
