/*
 * Status events, mostly bare marker classes that pass a fixed error flag to a shared abstract
 * base. The flag is true for the not-initialized, initialize-failed, FdbLoadError, low-FPS, GPU
 * and replication-error events and false for the rest. As a result, each error event with a
 * "Fixed" counterpart has the opposite flag there. A few events also carry a value: progress,
 * frames per second or index counts. ServerCacheLoaded derives from RawEvent directly and has no
 * flag.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

namespace FaceRecognition.Events
{
	[Serializable]
	[MustHavePointer]
	public abstract class ServerStatusEvent : RawEvent
	{
		/// <summary>
		/// Set once by the derived constructor. Each derived class passes a constant, so the flag
		/// is fixed per event type.
		/// </summary>
		private readonly bool _errorOccurred;

		public bool ErrorOccurred => _errorOccurred;

		protected ServerStatusEvent(bool errorOccurred)
		{
			_errorOccurred = errorOccurred;
		}
	}

	/// <summary>
	/// This event and the other NnEngine events, plus GpuNotWorkingEvent, carry
	/// DistributeEventOnArchiveServer(true, false). The cache, Fdb, FPS, replication and index
	/// events do not.
	/// </summary>
	[Serializable]
	[MustHavePointer]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("E97CAE89-CAAB-4D30-A656-33C1E64645F8")]
	public class NnEngineNotInitializedEvent : ServerStatusEvent
	{
		public NnEngineNotInitializedEvent() : base(true)
		{
		}
	}

	[Serializable]
	[MustHavePointer]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("D6950428-BDE4-4324-B71E-5113CD324939")]
	public class NnEngineInitializedEvent : ServerStatusEvent
	{
		public NnEngineInitializedEvent() : base(false)
		{
		}
	}

	[Serializable]
	[MustHavePointer]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("2AAFD0F3-339A-46B5-9A15-6FA742416999")]
	public class NnEngineInitializingEvent : ServerStatusEvent
	{
		public NnEngineInitializingEvent() : base(false)
		{
		}
	}

    [Serializable]
    [MustHavePointer]
    [Guid("7004D7C3-0641-4582-B7EA-062067A3D740")]
    public class CacheLoadedEvent : ServerStatusEvent
    {
        public CacheLoadedEvent() : base(false)
        {
        }
    }

    [Serializable]
    [MustHavePointer]
    [Guid("3F580957-CE6A-4ED2-B076-B300D4D1664F")]
    public class CacheLoadingEvent : ServerStatusEvent
    {
        /// <summary>
        /// Stored as given; no range is enforced.
        /// </summary>
        private readonly double _progress;
        public double Progress => _progress;
        public CacheLoadingEvent(double progress) : base(false)
        {
            _progress = progress;
        }
    }

    [Serializable]
	[MustHavePointer]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("0960C339-05A8-4451-A78A-57E34441F14C")]
	public class NnEngineInitializeFailedEvent : ServerStatusEvent
	{
		/// <summary>
		/// Flags an error just as NnEngineNotInitializedEvent does; neither carries any detail
		/// beyond the flag.
		/// </summary>
		public NnEngineInitializeFailedEvent() : base(true)
		{
		}
	}

	[Serializable]
	[MustHavePointer]
	[Guid("1AC6DD27-64C7-4D99-B177-8463D8172361")]
	public class FdbLoadErrorEvent : ServerStatusEvent
	{
		/// <summary>
		/// Paired with FdbLoadErrorFixedEvent, whose flag is false.
		/// </summary>
		public FdbLoadErrorEvent() : base(true)
		{
		}
	}

	[Serializable]
	[MustHavePointer]
	[Guid("E5747DB2-5408-43F0-9444-9564CF48D137")]
	public class FdbLoadErrorFixedEvent : ServerStatusEvent
	{
		public FdbLoadErrorFixedEvent() : base(false)
		{
		}
	}

	[Serializable]
	[MustHavePointer]
	[Guid("851E3D79-0820-4C06-A576-CDDA818BC42A")]
	public class LowFpsWarningEvent : ServerStatusEvent
	{
		/// <summary>
		/// The value is stored as given, and the event always reports ErrorOccurred as true.
		/// </summary>
		private readonly double _fps;

		public double Fps => _fps;

		public LowFpsWarningEvent(double fps) : base(true)
		{
			_fps = fps;
		}
	}

	[Serializable]
	[MustHavePointer]
	[Guid("94AB04C0-14B3-49BA-B240-4DD41635ED31")]
	[DistributeEventOnArchiveServer(true, false)]
	public class GpuNotWorkingEvent : ServerStatusEvent
	{
		public GpuNotWorkingEvent() : base(true)
		{
		}
	}

    /// <summary>
    /// Derives from RawEvent rather than ServerStatusEvent, so it has no ErrorOccurred and carries
    /// no data.
    /// </summary>
    [Serializable]
    [MustHavePointer]
    [Guid("41BB1825-72F4-4F23-8B9F-1EE664AF92E1")]
    public class ServerCacheLoaded : RawEvent
    {
    }

    /// <summary>
    /// The four replication events differ only in type and flag; only StorageReplicationErrorEvent
    /// sets the flag to true.
    /// </summary>
    [Serializable]
    [MustHavePointer]
    [Guid("E777F3D1-535C-406F-AFC2-96BDE3657217")]
    public class StorageReplicatingEvent : ServerStatusEvent
    {
        public StorageReplicatingEvent() : base(false)
        {
        }
    }

    [Serializable]
    [MustHavePointer]
    [Guid("0A74BA42-72C6-485A-B816-C53B29ED26E8")]
    public class StorageReplicatedEvent : ServerStatusEvent
    {
        public StorageReplicatedEvent() : base(false)
        {
        }
    }

    [Serializable]
    [MustHavePointer]
    [Guid("77B80A23-8DB6-4D3F-8C53-A0AF67BF2EBF")]
    public class StorageReplicationErrorEvent : ServerStatusEvent
    {
        public StorageReplicationErrorEvent() : base(true)
        {
        }
    }

    [Serializable]
    [MustHavePointer]
    [Guid("4870DFF4-BD79-4C6F-A23E-A9E24AAF950E")]
    public class StorageReplicationErrorFixedEvent : ServerStatusEvent
    {
        public StorageReplicationErrorFixedEvent() : base(false)
        {
        }
    }

    [Serializable]
    [MustHavePointer]
    public abstract class UpdateDatabaseIndicesEvent : ServerStatusEvent
    {
        /// <summary>
        /// Counts of indices handled, stored as given with no check that success plus failed equals
        /// total.
        /// </summary>
        private readonly int _total;
        private readonly int _success;
        private readonly int _failed;

        /// <summary>
        /// Both derived index events report ErrorOccurred as false, whatever the failed count.
        /// </summary>
        protected UpdateDatabaseIndicesEvent(int total, int success, int failed) : base(false)
        {
            _total = total;
            _success = success;
            _failed = failed;
        }

        public int Total => _total;
        public int Success => _success;
        public int Failed => _failed;
    }

    [Serializable]
    [MustHavePointer]
    [Guid("3D0A5087-02CE-4FE7-A331-C03570A87DDD")]
    public class UpdatingInvalidIndicesEvent : UpdateDatabaseIndicesEvent
    {
        /// <summary>
        /// Differs from InvalidIndicesInDatabaseFixedEvent only in type; both carry the same three
        /// counts.
        /// </summary>
        public UpdatingInvalidIndicesEvent(int total, int success, int failed) : base(total, success, failed)
        {
        }
    }

    [Serializable]
    [MustHavePointer]
    [Guid("DF78396E-45AA-420A-8710-1FCBAE8A912F")]
    public class InvalidIndicesInDatabaseFixedEvent : UpdateDatabaseIndicesEvent
    {
        public InvalidIndicesInDatabaseFixedEvent(int total, int success, int failed)
            : base(total, success, failed)
        {
        }
    }
}
