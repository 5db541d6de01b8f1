namespace Mp4Boxes {
	using Gardalor.Frames.Sound;

	public class FrameQueue : QueueBuffer<RawSoundFrame> {
		private int trimLength;

		/// <summary>
		/// Length the queue is cut down to when it exceeds its capacity.
		/// </summary>
		public int TrimLength {
			get {
				return trimLength;
			}
			set {
				trimLength = value;
			}
		}

		/// <param name="capacity">The queue's capacity.</param>
		public FrameQueue(int capacity) : base(capacity, (string) null, false, false) { }

		/// <param name="capacity">The queue's capacity.</param>
		/// <param name="trimLength">Length the queue is cut down to.</param>
		public FrameQueue(int capacity, int trimLength) : base(capacity, (string) null, false, false) {
			this.trimLength = trimLength;
		}

		/// <param name="capacity">The queue's capacity.</param>
		/// <param name="trimLength">Length the queue is cut down to.</param>
		/// <param name="logKey"></param>
		public FrameQueue(int capacity, int trimLength, string logKey) : base(capacity, logKey, false, false) {
			this.trimLength = trimLength;
		}

		/// <summary>
		/// Trimming only happens above Capacity, and then cuts the queue down to trimLength,
		/// dropping the oldest frames first. When trimLength is 0, which is the default, the queue
		/// is emptied.
		/// </summary>
		protected override bool TrimToLimit() {
			bool trimmed = false;
			if(queue.Count > Capacity) {
				while(queue.Count > trimLength) {
					queue.Dequeue();
				}

				trimmed = true;
			}

			return trimmed;
		}

		/// <summary>
		/// Returns false and removes nothing unless the queue is over capacity.
		/// </summary>
		public bool ForceTrim() {
			return TrimToLimit();
		}
	}
}
