namespace Mp4Boxes
{
	using System;
	using System.Collections.Generic;
	using Gardalor.IpDevices.Util;
	// ReSharper disable once CheckNamespace

	/// <summary>
	/// Класс, задающий временной интервал
	/// </summary>
	public class TimeRange
	{
		/// <summary>
		/// Время начала.
		/// </summary>


		// ReSharper disable once InconsistentNaming
		private DateTime _start;
		/// <summary>
		/// Время окончания.
		/// </summary>
		private DateTime _end;
		public DateTime GetStart()
		{
			return this._start;
		}
		public void SetStart(DateTime start)
		{
			this._start = start;
		}
		public DateTime GetEnd()
		{
			return this._end;
		}
		public void SetEnd(DateTime end)
		{
			this._end = end;
		}



	}
}
namespace Mp4Boxes
{
	using System;
	using System.Collections.Generic;
	using System.Net;
	using System.Threading;
	using Gardalor.IpDevices.Util;
	// ReSharper disable once CheckNamespace



	/// <summary>
	/// Класс для определения прошедшего времени со старта Environment.TickCount и моментом отправки запроса
	/// </summary>
	public static class Timeouts
	{
		/// <summary>
		/// Функция вычисления кол-ва прошедших миллисекунд.
		/// </summary>
		/// <param name="timeTick"></param>
		/// Округление до 32 бит.
		/// Значение из Environment.TickCount.
		/// <param name="currentInterval"></param>
		/// Текущий интервал.
		/// <returns></returns>
		public static bool IsExpired(int timeTick, double currentInterval)
		{
			// Environment.TickCount wraps roughly every 24.9 days; the int subtraction wraps too,
			// so the difference stays right across a wrap as long as the real gap is under that
			// span.
			int elapsed = Environment.TickCount - timeTick;
			// A negative difference counts as expired, so a stale or future tick never blocks a
			// timeout forever.
			if (elapsed > currentInterval || elapsed < 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// The first call with a null tick only records the current tick and returns initialResult;
		/// later calls report expiry and restart the interval from the moment it fired.
		/// </summary>
		public static bool CheckTimeout(ref int? lastTick, double interval, bool initialResult = false)
		{
			int currentTick = Environment.TickCount;
			if (lastTick == null)
			{
				lastTick = currentTick;
				return initialResult;
			}
			int tickCountCurrent = currentTick - lastTick.Value;
			// With interval 1000 and a tick stored 1500 ms ago this is true and lastTick moves to
			// now; at 800 ms it stays false and lastTick is kept.
			bool expired = (tickCountCurrent > interval || tickCountCurrent < 0);
			if(expired)
			{
				lastTick = currentTick;
			}
			return expired;
		}



	}
}
namespace Mp4Boxes
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using Gardalor.IpDevices.Util;
	// ReSharper disable once CheckNamespace



	/// <summary>
	/// Класс обертка, что бы объект обрабатывался только в одном потоке
	/// </summary>
	public class KeyedLock<TKey> : IDisposable
	{
		/// <summary>
		/// Словарь с лочками под индев
		/// </summary>
		private static readonly Dictionary<TKey, Object> Locks = new Dictionary<TKey, Object>();
		/// <summary>
		/// Lock
		/// </summary>
		private readonly Object _lockObject;
		/// <summary>
		/// Флаг, что бы не забыть разлочить
		/// </summary>
		private bool _locked;
		/// <summary>
		/// One lock object is kept per key in a static dictionary shared by all instances of the
		/// same TKey, so equal keys serialize against each other across the process; entries are
		/// never removed.
		/// </summary>
		public KeyedLock(TKey key)
		{
			// The dictionary itself is guarded so two threads creating the first lock for a key
			// get the same object.
			lock (Locks)
			{
				if (!Locks.TryGetValue(key, out _lockObject))
				{
					_lockObject = new Object();
					Locks.Add(key, _lockObject);
				}
			}

			// Monitor.Enter happens outside the dictionary lock so waiting on one key does not
			// hold up other keys; the constructor blocks until the key is free.
			Monitor.Enter(_lockObject);
			_locked = true;
		}
		/// <summary>
		/// Деструктор
		/// </summary>
		~KeyedLock()
		{
			// The finalizer path ends in Monitor.Exit on the finalizer thread, which does not own
			// the monitor and throws; the exception is only logged. Release by calling Dispose on
			// the owning thread, typically through using.
			try
			{
				Dispose();
			}
			catch (Exception ex)
			{
				LogHelper.LogError(ex, "{2E981642-AD45-4789-B1E4-123FAFDE3889}");
			}
		}
		/// <summary>
		/// Деструктор вызывается намеренно.
		/// </summary>
		public void Dispose()
		{
			// The flag makes a second Dispose a no-op, so the monitor is exited at most once per
			// instance.
			if(_locked)
			{
				_locked = false;
				Monitor.Exit(_lockObject);
			}
		}


	}
}
namespace Mp4Boxes
{
	using System;
	using System.Threading;
	using Gardalor.IpDevices.Util;
	// ReSharper disable once CheckNamespace



	/// <summary>
	/// Класс, реализующий контроль прерваний.
	/// </summary>
	public class CancellationContext
	{

		public readonly CancellationToken Token;

		public readonly Object State;
		public CancellationContext(CancellationToken token)
		{
			Token = token;
		}
		public CancellationContext(CancellationToken token, Object state)
		{
			Token = token;
			State = state;
		}
		/// <summary>
		/// True until the owning ThreadWorker is stopped; worker loops are expected to poll this.
		/// </summary>
		public bool GetCanRun()
		{
			return !Token.IsCancellationRequested;
		}



	}
}
namespace Mp4Boxes
{
	using System;
	using System.Threading;
	// ReSharper disable once CheckNamespace



	public class ThreadWorker
	{
		/// <summary>
		/// Метод выполнения потока.
		/// </summary>
		private readonly WorkerThreadDelegate _threadMethod;

		/// <summary>
		/// Имя потока
		/// </summary>
		private readonly string _name;

	/// <summary>
	/// Поток
	/// </summary>
	private Thread _thread;

	private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
		private ThreadWorker(WorkerThreadDelegate threadMethod, string name = null)
		{
			_threadMethod = threadMethod;
			_name = name;
		}
		/// <summary>
		/// GetThread, GetThreadId and Name rely on _thread, which every public factory sets before
		/// returning.
		/// </summary>
		public int GetThreadId()
		{
			return GetThread().ManagedThreadId;
		}
		public Thread GetThread()
		{
			return _thread;
		}
		private void SetThread(Thread thread)
		{
			_thread = thread;
		}
		public string Name
		{
			get
			{
				return GetThread().Name;
			}
		}

		/// <summary>
		///     Метод порождения потока
		/// </summary>
		/// <param name="threadMethod">Метод вызываемый в потоке</param>
		/// <param name="name"> Имя потока </param>
		/// <returns></returns>
		public static ThreadWorker StartNamed(WorkerThreadDelegate threadMethod, string name)
		{
			ThreadWorker threadWrapper = new ThreadWorker(threadMethod, name);
			threadWrapper.StartThread(null);
			return threadWrapper;
		}
		/// <summary>
		 /// Метод порождения потока
		 /// </summary>
		 /// <param name="threadMethod">Метод вызываемый в потоке</param>
		 /// <returns></returns>
		public static ThreadWorker Start2(WorkerThreadDelegate threadMethod)
		{
			ThreadWorker threadWrapper = new ThreadWorker(threadMethod);
			threadWrapper.StartThread(null);
			return threadWrapper;
		}

		/// <summary>
		/// Метод порождения потока, который принимает параметры из функции отправки
		/// </summary>
		/// <param name="parameter">Принимаемые параметры</param>
		/// <param name="threadMethod">Метод вызываемый в потоке, принимает параметры из Start</param>
		/// <param name="name">Имя потока</param>
		/// <returns></returns>
		public static ThreadWorker StartWithStateAndName(object parameter, WorkerThreadDelegate threadMethod, string name)
		{
			ThreadWorker threadWrapper = new ThreadWorker(threadMethod, name);
			threadWrapper.StartThread(parameter);
			return threadWrapper;
		}
		/// <summary>
		 /// Метод порождения потока, который принимает параметры из функции отправки
		 /// </summary>
		 /// <param name="parameter">Принимаемые параметры</param>
		 /// <param name="threadMethod">Метод вызываемый в потоке, принимает параметры из Start</param>
		 /// <returns></returns>
		public static ThreadWorker StartWithState(object parameter, WorkerThreadDelegate threadMethod)
		{
			ThreadWorker threadWrapper = new ThreadWorker(threadMethod);
			threadWrapper.StartThread(parameter);
			return threadWrapper;
		}

		/// <summary>
		/// Make delay
		/// </summary>
		/// <param name="time">Milliseconds</param>
		[Obsolete("Устарело от 01.10.2014. Следует использовать класс DelayMaker либо метод Thread.Sleep")]
		public static void SleepMilliseconds(int time)
		{
			try
			{
				// An interrupt from Stop wakes the sleep early and is swallowed here, so the
				// caller just returns.
				Thread.Sleep(time);
			}
			catch (ThreadInterruptedException)
			{
				//noop
			}
		}

		/// <summary>
		/// Метод прерывания потока
		/// </summary>
		public void Stop()
		{

			// Stop both interrupts blocking waits such as Sleep or Join and cancels the token; a
			// thread that already finished is left alone and the token stays uncancelled.
			if (GetThread().IsAlive)
			{
				GetThread().Interrupt();
				_cancellationTokenSource.Cancel();
			}
		}
		/// <summary>
		/// Returns false if the thread is still running after timeout milliseconds; it does not
		/// stop it.
		/// </summary>
		public bool WaitFor(int timeout)
		{
			return GetThread().Join(timeout);
		}
		/// <summary>
		/// Start the thread
		/// </summary>
		/// <param name="parameter"></param>
		private void StartThread(object parameter)
		{

			// Threads get a 100 KB stack and are background threads, so they do not keep the
			// process alive on shutdown.
			SetThread(new Thread(RunThreadMethod, 102400){IsBackground = true, Priority = ThreadPriority.Normal});
			// Without a name the thread keeps the default null name, and Name then returns null.
			if (_name != null)
			{
				GetThread().Name = _name;
			}
			// Each start wraps the worker's single token with the caller's state; the delegate
			// receives it as its CancellationContext argument.
			var cancellationSource = new CancellationContext(_cancellationTokenSource.Token, parameter);

			GetThread().Start(cancellationSource);
		}
		private void RunThreadMethod(object context)
		{
			_threadMethod((CancellationContext)context);
		}
	}


}
namespace Mp4Boxes
{
	using System;
	using Basic.Utils.Endianess;
	// ReSharper disable once CheckNamespace



	[AttributeUsage(AttributeTargets.Field)]
	public class EndiannessAttribute : Attribute
	{


		private Endianness _endianness;
		public Endianness Endianness
		{
			get { return _endianness; }
			private set { _endianness = value; }
		}
		public EndiannessAttribute(Endianness endianness)
		{
			Endianness = endianness;
		}
	}
}


namespace Basic.Utils.Structure
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.InteropServices;
	using Basic.Utils.Endianess;
	using Mp4Boxes;
	// ReSharper disable once CheckNamespace




	public partial class StructureDeserializer<T> where T : struct
	{
		/// <summary>
		/// Тип структуры
		/// </summary>
		private readonly Type _structureType;
		/// <summary>
		/// Координаты оффсетов структур с ендеанесс атрибутами
		/// </summary>
		private readonly EndianessChangeLocation[] _endiannessChangeLocations;
		/// <summary>
		/// Свойство для не управляемого размера структуры
		/// </summary>
		private readonly int _unmanagedSize;
		public int UnmanagedSize
		{
			get { return _unmanagedSize; }
		}
		/// <summary>
		/// Получение значения атрибута эндианесс для поля структуры
		/// </summary>
		/// <param name="fielInfo"> Поле структуры</param>
		/// <returns>Порядок байт поля</returns>
		private static Endianness GetEndianessValueFromField(FieldInfo fielInfo)
		{

			// Assumes the field carries EndiannessAttribute; the constructor only passes such
			// fields, otherwise indexing [0] throws.
			return ((EndiannessAttribute)fielInfo.GetCustomAttributes(typeof(EndiannessAttribute), false)[0]).Endianness;
		}
		/// <summary>
		/// класс для обработки инфы по сетевым порядкам байт при перегонке структур
		/// </summary>
		public StructureDeserializer()
		{
			_structureType = typeof(T);
			// Размер структуры в оперативной памяти
			_unmanagedSize = Marshal.SizeOf(_structureType);
			// Only fields marked with EndiannessAttribute are recorded; unmarked fields keep the
			// byte order they have in the buffer.
			var affectedFields = _structureType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.IsDefined(typeof(EndiannessAttribute), false));
			// Offsets and sizes are the marshalled layout of T, so they line up with raw bytes
			// only when T's layout matches the wire format.
			_endiannessChangeLocations = affectedFields.Select(field => new EndianessChangeLocation { Endianness = GetEndianessValueFromField(field), Offset = Marshal.OffsetOf(_structureType, field.Name).ToInt32(), Size = Marshal.SizeOf(field.FieldType) }).ToArray();
		}
		/// <summary>
		/// Change endianness according to the affected fields's settings.
		/// </summary>
		/// <param name="buffer">Buffer to change.</param>
		/// <param name="offset">Offset in the buffer to start from.</param>
		private void ChangeEndiannessOfFields(byte[] buffer, int offset)
		{
			// Проход по локйшенам конвертации байт и ендеансу структуры
			foreach (EndianessChangeLocation location in _endiannessChangeLocations)
			{
				// Bytes are reversed only when the field's declared order differs from the
				// machine's; a big-endian field on a little-endian host is flipped, on a
				// big-endian host left as is.
				if ((location.Endianness == Endianness.BigEndian && BitConverter.IsLittleEndian) || (location.Endianness == Endianness.LittleEndian && !BitConverter.IsLittleEndian))
				{
					// Reversing a 4-byte field at offset 8 with buffer offset 16 flips bytes
					// 24..27 in place, so the same buffer must not be converted twice.
					Array.Reverse(buffer, offset + location.Offset, location.Size);
				}
			}
		}
		/// <summary>
		/// Class representing endianness change location.
		/// </summary>

		private class EndianessChangeLocation
		{
			/// <summary>
			/// Field's endianness.
			/// </summary>
			public Endianness Endianness;
			/// <summary>
			/// Field's offset from the beginning of the structure.
			/// </summary>
			public int Offset;
			/// <summary>
			/// Field's size.
			/// </summary>
			public int Size;


		}
		/// <summary>
		/// Deserialize a chunk into a structure.
		/// </summary>
		/// <param name="byteDataChunk">Byte data chunk to deserialize a structure from.</param>
		/// <returns>Deserialized structure.</returns>
		public T Deserialize(ByteBuffer byteDataChunk)
		{
			// Uses only the chunk's window of the underlying array, starting at its offset.
			return Deserialize(byteDataChunk.GetBuffer(), byteDataChunk.GetOffset(), byteDataChunk.GetLength());
		}
		/// <summary>
		/// Deserialize a buffer into a structure.
		/// </summary>
		/// <param name="buffer">Buffer to deserialize a structure from.</param>
		/// <returns>Deserialized structure.</returns>
		public T Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, 0, buffer.Length);
		}
	}
}

namespace Basic.Utils.Structure
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.InteropServices;
	using Mp4Boxes;
// ReSharper disable once CheckNamespace

	public partial class StructureSerializer<T> where T : struct
	{
		/// <summary>
		/// Размер считанной структуры
		/// </summary>
		private readonly int _unmanagedSize;
		public StructureSerializer()
		{
			_unmanagedSize = Marshal.SizeOf(typeof(T));
		}
		public int UnmanagedSize
		{
			get { return _unmanagedSize; }
		}
		/// <summary>
		/// Serialize a structure to a buffer.
		/// </summary>
		/// <param name="buffer">Buffer to serialize structure to.</param>
		/// <param name="structure">Structure to serialize.</param>
		/// <returns>Number of bytes written.</returns>
		public int Serialize(byte[] buffer, T structure)
		{
			return Serialize(buffer, 0, buffer.Length, structure);
		}
		/// <summary>
		/// Serialize a structure to a buffer.
		/// </summary>
		/// <param name="byteDataChunk">Byte data chunk to serialize structure to.</param>
		/// <param name="structure">Structure to serialize.</param>
		/// <returns>Number of bytes written.</returns>
		public int Serialize(ByteBuffer byteDataChunk, T structure)
		{
			return Serialize(byteDataChunk.GetBuffer(), byteDataChunk.GetOffset(), byteDataChunk.GetLength(), structure);
		}
	}
}




    
namespace Mp4Boxes
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using Gardalor.IpDevices.Util;
	using Basic.Utils.Network;
	// ReSharper disable once CheckNamespace


	/// <summary>
	/// Класс, содержащий набор функций для загрузки текстовых ресурсов сборки
	/// </summary>
	public static class EmbeddedResources
	{
		public static string ReadEmbeddedResource(string resourceName, System.Type type)
		{
			Assembly assembly = type.Assembly;
			return ReadResource(resourceName, assembly);
		}
		public static Dictionary<string, string> ReadEmbeddedResources(string prefix, System.Type type)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			Assembly assembly = type.Assembly;
			foreach(System.String resourceName in assembly.GetManifestResourceNames())
			{
				// StartsWith here is culture-sensitive comparison on resource names.
				if(resourceName.StartsWith(prefix))
				{
					string value = ReadResource(resourceName, assembly);
					// The key drops the prefix plus one separator character, so prefix "Scripts"
					// and resource "Scripts.init.sql" give key "init.sql". Two resources with the
					// same key make Add throw.
					string key = resourceName.Substring(prefix.Length + 1);
					result.Add(key, value);
				}
			}
			return result;
		}
		private static string ReadResource(string resourceName, Assembly assembly)
		{
			// GetManifestResourceStream returns null for an unknown name, and the reader then
			// throws.
			using (Stream stream = assembly.GetManifestResourceStream(resourceName))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}
	}
}
namespace Mp4Boxes
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Gardalor.IpDevices.Util;
	// ReSharper disable once CheckNamespace



	/// <summary>
	/// Класс хелпер для работы с типом Resolution
	/// </summary>
	public static class ResolutionExtensions
	{
		public static string ToSizeText(this Gardalor.IpDevices.Util.Resolution resolution)
		{
			return string.Format("{0}x{1}", resolution.Width, resolution.Height);
		}
	}
	/// <summary>
	/// Класс для вычисления наиболее подходящего разрешения
	/// </summary>
	
	[Obsolete("Устарело от 01.10.2014. Следует использовать выбор профилей на камере")]
	public class ProfileSelector
	{
		/// <summary>
		/// Возможные форматы
		/// </summary>
		private IEnumerable<ILegacyProfileSelection> _profiles;

		public IEnumerable<ILegacyProfileSelection> GetProfiles()
		{
			return _profiles;
		}
		public void SetProfiles(IEnumerable<ILegacyProfileSelection> profiles)
		{
			_profiles = profiles;
		}
		public ProfileSelector(IEnumerable<ILegacyProfileSelection> profiles)
		{
			this.SetProfiles(profiles);
		}

		/// <summary>
		/// Метод выбора наиболее подходящего разрешения под запрошенное
		/// </summary>
		/// <param name="resolution">Запрошенное разрешение</param>
		/// <returns>Выбранное</returns>
		public string GetProfileName(Gardalor.IpDevices.Util.Resolution resolution)
		{
			return FindClosestProfile(resolution).SelectedProfile;
		}
		public ILegacyProfileSelection FindClosestProfile(Gardalor.IpDevices.Util.Resolution resolution)
		{
			Tuple<int, int> requestedResolutionArea = new Tuple<int, int>(resolution.Width, resolution.Height);
			// Profiles are compared by pixel count only, not aspect ratio: asking for 1280x720
			// (921600) prefers 1024x900 (921600) over 1280x960 (1228800).
			int requestedResolutionSquare = requestedResolutionArea.Item1 * requestedResolutionArea.Item2;
			// First throws on an empty profile list; the first profile is the starting candidate,
			// so on equal distances the earliest profile wins.
			ILegacyProfileSelection appropriateFormat = GetProfiles().First();
			int diff = Math.Abs(appropriateFormat.ProfileSettings.Width * appropriateFormat.ProfileSettings.Height - requestedResolutionSquare);
			foreach (ILegacyProfileSelection profile in GetProfiles())
			{
				int currDiff = Math.Abs(profile.ProfileSettings.Width * profile.ProfileSettings.Height - requestedResolutionSquare);
				if (currDiff < diff)
				{
					diff = currDiff;
					appropriateFormat = profile;
				}
			}
			return appropriateFormat;
		}
	}



}
namespace Mp4Boxes
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using Gardalor;
	using Gardalor.IpDevices.Util;
	using Gardalor.RealTimeFrameProviding;
	using Basic.Device.CameraService;
	using Basic.Utils.Network;
	// ReSharper disable once CheckNamespace

	/// <summary>
	/// Класс представляет из себя набор утилитарных статических функций для разбора адресов, находит здесь ip-адреса, порты, пути и ключи при наличии.
	/// </summary>

	public static class AddressHelper
	{
		/// <summary>
		/// Метод получения из адрес-бар первого ip-адреса, найденного регулярным выражением.
		/// </summary>
		/// <param name="addressBar"></param>
		/// <returns></returns>
		[Obsolete("Shovels, delete")]
		public static string ExtractIpAddress(string addressBar)
		{
			try
			{
				if (string.IsNullOrEmpty(addressBar))
				{
					return null;
				}
				addressBar = addressBar.Trim();
				MatchCollection matches = Regex.Matches(addressBar, @"(\d{1,3}\.){3}\d{1,3}");
				if(matches.Count > 0)
				{
					return matches[0].ToString();
				}
				return null;
			}
			catch(Exception ex)
			{
				LogHelper.LogError(ex, "ufduidoidfuhgofd");
				return null;
			}
		}
		/// <summary>
		/// Метод получения из адрес-бар первого порта, найденного регулярным выражением.
		/// </summary>
		/// <param name="addressBar"></param>
		/// <returns></returns>
		[Obsolete("Shovels, delete")]
		public static string ExtractPort(string addressBar)
		{
			try
			{
				if (string.IsNullOrEmpty(addressBar))
				{
					return null;
				}
				addressBar = addressBar.Trim();
				MatchCollection matches = Regex.Matches(addressBar, @"(\d{1,3}\.){3}\d{1,3}:(?<port>\d+)");
				if (matches.Count == 0)
				{
					return null;
				}
				return matches[0].Groups["port"].ToString();
			}
			catch(Exception ex)
			{
				LogHelper.LogError(ex, "ufduidoidfuhgofd");
				return null;
			}
		}
		/// <summary>
		/// Метод получения пути из адресной строки
		/// </summary>
		/// <param name="addressBar">Строка, которую нужно разобрать</param>
		/// <param name="defaultResult">Результат по дефолту</param>
		/// <returns></returns>
		public static string GetMediaPath(string addressBar, string defaultResult)
		{
			return GetAddressPart(StripScheme(addressBar), AddressPart.MediaPath, defaultResult);
		}
		/// <summary>
		/// Метод получения из адрес-бар заданной части адреса
		/// </summary>
		/// <param name="addressBar">Строка, которую нужно разобрать</param>
		/// <param name="part"> Искомая часть адреса </param>
		/// <param name="defaultResult">Результат по дефолту</param>
		/// <returns></returns>

		public static string GetAddressPart(string addressBar, AddressPart part, string defaultResult)
		{
			// The ip group takes a bracketed IPv6 literal, a comma-terminated text, or text up to
			// the first colon, slash or percent sign; port, a path starting with a slash, and text
			// after a percent sign as keys all follow.
			Regex optionalPathRegex = new Regex(@"(?<ip>(.+(?=:|])[]])|[^:]*,|([^:/%]+)):?(?<port>[:\d+]+)?(?<path>/[^%]*)?%?(?<keys>.+)?");
			// The second pattern requires a non-empty path and serves as a fallback when the first
			// match yields nothing usable for the requested part.
			Regex requiredPathRegex = new Regex(@"(?<ip>(.+(?=:|])[]])|[^:]*,|([^:/%]+)):?(?<port>[:\d+]+)?(?<path>/[^%]+)%?(?<keys>.+)?");
			Match optionalPathMatch = optionalPathRegex.Match(addressBar);
			Match requiredPathMatch = requiredPathRegex.Match(addressBar);
			string result = null;
			switch(part)
			{
				case AddressPart.IpAddress:
					result = optionalPathMatch.Groups["ip"].Value;
					// An ip or port containing a slash means the first pattern swallowed part of
					// the path, so the required-path match is used instead.
					if(string.IsNullOrEmpty(result) || result.Contains("/"))
					{
						result = requiredPathMatch.Groups["ip"].Value;
					}
					break;
				case AddressPart.Port:
					result = optionalPathMatch.Groups["port"].Value;
					if (string.IsNullOrEmpty(result) || result.Contains("/"))
					{
						result = requiredPathMatch.Groups["port"].Value;
					}
					break;
				case AddressPart.MediaPath:
					result = optionalPathMatch.Groups["path"].Value;
					if (string.IsNullOrEmpty(result))
					{
						result = requiredPathMatch.Groups["path"].Value;
					}
					break;
				case AddressPart.KeyOption:
					result = optionalPathMatch.Groups["keys"].Value;
					if (string.IsNullOrEmpty(result))
					{
						result = requiredPathMatch.Groups["keys"].Value;
					}
					break;
			}
			// Any empty result, including an unmatched group, gives defaultResult, which may
			// itself be null.
			if (string.IsNullOrEmpty(result))
			{
				return defaultResult;
			}
			return result;
		}
		/// <summary>
		/// Метод получения пути из адресной строки для заданного типа потока
		/// </summary>
		/// <param name="addressString">Строка с параметрами</param>
		/// <param name="defaultResult">Результат по дефолту</param>
		/// <param name="streamType">Тип потока</param>
		/// <returns></returns>
		public static string GetMediaPathForStream(string addressString, string defaultResult, StreamTypes streamType)
		{
			int streamTypeInt = (int)streamType;
			return GetMediaPathByIndex(addressString, defaultResult, streamTypeInt);
		}

		/// <summary>
		/// Метод получения ip-адреса из адресной строки для заданного типа потока
		/// </summary>
		/// <param name="addressString">Строка с параметрами</param>
		/// <param name="defaultResult">Результат по дефолту</param>
		/// <param name="streamType">Тип потока</param>
		/// <returns></returns>
		public static string GetIpAddressForStream(string addressString, string defaultResult, StreamTypes streamType)
		{
			int streamTypeInt = (int)streamType;
			return GetIpAddressByIndex(addressString, defaultResult, streamTypeInt);
		}
		/// <summary>
		/// Метод удаления схемы из адресной строки
		/// </summary>
		/// <param name="addressString">Строка, которую нужно разобрать</param>
		/// <returns></returns>
		public static string StripScheme(string addressString)
		{
			int length = addressString.IndexOf("://", System.StringComparison.Ordinal);
			if (length == -1)
				return addressString;
			return addressString.Substring(length + "://".Length);
		}
		public static string GetPortForStream(string addressString, string defaultResult, StreamTypes streamType)
		{
			int streamTypeInt = (int)streamType;
			return GetPortByIndex(addressString, defaultResult, streamTypeInt);
		}



		/// <summary>
		/// Метод получения ip-адреса из адресной строки
		/// </summary>
		/// <param name="addressString"> Строка, которую нужно разобрать </param>
		/// <returns></returns>
		[Obsolete("Use GetIpaddress from ConnectionParameters")]
		public static string GetIpAddress(string addressString)
		{
			try
			{
				// The whole string is passed as the default, so with no match the input comes back
				// unchanged; the exception below is reached only for null or empty input.
				string ipAddress = GetAddressPart(addressString, AddressPart.IpAddress, addressString);
				if (String.IsNullOrEmpty(ipAddress))
				{
					throw new SubStreamException("Failed to paint the IP address from the address bar {1C09D6E0-8FE1-49A7-8600-14E7FB520374}");
				}
				return ipAddress;
			}
			catch (Exception e)
			{
				LogHelper.LogError(e, "Failed to paint the IP address from the address string. {3A5FD891-0500-4774-BE77-04E2C0265D01}");
				return String.Empty;
			}
		}

		/// <summary>
		/// Метод получения из адрес-бар порта
		/// </summary>
		/// <param name="addressString">Строка, которую нужно разобрать</param>
		/// <param name="defaultPort">Порт по умолчанию</param>
		/// <returns></returns>
		[Obsolete("Use getnetworkportfromAddress in ConnectionParameters")]
		public static int GetNetworkPort(string addressString, int defaultPort = 80)
		{
			try
			{
				// Unparseable port text falls back to defaultPort through ParseInt.
				return ChunkSizeParser.ParseInt(GetAddressPart(addressString, AddressPart.Port, defaultPort.ToString(CultureInfo.InvariantCulture)), defaultPort);
			}
			catch (Exception e)
			{
				LogHelper.LogError(e, "Failed to paint the port from the address string. {D7DC3CD7-B140-43CC-8A04-698031DA3222}");
				return defaultPort;
			}
		}


		/// <summary>
		/// Метод возвращает полный адрес из относительного
		/// </summary>
		/// <param name="baseUrl">Основной URL</param>
		/// <param name="relativeUrl">Относительный URL</param>
		/// <returns></returns>
		public static string CombineUrl(string baseUrl, string relativeUrl)
		{
			if(!IsAbsoluteUrl(baseUrl))
			{
				throw new ArgumentException("Base url must be absolute.", "baseUrl");
			}
			if(IsAbsoluteUrl(relativeUrl))
			{
				throw new ArgumentException("Relative url must be Relative", "relativeUrl");
			}
			baseUrl = baseUrl.TrimEnd('/');
			relativeUrl = relativeUrl.TrimStart('/');
			return baseUrl + "/" + relativeUrl;
		}

		/// <summary>
		/// Метод парсинга адреса для проверки его на абсолютность
		/// </summary>
		/// <param name="url">Адрес</param>
		/// <returns></returns>
		public static bool IsAbsoluteUrl(string url)
		{
			// A path starting with "/" is relative here, also where it would parse as a file URI.
			Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
			return uri.IsAbsoluteUri && !url.StartsWith("/", StringComparison.Ordinal);
		}
		/// <summary>
		/// Возвращает адрес без схемы rtsp и учетных данных
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public static string StripRtspCredentials(this ConnectionParameters parameter)
		{
			if(!parameter.Address.StartsWith("rtsp://"))
			{
				return parameter.Address;
			}
			string ipAddress = parameter.Address.Substring("rtsp://".Length);
			// With no '@' IndexOf gives -1, so Substring(0) keeps the whole remainder; with one,
			// everything up to and including the '@' is dropped.
			int loginpass = ipAddress.IndexOf('@');
			ipAddress = ipAddress.Substring(loginpass + 1);
			LogHelper.Logger.Info("Address parsed from rtsp connection string. Address = " + ipAddress + " ");
			return ipAddress;
		}

		private static string GetMediaPathByIndex(string addressString, string defaultResult, int index)
		{
			return GetAddressPart(StripScheme(SkipKeyOptions(addressString, index)), AddressPart.MediaPath, defaultResult);
		}


		private static string GetIpAddressByIndex(string addressString, string defaultResult, int index)
		{
			return GetAddressPart(StripScheme(SkipKeyOptions(addressString, index)), AddressPart.IpAddress, defaultResult);
		}

		private static string GetPortByIndex(string addressString, string defaultResult, int index)
		{
			return GetAddressPart(StripScheme(SkipKeyOptions(addressString, index)), AddressPart.Port, defaultResult);
		}

		/// <summary>
		/// Each step keeps only the text after the first percent sign, so index n selects the n-th
		/// percent-separated address; stream type 0 uses the string as given.
		/// </summary>
		private static string SkipKeyOptions(string addressString, int count)
		{
			string result = addressString;
			for (int i = 0; i < count; i++)
			{
				result = GetAddressPart(result, AddressPart.KeyOption, string.Empty);
			}

			return result;
		}
	}
}
namespace Mp4Boxes
{
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System;
	// ReSharper disable once CheckNamespace


	public class Placeholder
	{
	}
}
namespace Mp4Boxes
{
	using System;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using Basic.Exceptions;

	/// <summary>
	/// Расширения для типа System.Net.Sockets.UdpClient
	/// </summary>
	public static class UdpClientExtensions2
	{
		public static void SendToHost(this UdpClient client, byte[] buffer, int length, string host, int port)
		{
			// Only the first address DNS returns is used; with several records (for example IPv6
			// and IPv4) which one comes first decides the destination family.
			SendDatagram(client, buffer, 0, length, new IPEndPoint(Dns.GetHostEntry(host).AddressList[0], port));
		}
		public static void SendToEndPoint(this UdpClient client, byte[] buffer, int length, IPEndPoint endPoint)
		{
			SendDatagram(client, buffer, 0, length, endPoint);
		}
		public static void SendToRemote(this UdpClient client, byte[] buffer, int length)
		{
			SendToRemoteAt(client, buffer, 0, length);
		}
		public static void SendToRemoteAt(this UdpClient client, byte[] buffer, int offset, int length)
		{
			// Requires a connected UdpClient; RemoteEndPoint is null otherwise and the send fails.
			SendDatagram(client, buffer, offset, length, (IPEndPoint) client.Client.RemoteEndPoint);
		}
		public static void SendDatagram(this UdpClient client, byte[] buffer, int offset, int length, IPEndPoint endPoint)
		{
			if(Equals(endPoint.Address, IPAddress.Broadcast) && (int) client.Client.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast) == 0)
			{
				client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
			}
			int sentTotal = 0;
			// SendTo is called again from offset + sentTotal until length bytes are out; a return
			// below 1 is treated as failure rather than retried, so the loop cannot spin on zero.
			while (sentTotal < length)
			{
				int sent = client.Client.SendTo(buffer, offset + sentTotal, length - sentTotal, SocketFlags.None, endPoint);
				if (sent < 1)
				{
					throw new UdpSendException("Unable to send a UDP-datagram");
				}
				sentTotal += sent;
			}
		}
	}
}
namespace Mp4Boxes
{
	using System;
	using System.Net.NetworkInformation;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net.Sockets;
	using System.Net;


	public static class NetworkAddressHelper
	{
		/// <summary>
		/// Метод получения списка адресов локальных интерфейсов
		/// </summary>
		/// <returns></returns>
		[Obsolete("Говнокод, устарело")]
		private static SubnetInfo[] GetLocalInterfaces()
		{
			List<SubnetInfo> result = new List<SubnetInfo>();
			foreach(NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				try
				{
					if (networkInterface.OperationalStatus == OperationalStatus.Up)
					{
						foreach (UnicastIPAddressInformation i in networkInterface.GetIPProperties().UnicastAddresses)
						{
							// Only IPv4 addresses with a mask are kept, so the subnet arrays below
							// are always four bytes.
							if (i.Address.AddressFamily != AddressFamily.InterNetworkV6 && i.Address != null && i.IPv4Mask != null)
							{
								byte[] fullAddressBytes = i.Address.GetAddressBytes();

								byte[] maskBytes = i.IPv4Mask.GetAddressBytes();
								byte[] subnetBytes = new byte[4];

								for (int index = 0; index < fullAddressBytes.Length; index++)
								{
									subnetBytes[index] = (byte)(fullAddressBytes[index] & maskBytes[index]);
								}

								string mac = String.Join(":", networkInterface.GetPhysicalAddress().GetAddressBytes().Select(part => part.ToString("X2")).ToArray());
								SubnetInfo settings = new SubnetInfo(new IPAddress(fullAddressBytes), new IPAddress(subnetBytes), new IPAddress(maskBytes), mac);
								result.Add(settings);
							}
						}
					}
				} 
				catch (Exception ex)
				{
					LogHelper.LogError(ex, "fdgfgfdggdfgfdfg");
				}
			}
			return result.ToArray();
		}
		/// <summary>
		/// Метод получения адреса локального интерфейса из списка доступных
		/// Данная реализация возвращает интерфейс, адрес которого совпадает с адресом
		/// входного параметра по наибольшему числу первых байтов
		/// </summary>
		/// <param name="ipAddress"></param>
		/// <returns></returns>
		[Obsolete("Говнокод, устарело")]
		public static string GetBestMatchingAddress(string ipAddress)
		{
			// An IPv6 target gives 16 bytes against 4-byte local addresses, and CountMatchingBytes
			// then reads past the shorter array if the first four match.
			byte[] maskingAddressBytes = IPAddress.Parse(ipAddress).GetAddressBytes();
			SubnetInfo[] localhosts = GetLocalInterfaces();
			
			int iMatchPercent = 0;
			int position = 0;
			// The interface sharing the longest leading byte run with the target wins; ties keep
			// the earlier one, and with no match at all index 0 is returned. No up IPv4 interface
			// leaves the array empty and indexing throws.
			for (int i = 0; i < localhosts.Length; i++)
			{
				byte[] currAddress = localhosts[i].Address.GetAddressBytes();
				int req = CountMatchingBytes(maskingAddressBytes, currAddress);
				if (req > iMatchPercent)
				{
					iMatchPercent = req;
					position = i;
				}
			}
			return localhosts[position].Address.ToString();
		}
		/// <summary>
		/// Метод получения MAC адреса локального интерфейса из списка доступных
		/// Данная реализация возвращает интерфейс, адрес которого совпадает с адресом
		/// входного параметра по наибольшему числу первых байтов
		/// </summary>
		/// <param name="ipAddress"></param>
		/// <returns></returns>
		[Obsolete("Говнокод, устарело")]
		public static string GetBestMatchingMacAddress(string ipAddress)
		{
			byte[] maskingAddressBytes = IPAddress.Parse(ipAddress).GetAddressBytes();
			SubnetInfo[] localhosts = GetLocalInterfaces();

			int iMatchPercent = 0;
			int position = 0;
			for (int i = 0; i < localhosts.Length; i++)
			{
				byte[] currAddress = localhosts[i].Address.GetAddressBytes();
				int req = CountMatchingBytes(maskingAddressBytes, currAddress);
				if (req > iMatchPercent)
				{
					iMatchPercent = req;
					position = i;
				}
			}
			return localhosts[position].MacAddress;
		}
		/// <summary>
		/// Метод получения количества одинаковых последовательных байтов с начала адреса, чем больше тем лучше
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		/// <returns></returns>
		private static int CountMatchingBytes(byte[] first, byte[] second)
		{
			int percentage = 0;
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					break;
				}
				percentage++;
			}
			return percentage;
		}






	}
}




namespace Mp4Boxes
{
	using System;
	using System.Net;


	// ReSharper disable once CheckNamespace



	/// <summary>
	/// Параметры сетевого интерфейса
	/// </summary>
	public class SubnetInfo
	{
		/// <summary>
		/// IP address of the interface.
		/// </summary>
		public IPAddress Address;
		/// <summary>
		/// Subnet address.
		/// </summary>
		public IPAddress Network;
		/// <summary>
		/// Subnet mask.
		/// </summary>
		public IPAddress Mask;
		/// <summary>
		/// MAC-address.
		/// </summary>
		public string MacAddress;


		public SubnetInfo(IPAddress address, IPAddress network, IPAddress mask, string macAddress)
		{
			Address = address;
			Network = network;
			Mask = mask;
			MacAddress = macAddress;
		}
	}
}




namespace Mp4Boxes
{
	using System;


	/// <summary>
	/// Dispose and the finalizer do nothing and the target is ignored, so this fits where an
	/// IDisposable is required but nothing has to be released.
	/// </summary>
	internal class NoOpDisposable : IDisposable
	{
		public NoOpDisposable(Object target)
		{

		}
		~NoOpDisposable()
		{
			//noop
		}
		public void Dispose()
		{
			//noop
		}
	}
}

namespace Mp4Boxes
{
	public static class MemoryAlignment
	{
		
		private const int PageSize = 0x1000;
		private const int PageSizeMinusOne = PageSize - 1;



		public static int AlignToPage(int size)
		{
			// Rounds up to a multiple of 4096: 1 gives 4096, 4096 stays 4096, 4097 gives 8192; 0
			// stays 0, and sizes near int.MaxValue overflow.
			return (size + PageSizeMinusOne) / PageSize * PageSize;
		}
	}
}
