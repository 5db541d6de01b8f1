using System.Linq;

namespace AppServices
{
	public static class Serializer
	{
		/// <summary>The object's public properties as "Name: value" lines (for the logs).</summary>
		public static string ioqME10u1r(object value)
		{
			if (value == null)
				return string.Empty;
			return string.Join("\r\n", value.GetType().GetProperties()
				.Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
				.Select(p => p.Name + ": " + p.GetValue(value)));
		}
	}
}
