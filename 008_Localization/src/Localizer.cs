/// <summary>
/// The text store under the name that the generated plug-in and client string classes call.
/// </summary>
public static class Localizer
{
    public static Localization.LocalizationStore GetInstance() => Localization.LocalizationStore.GetInstance();
}
