namespace InteractiveSearch.Common
{
    /// <summary>
    /// Index format version; value 1 is not defined.
    /// </summary>
    internal enum McIndexVersion
    {
        VerOld = 0,
        NnIndex = 2
    }
}
