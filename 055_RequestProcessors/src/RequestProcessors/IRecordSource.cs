/*
 * Disposable source of media records that gives per-track flag bits and initial sequence numbers,
 * enumerates byte segments and registers disposal handlers.
 */
namespace RequestProcessors
{
	using System;
	using Gardalor;
	using Logging;

	internal interface IRecordSource : IDisposable
	{
		/// <summary>
		/// Each handler is given the source itself.
		/// </summary>
		void Disposed(Action<IRecordSource> handler);
		void Disposed2(Action<IRecordSource> handler);

		uint GetFlagBits(MediaTrack track);

		ushort GetInitialSequenceNumber(MediaTrack track);

		ReferencedEnumerable<ByteSegment> EnumerateRecords(int count);
	}
}
