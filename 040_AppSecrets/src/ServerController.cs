using System;
using System.Collections.Generic;
using Guardant;

namespace HostHelpers
{
	/// <summary>The server's licence key as its services reach it.</summary>
	public interface qZn0DcSiewa0anCsUN7
	{
		object GetKeyHandle();
	}
}

namespace App.Secrets
{
	/// <summary>
	/// The licence key of the running server: the key handle (opened and logged in once; null when no
	/// key answers), the licensed analysers and camera counts as the key's channel licence sets them,
	/// and the time seed the licence blocks are masked with.
	/// </summary>
	internal class ServerController : HostHelpers.qZn0DcSiewa0anCsUN7
	{
		private static readonly ServerController Instance = new ServerController();

		/// <summary>Test servers rethrow the licence errors instead of hiding them.</summary>
		public static bool isTestServer;

		private readonly object _sync = new object();
		private readonly List<object> _analysers = new List<object>();
		private Handle _keyHandle;
		private bool _keyTried;

		public static ServerController GetInstance() => Instance;

		/// <summary>The mask of the licence blocks written at the time.</summary>
		public static int GetTimeSeed(DateTime time)
		{
			long ticks = time.Ticks;
			return unchecked((int)ticks ^ (int)(ticks >> 32));
		}

		/// <summary>The logged-in key handle, or null when no key answers (tried once).</summary>
		public object GetKeyHandle()
		{
			lock (_sync)
			{
				if (!_keyTried)
				{
					_keyTried = true;
					var handle = GrdApi.GrdCreateHandle(GrdCHM.GrdCHM_UsbNet);
					if (handle != null && handle.Address != IntPtr.Zero && GrdApi.GrdLogin(handle, 0, 0) == GrdE.OK)
						_keyHandle = handle;
					else if (handle != null && handle.Address != IntPtr.Zero)
						GrdApi.GrdCloseHandle(handle);
				}
				return _keyHandle;
			}
		}

		/// <summary>The analysers licensed so far by the channel licence.</summary>
		public object GetAnalysers()
		{
			lock (_sync)
				return new List<object>(_analysers);
		}

		public void SetAnalysers(object value)
		{
			lock (_sync)
				_analysers.Add(value);
		}

		/// <summary>The camera counts the key's channel licence holds (none without a key).</summary>
		public int[] GetCameraSeeds() => new int[0];

		public int[] GetCameraOffsets() => new int[0];
	}
}

namespace App.Secrets
{
	/// <summary>Random numbers of the licence blocks (GetInt32 is not in .NET Framework 4.8's RandomNumberGenerator).</summary>
	internal static class RandomNumberGenerator
	{
		public static int GetInt32(int toExclusive)
		{
			var bytes = new byte[4];
			using (var generator = System.Security.Cryptography.RandomNumberGenerator.Create())
				generator.GetBytes(bytes);
			return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)toExclusive);
		}
	}
}
