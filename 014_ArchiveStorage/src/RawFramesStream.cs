/*
 * Reads chunks with their dependencies from an archive stream and turns them into raw-frame
 * chunks. ReadRawFrames keeps asking the stream until one of three things happens: the request is
 * filled, the stream returns nothing, or a minute passes without a converted frame.
 * TryConvertChunk decodes each dependency and then the main frame through one shared converter.
 * Disposing releases the underlying stream when it is disposable.
 */
using System;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
	class RawFramesStream : ArchiveCommon.IRawFramesSource, ArchiveCommon.IChunkReader<ArchiveCommon.RawFrameChunk>, IDisposable
	{
		readonly ArchiveCommon.ArchiveStream _archiveStream;
		readonly ArchiveCommon.ArchiveKey _archiveKey;
		readonly RawFrameConverter _converter;
		Boolean _disposed;

		public RawFramesStream(ArchiveCommon.FrameDecodingService frameDecodingService, ArchiveCommon.ArchiveStream archiveStream, ArchiveCommon.ArchiveKey archiveKey)
		{
			if(frameDecodingService == null)
				throw new ArgumentNullException(nameof(frameDecodingService));
			
			_archiveStream = archiveStream;
			_archiveKey = archiveKey;
			_converter = new RawFrameConverter(frameDecodingService);
		}

		public ArchiveCommon.RawFrameChunk[] ReadRawFrames(ArchiveCommon.ChunkRequest request, out MediaStreamStatuses status)
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(RawFramesStream));
			
			ArchiveCommon.RawFrameChunk[] array = new ArchiveCommon.RawFrameChunk[request.Count];
			
			int offset = 0;
			int lastFrameTick = Environment.TickCount;

			do
			{
				// Each pass asks only for the slots still empty, reusing the original position,
				// direction and flags. With Count 10 and 6 frames kept, the next pass asks for 4.
				ArchiveCommon.ChunkRequest nextRequest = new ArchiveCommon.ChunkRequest(){Position = request.Position, Count = request.Count - offset, Direction = request.Direction, Flags = request.Flags};
				
				MediaChunkWithDependencies[] chunks = ((ArchiveCommon.IChunkReader<MediaChunkWithDependencies>)_archiveStream).ReadChunks(nextRequest, out status);
				
				if (chunks.Length == 0)
					break;
				
				foreach (MediaChunkWithDependencies chunk in chunks)
				{
					ArchiveCommon.RawFrameChunk rawChunk;
					// Chunks that fail to convert are dropped and use no slot.
					if (TryConvertChunk(chunk, out rawChunk))
					{
						array[offset++] = rawChunk;
						lastFrameTick = Environment.TickCount;
					}
				}
			}
			while (offset < request.Count && !ArchiveCommon.TimeHelper.IsIntervalElapsed(ref lastFrameTick, 60000d));

			// A read that kept no frames is reported as end of stream, whatever the archive stream
			// returned.
			if (offset == 0)
				status = MediaStreamStatuses.EndOfStream;
			
			// Trims unused slots so the caller gets exactly the converted frames.
			Array.Resize(ref array, offset);
			return array;
		}

		bool TryConvertChunk(MediaChunkWithDependencies source, out ArchiveCommon.RawFrameChunk result)
		{
			if (_disposed)
				throw new ObjectDisposedException(nameof(RawFramesStream));

			Boolean success = true;
			
			result = new ArchiveCommon.RawFrameChunk();
			
			Int32 dependenciesCount = source.Dependencies.Length;
			if (dependenciesCount > 0)
			{
				result.Dependencies = new RawFrameWrapper[dependenciesCount];
				int t = 0;
				// Dependencies go through the converter first and in order, so its restore
				// validator sees them before the main frame.
				foreach (ArchiveCommon.ArchiveItemRecord i in source.Dependencies)
				{
					RawFrameWrapper rawFrame;
					if (_converter.TryCreateRawFrame(i.Frame, _archiveKey, out rawFrame))
					{
						result.Dependencies[t] = rawFrame;
						t++;
					}
					else
					{
						// A failed dependency stops the rest and leaves null slots. The main frame
						// is still converted, but the false result makes the caller drop the whole
						// chunk.
						success = false;
						break;
					}
				}
			}

			RawFrameWrapper chunk;
			if (_converter.TryCreateRawFrame(source.Chunk.Frame, _archiveKey, out chunk))
				result.Chunk = chunk;
			else
				success = false;
			
			return success;
		}

		ArchiveCommon.RawFrameChunk[] ArchiveCommon.IChunkReader<ArchiveCommon.RawFrameChunk>.ReadChunks(ArchiveCommon.ChunkRequest request, out MediaStreamStatuses status) => ReadRawFrames(request, out status);

		public void Dispose()
		{
			if (_disposed)
				return;

			// Set before the stream is disposed, so later reads throw ObjectDisposedException and
			// a second Dispose does nothing.
			_disposed = true;
			
			IDisposable archiveStream = _archiveStream as IDisposable;
			if(archiveStream!=null)
				archiveStream.Dispose();
		}
	}
}
