/*
 * Provides a keyed cache in which a reader blocks until some thread stores a non-null value for
 * its key, or until a timeout passes. Each key maps to a ValueSignal pairing the value with a
 * manual-reset event. KeyedWaitCache creates signals on demand under one lock, but waits outside
 * that lock so writers are not held up. StreamKey is a key with value equality, and
 * GlobalCacheHolder keeps one shared cache per key and value type pair.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;

using Gardalor;
using Basic.Exceptions;
using Basic;
using Basic.Deprecated;
using SharedDictionaryKeyFieldType = Basic.Deprecated.SharedPlace.SharedDictionaryKeyFieldType;

namespace Mp4Boxes
{
	[Obsolete("Устарело от 01.10.2014. Следует использовать SubStream для расшаривания ресурсов между различными контроллерами и другими сущностями")]
	public class KeyedWaitCache<TKey, TValue> where TValue : class
	{
		#region NewRegion

		protected readonly Dictionary<TKey, ValueSignal<TValue>> entries;

		protected readonly object syncLock = new object();

		public KeyedWaitCache()
		{
			entries = new Dictionary<TKey, ValueSignal<TValue>>();
		}

		public virtual TValue this[TKey key]
		{
			get
			{
				// Waits at most 15000 ms; after a timeout it returns whatever the signal holds,
				// which is null if nothing was stored.
				return GetWithTimeout(key, 15000);
			}
			set
			{
				SetValue(key, value);
			}
		}

		public TValue GetWithTimeout(TKey key, int timeout = 15000)
		{
			try
			{
				ValueSignal<TValue> signal;
				lock (syncLock)
				{
					EnsureEntry(key);
					signal = entries[key];
				}
				if (signal != null)
				{
					// The wait's result is ignored, so both a timeout and a set event fall through
					// to reading the current value.
					signal.ReadyEvent.WaitOne(timeout);
					return signal.GetValue();
				}
				return default(TValue);
			}
			catch (ThreadAbortException)
			{
				throw;
			}
			catch (ThreadInterruptedException)
			{
				throw;
			}
			catch (Exception exception)
			{
				// Any other failure is logged under a fixed identifier and returned as a missing
				// value; abort and interrupt exceptions are rethrown above.
				LogHelper.LogError(exception, "{BF10C80B-9EA1-4C4C-9069-ECFF6D595461}");
				return default(TValue);
			}
		}

		public void SetValue(TKey key, TValue value)
		{
			lock (syncLock)
			{
				EnsureEntry(key);
				entries[key].SetValue(value);
			}
		}

		public void RemoveEntry(TKey key)
		{
			lock (syncLock)
			{
				// The key stays, holding a null signal, instead of being removed; the next get or
				// set goes through EnsureEntry and installs a fresh, unset signal.
				entries[key] = null;
			}
		}

		protected void EnsureEntry(TKey key)
		{
			if (!entries.ContainsKey(key))
			{
				entries.Add(key, new ValueSignal<TValue>());
			}
			else if (entries[key] == null)
			{
				entries[key] = new ValueSignal<TValue>();
			}
		}

		#endregion NewRegion
	}

	[Obsolete("Устарело от 01.10.2014. Следует использовать SubStream для расшаривания ресурсов между различными контроллерами и другими сущностями")]
	public class ValueSignal<T> where T : class
	{
		#region NewRegion

		private T value;

		private readonly object syncLock = new object();

		private readonly System.Threading.ManualResetEvent readyEvent = new System.Threading.ManualResetEvent(false);

		public System.Threading.ManualResetEvent ReadyEvent
		{
			get { return readyEvent; }
		}

		public T GetValue()
		{
			lock (syncLock)
			{
				return value;
			}
		}

		public void SetValue(T newValue)
		{
			lock (syncLock)
			{
				value = newValue;
				if (value != null)
				{
					// The manual-reset event stays set, so every later reader returns at once
					// until null is stored again.
					readyEvent.Set();
				}
				else
				{
					readyEvent.Reset();
				}
			}
		}

		#endregion NewRegion
	}

	[Obsolete("Устарело от 01.10.2014. Следует использовать SubStream для расшаривания ресурсов между различными контроллерами и другими сущностями")]
	public class StreamKey
	{
		#region NewRegion

		public readonly Guid ChannelId;

		public readonly StreamTypes StreamType;

		public readonly string Address = string.Empty;

		public StreamKey(string adressHash)
		{
			Address = adressHash;
		}

		public StreamKey(Guid videoChannelId)
		{
			ChannelId = videoChannelId;
		}

		public StreamKey(Guid videoChannelId, StreamTypes streamType)
		{
			ChannelId = videoChannelId;
			StreamType = streamType;
		}

		public StreamKey(string adressHash, StreamTypes streamType)
		{
			Address = adressHash;
			StreamType = streamType;
		}

		public override bool Equals(object obj)
		{
			StreamKey other = obj as StreamKey;
			if (other == null)
			{
				return false;
			}
			if (ChannelId == other.ChannelId && Address == other.Address)
			{
				return StreamType == other.StreamType;
			}
			return false;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hash = ChannelId.GetHashCode();
				// Combines the same three fields Equals compares, using multiply-by-397 and XOR.
				hash = hash * 397 ^ (Address != null ? Address.GetHashCode() : 0);
				hash = hash * 397 ^ StreamType.GetHashCode();
				return hash;
			}
		}

		/// <summary>
		/// A set flag leaves that field out of the comparison and a clear flag requires equality;
		/// with only ChannelId set, two keys match when their Address and StreamType are equal,
		/// whatever their channels.
		/// </summary>
		public bool Matches(object obj, SharedDictionaryKeyFieldType keyFields)
		{
			StreamKey other = obj as StreamKey;
			if (other == null)
			{
				return false;
			}
			if (keyFields.HasFlag(SharedDictionaryKeyFieldType.ChannelId) || ChannelId == other.ChannelId)
			{
				if (keyFields.HasFlag(SharedDictionaryKeyFieldType.AdressHash) || Address == other.Address)
				{
					if (!keyFields.HasFlag(SharedDictionaryKeyFieldType.StreamType))
					{
						return StreamType == other.StreamType;
					}
					return true;
				}
				return false;
			}
			return false;
		}

		#endregion NewRegion
	}

	[Obsolete("Устарело от 01.10.2014. Следует использовать SubStream для расшаривания ресурсов между различными контроллерами и другими сущностями")]
	public static class GlobalCacheHolder<TKey, TValue> where TValue : class
	{
		#region NewRegion

		private static KeyedWaitCache<TKey, TValue> instance;

		public static KeyedWaitCache<TKey, TValue> Instance
		{
			get { return instance; }
			private set { instance = value; }
		}

		/// <summary>
		/// Runs once per closed generic type, so each TKey and TValue pair has exactly one shared
		/// cache.
		/// </summary>
		static GlobalCacheHolder()
		{
			Instance = new KeyedWaitCache<TKey, TValue>();
		}

		#endregion NewRegion
	}
}
