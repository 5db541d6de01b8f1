namespace FaceStorage
{
    /// <typeparam name="TEntry">Тип, по которому осуществляется поиск</typeparam>
    internal interface IRecordFilter<in TEntry>
    {
        /// <summary>
        /// True when the entry passes; contravariant so a filter over a base type can serve a
        /// derived one.
        /// </summary>
        bool Matches2(TEntry entry);
    }
}
