namespace ColorTools
{
    /// <summary>
    /// The key of a stored record; keys compare by value (see EntityKey, RecordKey).
    /// </summary>
    public interface IEntityKey
    {
    }
}
