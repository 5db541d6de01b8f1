/*
 * Gives every type an Identity extension returning BinarySerializer.DeepCopy of the value.
 */
namespace ColorTools
{
    public static class ExtensionBridge
	{
		public static T Identity<T>(this T source)
		{
            return BinarySerializer.DeepCopy<T>(source);
		}
	}
}
