/*
 * Keeps one StreamDumper per string key in a process-wide concurrent dictionary, and can dispose
 * and clear all of them at once.
 */
using System;
using System.Collections.Concurrent;

namespace Mp4Boxes
{
	public static class InstanceCache2
	{
		private static readonly ConcurrentDictionary<string, StreamDumper> Objects = new ConcurrentDictionary<string, StreamDumper>();

		public static T GetOrAdd<T>(string key, Func<T> item) where T : StreamDumper
		{
			StreamDumper result = null;
			var success = false;

			// If another thread adds the key first, TryAdd fails, the new instance is disposed and
			// the loop reads the stored one, so every caller gets the same instance.
			while (!success)
			{
				success = Objects.TryGetValue(key, out result);

				if (!success)
				{
					result = item();

					if (!Objects.TryAdd(key, result))
					{
						result.Dispose();
					}
				}
			}

			// The cast throws if the key already holds a dumper of another type.
			return (T) result;
		}

		public static void DisposeAll()
		{
			foreach (var item in Objects.Values)
			{
				item.Dispose();
			}

			Objects.Clear();
		}
	}
}
