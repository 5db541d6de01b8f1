namespace RequestProcessors
{
	using System;
	using Gardalor;
	using Logging;

	internal interface IRecordSource : IDisposable
	{
		/// <summary>
		/// The handler receives the disposed source itself, so one handler can serve several
		/// sources.
		/// </summary>
		event Action<IRecordSource> Disposed;

		uint GetFlagBits(MediaTrack track);

		ushort GetTrackCode(MediaTrack track);

		ReferencedEnumerable<ByteSegment> EnumerateRecords(int count);
	}
}
