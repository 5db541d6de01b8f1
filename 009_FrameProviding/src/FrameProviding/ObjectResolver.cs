/*
 * Returns the value as is if it is already a TSettings. Otherwise it returns a new default unless
 * the value is a non-empty string, which it deserializes through the plugin's static object store.
 */
namespace FrameProviding
{
    public class ObjectResolver
    {
        public static TSettings ResolveObject<TSettings>(object value)
            where TSettings : class, new()
        {
            if (value is TSettings item)
            {
                return item;
            }

            if (!(value is string settingsString) || string.IsNullOrEmpty(settingsString))
            {
                return new TSettings();
            }
            return CommonIntegrationPlugin.GetObjectStore()
                .Deserialize<TSettings>(settingsString);
        }
    }
}
