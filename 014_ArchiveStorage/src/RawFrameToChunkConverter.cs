/*
 * Turns raw frames of one archive key into chunks. Any conversion error is logged and reported as
 * false with a null chunk instead of throwing. It owns its converter, so the create validator sees
 * only this key's frames.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
	class RawFrameToChunkConverter : ArchiveCommon.RawFrameConverterBase
	{
		readonly ArchiveCommon.ArchiveKey _archiveKey;
		readonly RawFrameConverter _converter;

		public RawFrameToChunkConverter(ArchiveCommon.FrameDecodingService frameDecodingService, ArchiveCommon.ArchiveKey archiveKey)
		{
			if(frameDecodingService == null)
				throw new ArgumentNullException(nameof(frameDecodingService));
			
			_archiveKey = archiveKey;
			_converter = new RawFrameConverter(frameDecodingService);
		}

		public Boolean TryCreateMediaChunk(RawFrameWrapper frame, out ArchiveCommon.ChunkReader chunk)
		{
			chunk = null;
			try
			{
				chunk = _converter.CreateMediaChunk(frame, _archiveKey);
				return true;
			}
			catch (Exception ex)
			{
				ArchiveLogs.ErrorLog.LogException(ex, "Error in rawframetomediachhunkconverter.trycreate.");
			}
			return false;
		}
	}
}
