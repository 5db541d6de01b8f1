namespace InteractiveSearch.Common
{
    /// <summary>
    /// Index format version; value 1 is not defined.
    /// </summary>
    internal enum McIndexVersion
    {
        VerOld = 0,
        NnIndex = 2,
        // The version written now, and the one whose data carries no signature.
        Value = NnIndex,
        Version3_0_0 = VerOld
    }
}
