/*
 * Process-wide singleton, created lazily under a lock, that keeps one face index per string key.
 * GetOrCreate asks the engine for an index only on the first request for a key; later calls return
 * the stored index and ignore the engine passed in.
 */
namespace FaceStorage
{
	using System.Collections.Generic;

	class ResourceCache
	{
		static readonly object InstanceLock = new object();
		static ResourceCache _instance;

		[System.Runtime.CompilerServices.SpecialName]
		public static ResourceCache GetInstance()
		{
			lock (InstanceLock)
				return _instance ?? (_instance = new ResourceCache());
		}
		readonly object _syncRoot = new object();
		readonly Dictionary<string, IFaceIndex> _indexes = new Dictionary<string, IFaceIndex>();

		ResourceCache() {}

		public IFaceIndex GetOrCreate(string key, IFaceRecognitionEngine engine)
		{
			lock (_syncRoot)
			{
				if (_indexes.ContainsKey(key))
				{
					return _indexes[key];
				}

				var index = engine.GetFaceIndex();
				_indexes[key] = index;

				return _indexes[key];
			}
		}
	}
}
