/*
 * Resolves a key's ThinningRule by reading its StreamInfo from the IRecordIndex and returning the
 * MediaType value; ThinningDecider consumes this through IFolderLookup.
 */
namespace ArchiveStorage
{
    internal class ThinningRuleResolver: IFolderLookup
    {
        public ThinningRuleResolver(IRecordIndex provider)
        {
            this.provider = provider;
        }

        public ThinningRule LookupFolder(ArchiveKey key)
        {
            StreamInfo info;
            this.provider.TryGetInfo(key, out info);

            return info.MediaType;
        }

        private readonly IRecordIndex provider;
    }
}
