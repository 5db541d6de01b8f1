/*
 * Converts frames between the live raw-frame form and archive chunks, in both directions. Each
 * direction has its own flow validator whose state carries from call to call. This ties an
 * instance to one stream's frame order: frames are expected in the order they flow, and restored
 * dependent frames take their previous id from that state.
 */
using Gardalor;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
	using System;

	class RawFrameConverter
	{
		readonly ArchiveCommon.FrameDecodingService _frameDecodingService;
		readonly RawFramesFlowDependsValidator _createValidator = new RawFramesFlowDependsValidator(nameof(CreateMediaChunk));
		readonly RawFramesFlowDependsValidator _restoreValidator = new RawFramesFlowDependsValidator(nameof(TryCreateRawFrame));

		public RawFrameConverter(ArchiveCommon.FrameDecodingService frameDecodingService)
		{
			if(frameDecodingService == null)
				throw new ArgumentNullException(nameof(frameDecodingService));
			
			_frameDecodingService = frameDecodingService;
		}

		public ArchiveCommon.ChunkReader CreateMediaChunk(RawFrameWrapper frame, ArchiveCommon.ArchiveKey description)
		{
			// Validation runs before packing. An exception here, like any other in this method,
			// propagates to the caller.
			_createValidator.ValidateNextFrame(frame);
			
			Byte[] additionalData = frame.GetAdditionalData();
			
			ArchiveCommon.ChunkInfo info = new ArchiveCommon.ChunkInfo(frame.TimeStamp, frame.Id, frame.DependenciesCount, frame.EncodingFormat, frame.IsSourceStreamHasBFrames);

			// The header info, the optional additional data and the undecoded payload go into one
			// chunk. The reverse path decodes the payload using the stored encoding format.
			return ArchiveCommon.ChunkReader.Create(description, info, additionalData, frame.UndecodedRefData);
		}

		public Boolean TryCreateRawFrame(ArchiveCommon.ChunkReader chunk, ArchiveCommon.ArchiveKey description, out RawFrameWrapper rawFrame)
		{
			rawFrame = null;
			
			try
			{
				FrameTypes type = FrameTypes.Video;
				if (description.MediaType == MediaTypes.Audio)
					type = FrameTypes.Audio;
				
				ArchiveCommon.ChunkInfo info = chunk.Info;
				
				rawFrame = _frameDecodingService.CreateRawFrame(type, info.EncodingFormat, new BufferSegments.BufferSegment<byte>(chunk.Data.GetArray(), chunk.Data.GetOffset(), chunk.Data.GetCount()));
				if (chunk.AdditionalData != null)
					rawFrame.SetAdditionalData(chunk.AdditionalData);
				
				// The NMJPEG swap must come before the fields below, because it installs a new
				// wrapper that lacks them.
				ReplaceNmjpegFrame(chunk.AdditionalData, ref rawFrame);
				
				rawFrame.Id = info.Id;
				rawFrame.TimeStamp = info.TimeStamp;
				rawFrame.IsSourceStreamHasBFrames = info.GetHasBFrames();
				rawFrame.ReceivedTime = DateTime.UtcNow;
				// Only dependent frames get a previous id. It is read from the restore validator
				// before this frame is passed to it.
				if (rawFrame.DependenciesCount > 0)
					rawFrame.PrevFrameId = _restoreValidator.PrevFrameId;
				
				_restoreValidator.ValidateNextFrame(rawFrame);
				return true;
			}
			catch (Exception e)
			{
				// On failure rawFrame may already hold a partly built frame, so callers must rely
				// on the return value.
				ArchiveLogs.ErrorLog.LogException(e, "Could not convert data from the archive format to the RAWFrame format.");
				return false;
			}
		}

		void ReplaceNmjpegFrame(Byte[] additionalData, ref RawFrameWrapper frame)
		{
			RawMJPEGFrame mjpegFrame = frame.Frame as RawMJPEGFrame;
			// Only an MJPEG frame flagged as NMJPEG is replaced. The new wrapper gets the same
			// undecoded data and, if present, the additional data.
			if (mjpegFrame != null && mjpegFrame.IsNMjpegFrame)
			{
				frame = RawFrameWrapper.CreateFromRawFrame(new RawNMJPEGFrame { UndecodedRefData = mjpegFrame.UndecodedRefData });
				
				if(additionalData!=null)
					frame.SetAdditionalData(additionalData);
			}
		}
	}
}
