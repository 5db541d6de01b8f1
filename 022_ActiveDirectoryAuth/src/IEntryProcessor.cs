/*
 * Declares per-index entry operations (processing an entry from a name/value pair, removing one
 * and selecting one) on top of the inherited contracts.
 */
namespace ActiveDirectoryAuth
{
    using m7PtxAxH3O98Jrwsbct;

    public interface IEntryProcessor : WMsx1MrsZCsESXugK9P, PluginContracts.IDbPasswordProvider, iwEoHSrt9dbrgkW8sqd
    {
        void ProcessEntry(int index, NameValuePair entry);

        void RemoveEntry(int index);

        void SelectEntry(int index);
    }
}
