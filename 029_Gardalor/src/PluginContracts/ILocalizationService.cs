namespace Localization
{
    /// <summary>
    /// The host's localisation, handed to plug-ins through their host.
    /// </summary>
    public interface ILocalizationService
    {
        ILocalizationContext CreateContext(string name);
    }
}
