using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Gardalor.Util
{
	/// <summary>Binary serialization of [Serializable] objects to and from bytes.</summary>
	public static class SerializationHelper
	{
		// A type marked [TypeForwardedFrom(name)] is written under that older assembly name (ArchiveTypes:
		// "Common"); the reader finds it in the assembly that holds it now.
		private static readonly ILookup<string, Assembly> ForwardedFrom = ForwardedFromNames();

		static SerializationHelper()
		{
			AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => ForwardedFrom[new AssemblyName(args.Name).Name].FirstOrDefault();
		}

		private static ILookup<string, Assembly> ForwardedFromNames()
		{
			Type[] types;
			try
			{
				types = typeof(SerializationHelper).Assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				types = e.Types.Where(t => t != null).ToArray();
			}
			return types.Select(t => t.GetCustomAttribute<TypeForwardedFromAttribute>()).Where(a => a != null)
				.ToLookup(a => new AssemblyName(a.AssemblyFullName).Name, a => typeof(SerializationHelper).Assembly);
		}

		public static byte[] Serialize(object obj)
		{
			using (var stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, obj);
				return stream.ToArray();
			}
		}

		public static object Deserialize(byte[] data)
		{
			using (var stream = new MemoryStream(data))
				return new BinaryFormatter().Deserialize(stream);
		}

		public static void Serialize(Stream stream, object obj)
		{
			new BinaryFormatter().Serialize(stream, obj);
		}

		/// <summary>The object of the bytes, its types looked up through the binder.</summary>
		public static object Deserialize(byte[] data, SerializationBinder binder)
		{
			using (var stream = new MemoryStream(data))
				return new BinaryFormatter { Binder = binder }.Deserialize(stream);
		}

		public static T Deserialize<T>(Stream stream) where T : class
		{
			return new BinaryFormatter().Deserialize(stream) as T;
		}

		public static byte[] TrySerialize(object value)
		{
			return Serialize(value);
		}

		/// <summary>The object Base64 text holds, or null when it holds none.</summary>
		public static object TryDeserializeBase64(string text)
		{
			try
			{
				return Deserialize(Convert.FromBase64String(text));
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
