namespace Localization
{
    /// <summary>
    /// Texts of one plug-in, looked up by key.
    /// </summary>
    public interface ILocalizationContext
    {
        string Name { get; }

        string GetString(string key);
    }
}
