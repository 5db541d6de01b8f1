using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Gardalor.Util
{
	/// <summary>
	/// A named system lock that other processes see: an advisory lock (flock) on a file named after
	/// the object in a shared folder. It replaces named mutexes and events where the runtime keeps
	/// those inside one process (Mono). A shared hold marks a running program (several may hold it);
	/// an exclusive hold is a lock or a single-instance guard. Each instance is its own file handle,
	/// so two instances in one process exclude each other as two processes do.
	/// </summary>
	public sealed class NamedFileLock : IDisposable
	{
		private const int LOCK_SH = 1;
		private const int LOCK_EX = 2;
		private const int LOCK_NB = 4;
		private const int LOCK_UN = 8;

		[DllImport("libc", SetLastError = true)]
		private static extern int flock(int fd, int operation);

		private readonly FileStream file;
		// flock lets a second take through the same handle pass, so threads of this process queue here.
		private readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1);
		private bool exclusiveHeld;

		/// <summary>True where named mutexes and events are not shared between processes.</summary>
		public static bool IsNeeded
		{
			get { return Type.GetType("Mono.Runtime") != null; }
		}

		public NamedFileLock(string name)
		{
			string folder = Path.Combine(Path.GetTempPath(), "GardalorLocks");
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, name.Replace('\\', '_').Replace('/', '_') + ".lock");
			file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
		}

		private int Descriptor
		{
			get { return file.SafeFileHandle.DangerousGetHandle().ToInt32(); }
		}

		/// <summary>Takes the lock, waiting up to timeout milliseconds (-1: without limit).</summary>
		public bool TryAcquire(int timeout, bool exclusive = true)
		{
			int started = Environment.TickCount;
			if (exclusive && !gate.Wait(timeout))
			{
				return false;
			}
			int operation = (exclusive ? LOCK_EX : LOCK_SH) | LOCK_NB;
			while (flock(Descriptor, operation) != 0)
			{
				if (timeout >= 0 && unchecked(Environment.TickCount - started) >= timeout)
				{
					if (exclusive)
					{
						gate.Release();
					}
					return false;
				}
				Thread.Sleep(1);
			}
			exclusiveHeld = exclusive;
			return true;
		}

		public void Release()
		{
			flock(Descriptor, LOCK_UN);
			if (exclusiveHeld)
			{
				exclusiveHeld = false;
				gate.Release();
			}
		}

		/// <summary>Opens the named lock and holds it; null when another holder keeps it from being taken.</summary>
		public static NamedFileLock Hold(string name, bool exclusive)
		{
			NamedFileLock fileLock = new NamedFileLock(name);
			if (fileLock.TryAcquire(0, exclusive))
			{
				return fileLock;
			}
			fileLock.Dispose();
			return null;
		}

		/// <summary>Whether any handle (in this or another process) holds the named lock.</summary>
		public static bool IsHeld(string name)
		{
			using (NamedFileLock probe = new NamedFileLock(name))
			{
				if (!probe.TryAcquire(0))
				{
					return true;
				}
				probe.Release();
				return false;
			}
		}

		public void Dispose()
		{
			file.Dispose();
		}
	}
}
