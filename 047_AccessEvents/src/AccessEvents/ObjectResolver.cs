/*
 * Turns a stored value into a T. A value that is already a T is returned as is. Null, an empty
 * string or any other non-string gives new T(). Other text goes to the plugin's settings reader,
 * so Initialize must have run first.
 */
using PluginContracts;

namespace AccessEvents;

public class ObjectResolver
{
    public static T ResolveInstance<T>(object value) where T : class, new()
    {
        if (value is T result)
        {
            return result;
        }

        string text = value as string;
        if (string.IsNullOrEmpty(text))
        {
            return new T();
        }

        return IntegrationPlugin.GetSerializer().Deserialize<T>(text);
    }
}
