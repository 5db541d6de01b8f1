/*
 * Holds small data carriers that only store what they are given. Several types derive from
 * StreamTypeCapability or StreamCapability and hold no values or a few values set by a constructor
 * or setter. SettingsRecord groups descriptive strings, a Type, an enabled flag and two
 * dictionaries; its constructor creates both dictionaries empty, and AddEntry fills one of them
 * with IntPair values. SettingsChangedEventArgs carries one such record. SessionInfo pairs a
 * NetworkCredential with a list of RouteEntry items that AddRoute appends to.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Gardalor.Common
{
	/// <summary>
	/// Holds three independent integer counters that each start at 0; nothing links or validates
	/// them, so any int, including a negative one, is stored as given.
	/// </summary>
	public class CounterSet : StreamTypeCapability
	{
		public int FirstCount()
		{
			return this.firstCount;
		}

		public void SetFirstCount(int value)
		{
			this.firstCount = value;
		}

		public int SecondCount()
		{
			return this.secondCount;
		}

		public void SetSecondCount(int value)
		{
			this.secondCount = value;
		}

		public int ThirdCount()
		{
			return this.thirdCount;
		}

		public void SetThirdCount(int value)
		{
			this.thirdCount = value;
		}

		private int firstCount;

		private int secondCount;

		private int thirdCount;
	}

	public class NullPolicy : StreamTypeCapability
	{
	}

	/// <summary>
	/// Id is readonly, so the value passed to the constructor is fixed for the object's lifetime.
	/// </summary>
	public class IdHolder : StreamTypeCapability
	{
		public IdHolder(int id)
		{
			this.Id = id;
		}

		public readonly int Id;
	}

	public class HeartbeatMessage : StreamTypeCapability
	{
	}

	public class MarkerMessage : StreamTypeCapability
	{
	}

	public class ResetMessage : StreamTypeCapability
	{
	}

	public class CancelMessage : StreamTypeCapability
	{
	}

	public class FlushMessage : StreamTypeCapability
	{
	}

	public class PingMessage : StreamTypeCapability
	{
	}

	public class ValueHolder : StreamCapability
	{
		public ValueHolder(int value)
		{
			this.Value = value;
		}

		public int Value;
	}

	public class NamedHolder : StreamCapability
	{
		public NamedHolder(int name)
		{
			this.Name = name;
		}

		public int Name;
	}

	/// <summary>
	/// Stores the matrix reference rather than a copy, so Matrix() returns that same array and
	/// edits made through either reference are seen by both. The timestamp stays default(DateTime)
	/// until SetTimestamp is called.
	/// </summary>
	public class CalibrationData : StreamCapability
	{
		public CalibrationData(float[,] matrix)
		{
			this.matrix = matrix;
		}

		public float[,] Matrix()
		{
			return this.matrix;
		}

		public DateTime Timestamp()
		{
			return this.timestamp;
		}

		public void SetTimestamp(DateTime value)
		{
			this.timestamp = value;
		}

		private readonly float[,] matrix;

		private DateTime timestamp;
	}

	public class SettingsChangedEventArgs : EventArgs
	{
		public SettingsChangedEventArgs(SettingsRecord info)
		{
			this.Info = info;
		}

		public SettingsRecord Info;
	}

	public class SettingsRecord
	{
		public string Key()
		{
			return this.key;
		}

		public void SetKey(string value)
		{
			this.key = value;
		}

		public string Title()
		{
			return this.title;
		}

		public void SetTitle(string value)
		{
			this.title = value;
		}

		public Type ValueType()
		{
			return this.valueType;
		}

		public void SetValueType(Type value)
		{
			this.valueType = value;
		}

		public string Category()
		{
			return this.category;
		}

		public void SetCategory(string value)
		{
			this.category = value;
		}

		public string Description()
		{
			return this.description;
		}

		public void SetDescription(string value)
		{
			this.description = value;
		}

		public bool IsEnabled()
		{
			return this.isEnabled;
		}

		public void SetIsEnabled(bool value)
		{
			this.isEnabled = value;
		}

		public Dictionary<string, string> Properties()
		{
			return this.properties;
		}

		public void SetProperties(Dictionary<string, string> value)
		{
			this.properties = value;
		}

		public Dictionary<string, IntPair> Entries()
		{
			return this.entries;
		}

		public void SetEntries(Dictionary<string, IntPair> value)
		{
			this.entries = value;
		}

		/// <summary>
		/// Both dictionaries are created here, so Properties() and Entries() are not null on a
		/// fresh record and AddEntry can add at once. Passing null to SetEntries later would make
		/// AddEntry throw NullReferenceException.
		/// </summary>
		public SettingsRecord()
		{
			this.SetProperties(new Dictionary<string, string>());
			this.SetEntries(new Dictionary<string, IntPair>());
		}

		/// <summary>
		/// A null key is replaced by a fresh GUID string, so repeated keyless calls do not collide.
		/// An explicit key, including an empty string, is used as-is, and Dictionary.Add throws
		/// ArgumentException if that key is already present. The ints are passed to IntPair in the
		/// same (second, first) order, so AddEntry(5, 7) stores Second() 5 and First() 7.
		/// </summary>
		public void AddEntry(int second, int first, string key = null)
		{
			string text = key;
			if (key == null)
			{
				Guid guid = Guid.NewGuid();
				text = guid.ToString();
			}
			key = text;
			this.Entries().Add(key, new IntPair(second, first));
		}

		private string key;

		private string title;

		private Type valueType;

		private string category;

		private string description;

		private bool isEnabled;

		private Dictionary<string, string> properties;

		private Dictionary<string, IntPair> entries;
	}

	public class EmptyMessage
	{
		public EmptyMessage()
		{
		}
	}

	public class SessionInfo
	{
		public NetworkCredential Credential()
		{
			return this.credential;
		}

		public void SetCredential(NetworkCredential value)
		{
			this.credential = value;
		}

		public List<RouteEntry> Routes()
		{
			return this.routes;
		}

		/// <summary>
		/// Appends without checking for duplicates; Routes() hands out this same list, so callers
		/// see every added entry and can change the list.
		/// </summary>
		public void AddRoute(IEventSource source, IDeviceIdentifier target)
		{
			this.routes.Add(new RouteEntry(source, target));
		}

		private NetworkCredential credential;

		private readonly List<RouteEntry> routes = new List<RouteEntry>();
	}

	public class IntPair
	{
		public int First()
		{
			return this.first;
		}

		public int Second()
		{
			return this.second;
		}

		/// <summary>
		/// Parameters come in (second, first) order, and the values are fixed here because the
		/// setters are private.
		/// </summary>
		public IntPair(int second, int first)
		{
			this.SetFirst(first);
			this.SetSecond(second);
		}

		private void SetFirst(int value)
		{
			this.first = value;
		}

		private void SetSecond(int value)
		{
			this.second = value;
		}

		private int first;

		private int second;
	}

	public class RouteEntry
	{
		public IEventSource Source()
		{
			return this.source;
		}

		public IDeviceIdentifier Target()
		{
			return this.target;
		}

		public RouteEntry(IEventSource source, IDeviceIdentifier target)
		{
			this.SetSource(source);
			this.SetTarget(target);
		}

		private void SetSource(IEventSource value)
		{
			this.source = value;
		}

		private void SetTarget(IDeviceIdentifier value)
		{
			this.target = value;
		}

		private IEventSource source;

		private IDeviceIdentifier target;
	}
}
