/*
 * Holds the store, readiness flag and barrier event queue that command executors read, all fixed
 * at construction. Only the cancellation flag changes afterwards: SetBarrierDisabled sets it and
 * IsCancelled reads it.
 */
namespace PlateDatabase
{
	class BarrierExecutionContext : ICarContext
	{
		private readonly ICarStore _store;

		private readonly bool _isReady;

		private readonly CommonTools.DataQueue.DataQueue<AutoVPRSPlugin.CmdBarrierEvent> _barrierQueue;

		/// <summary>
		/// Starts false, and the group and record executors return empty results while it is true.
		/// </summary>
		private bool _isCancelled;

		public BarrierExecutionContext(ICarStore store,
			bool isReady,
			CommonTools.DataQueue.DataQueue<AutoVPRSPlugin.CmdBarrierEvent> barrierQueue)
		{
			_store = store;
			_isReady = isReady;
			_barrierQueue = barrierQueue;
		}

		public ICarStore Store
		{
			get { return _store; }
		}

		public bool IsReady
		{
			get { return _isReady; }
		}

		public CommonTools.DataQueue.DataQueue<AutoVPRSPlugin.CmdBarrierEvent> BarrierQueue
		{
			get { return _barrierQueue; }
		}

		public bool IsCancelled()
		{
			return _isCancelled;
		}

		public void SetBarrierDisabled(bool value)
		{
			_isCancelled = value;
		}
	}
}
