/*
 * Lists repositories and opens a named record store for a frame source.
 */
using System.Collections.Generic;

namespace ColorTools
{
    public interface IStoreProvider
    {
        IEnumerable<RepositoryInfo> GetItems();

        IRecordStore OpenStore(string name, IFrameSource frameSource);
    }
}
