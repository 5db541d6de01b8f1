/*
 * Turns HEVC RTP payloads into pooled Annex B frames. PushPacket unpacks aggregation,
 * fragmentation and PACI payloads through HevcRtpPayloadReader and sends the rest through a
 * StreamSplitWriter kept per mode, so every NAL unit reaches ProcessNalUnit. Parameter sets are
 * stored by id and also buffered with the frame. Slices are buffered behind start codes once their
 * header parses against the stored SPS and PPS. Finished frames appear either in CurrentFrame,
 * when a later unit forces a flush, or as the result of GetNextFrame, which holds back the first
 * picture.
 */
#pragma warning disable 1591

namespace Mp4Boxes
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using HevcNaluType = Basic.Parsing.ContentLevel.HEVC.HevcNaluType;
	using HevcSliceType = Basic.Parsing.ContentLevel.HEVC.HevcSliceType;
	using HevcPacketizationMode = Basic.Parsing.ContentLevel.Hevc.RtspHevcPacketizationMode;
	using RawHevcFrame = Gardalor.Frames.Video.RawHevcFrame;
	using DataSizeOutOfRangeException = Basic.Exceptions.DataSizeOutOfRangeException;

	internal class HevcDepacketizer
	{
		/// <summary>
		/// Four-byte Annex B start code, used before parameter sets and the first slice of a
		/// picture, as the writers' split pattern, and before every entry of parameterSetsData.
		/// </summary>
		public static readonly byte[] StartCodeLong = new byte[] { 0, 0, 0, 1 };
		private static readonly byte[] StartCodeShort = new byte[] { 0, 0, 1 };
		private readonly BufferPool bufferPool;

		/// <summary>
		/// Frame left behind by a flush during ProcessNalUnit; GetNextFrame sets it to null, so it
		/// must be read before the next drain.
		/// </summary>
		public RawHevcFrame CurrentFrame
		{
			get { return this.currentFrame; }
			private set { this.currentFrame = value; }
		}

		/// <summary>
		/// Tables keyed by parameter set id; UpdateParameterSet replaces an entry only when the new
		/// bytes differ.
		/// </summary>
		private readonly Dictionary<int, BufferedNalUnit> videoParameterSets = new Dictionary<int, BufferedNalUnit>();
		private readonly Dictionary<int, BufferedNalUnit> sequenceParameterSets = new Dictionary<int, BufferedNalUnit>();
		private readonly Dictionary<int, BufferedNalUnit> pictureParameterSets = new Dictionary<int, BufferedNalUnit>();

		/// <summary>
		/// Accumulates the start codes and NAL bytes of the access unit being assembled until
		/// ToSegment hands them out.
		/// </summary>
		private readonly ChunkedBuffer frameBuffer = new ChunkedBuffer(10);
		private readonly HevcRtpPayloadReader payloadReader = new HevcRtpPayloadReader();

		private readonly Dictionary<HevcPacketizationMode, StreamSplitWriter> writers = new Dictionary<HevcPacketizationMode, StreamSplitWriter>();
		private readonly ErrorReporter errorReporter = new ErrorReporter(1800000, false);

		/// <summary>
		/// Set only by ProcessSlice, so parameter sets and SEI on their own never make FlushFrame
		/// or GetNextFrame produce a frame.
		/// </summary>
		private bool hasPendingData;

		private int framesSinceKeyFrame;

		/// <summary>
		/// Tells RebuildParameterSets that a table gained or changed an entry since the blob was
		/// last built.
		/// </summary>
		private bool parameterSetsChanged;

		private byte[] parameterSetsData;

		/// <summary>
		/// First slice header parsed since the last drain; GetNextFrame checks it to detect
		/// pictures that span drains.
		/// </summary>
		private SliceHeader firstSliceHeader;

		/// <summary>
		/// Type of the most recent slice, so the last slice pushed decides the frame class in
		/// BuildFrame.
		/// </summary>
		private HevcSliceType sliceType = HevcSliceType.Undefined;

		/// <summary>
		/// Becomes true when the first picture is parked in heldBuffer; only Reset clears it.
		/// </summary>
		private bool firstFrameHeld;

		/// <summary>
		/// Once set, GetNextFrame stops returning frames, and each picture is emitted by FlushFrame
		/// when the next picture's first slice arrives.
		/// </summary>
		private bool sliceSplitMode;

		/// <summary>
		/// While true, slices are parsed but not buffered, and P or B frames are dropped.
		/// </summary>
		private bool waitingForKeyFrame = true;


		private ArchiveReadContext.ByteBuffer heldBuffer;

		private RawHevcFrame currentFrame;

		public HevcDepacketizer(BufferPool pool)
		{
			this.bufferPool = pool;
		}

		/// <summary>
		/// Takes the six type bits after the forbidden bit of the first header byte; for example,
		/// 0x26 gives (0x26 &gt;&gt; 1) &amp; 0x3F = 19.
		/// </summary>
		public static HevcNaluType GetNaluType(int header)
		{
			return (HevcNaluType)((header >> 1) & 0x3F);
		}

		public void PushPacket(byte[] data, int offset, int length)
		{
			// The type field of the payload header picks the path: aggregation, fragmentation and
			// PACI payloads are unpacked first, and anything else is fed to the splitter for its
			// type.
			HevcPacketizationMode mode = (HevcPacketizationMode)GetNaluType(data[offset]);

			if (mode >= HevcPacketizationMode.AP && mode <= HevcPacketizationMode.PACI)
			{
				ProcessAggregatedPayload(data, offset, length);
				return;
			}

			GetWriter(mode).Write(data, offset, length);
		}

		protected virtual bool IsNaluAccepted(byte[] data, int offset, int length)
		{
			return true;
		}

		/// <summary> 
		/// Depacketization of buffers containing a range of embedded NAL Unit
		/// </summary>
		private void ProcessAggregatedPayload(byte[] data, int offset, int length)
		{
			HevcPacketizationMode mode = (HevcPacketizationMode)GetNaluType(data[offset]);
			List<ByteBuffer> units;
			switch (mode)
			{
				case HevcPacketizationMode.AP:
					units = this.payloadReader.ReadAggregationPacket(data, offset, length, 0);
					break;

				case HevcPacketizationMode.FU:
					units = this.payloadReader.ReadFragmentationUnit(data, offset, length, 0);
					break;

				case HevcPacketizationMode.PACI:
					units = this.payloadReader.ReadPaciPacket(data, offset, length);
					break;

				default:
					this.ProcessNalUnit(data, offset, length);
					return;
			}

			// The units live in the reader's shared list, which its next read clears, so they are
			// written out before returning.
			StreamSplitWriter writer = GetWriter(mode);
			foreach (ByteBuffer unit in units)
			{
				writer.Write(unit.GetArray(), unit.GetOffset(), unit.GetCount());
			}
		}

		private StreamSplitWriter GetWriter(HevcPacketizationMode mode)
		{
			StreamSplitWriter writer;
			// Writers are cached per mode so each keeps its own partial stream between packets;
			// SingleNalUnit data is split back into ProcessAggregatedPayload, and every other mode
			// goes straight into ProcessNalUnit.
			if (!this.writers.TryGetValue(mode, out writer))
			{
				writer = new StreamSplitWriter(
					mode == HevcPacketizationMode.SingleNalUnit
						? new Action<byte[], int, int>(ProcessAggregatedPayload)
						: new Action<byte[], int, int>(ProcessNalUnit),
					new VclStartCodeScanner(),
					StartCodeLong);
				this.writers.Add(mode, writer);
			}

			return writer;
		}

		/// <summary>
		/// Depacketization of buffers containing a HEVC Network Abstraction Unit (Single NAL Unit per RTP Packet)
		/// </summary>
		/// <param name="data">Input buffer</param>
		/// <param name="offset">Offset to start depacketizing from</param>
		/// <param name="length">Length this depacketize contains starting at offset</param>
		public void ProcessNalUnit(byte[] data, int offset, int length)
		{
			if (length < 1 || !IsNaluAccepted(data, offset, length))
			{
				return;
			}

			// Types with no case here, such as access unit delimiters or reserved values, are
			// dropped.
			switch (GetNaluType(data[offset]))
			{
				case HevcNaluType.NAL_VPS:
					ProcessVps(data, offset, length);
					break;

				case HevcNaluType.NAL_SPS:
					ProcessSps(data, offset, length);
					break;

				case HevcNaluType.NAL_PPS:
					ProcessPps(data, offset, length);
					break;

				case HevcNaluType.NAL_SEI_PREFIX:
				case HevcNaluType.NAL_SEI_SUFFIX:
					ProcessSei(data, offset, length);
					break;

				case HevcNaluType.NAL_TRAIL_N:
				case HevcNaluType.NAL_TRAIL_R:
				case HevcNaluType.NAL_TSA_N:
				case HevcNaluType.NAL_TSA_R:
				case HevcNaluType.NAL_STSA_N:
				case HevcNaluType.NAL_STSA_R:
				case HevcNaluType.NAL_RADL_N:
				case HevcNaluType.NAL_RADL_R:
				case HevcNaluType.NAL_RASL_N:
				case HevcNaluType.NAL_RASL_R:
				case HevcNaluType.NAL_BLA_W_LP:
				case HevcNaluType.NAL_BLA_W_RADL:
				case HevcNaluType.NAL_BLA_N_LP:
				case HevcNaluType.NAL_IDR_W_RADL:
				case HevcNaluType.NAL_IDR_N_LP:
				case HevcNaluType.NAL_CRA_NUT:
					ProcessSlice(data, offset, length);
					break;
			}
		}

		private void ProcessVps(byte[] data, int offset, int length)
		{
			// Flushing first makes a parameter set start the next frame rather than trail the
			// current one.
			this.FlushFrame();
			HevcPictureParameterSet parameterSet = HevcPpsReader.ReadPps(data, offset, length);
			this.UpdateParameterSet(parameterSet, parameterSet.PpsId, this.videoParameterSets);
			this.frameBuffer.Append(StartCodeLong);
			this.frameBuffer.AppendRange(data, offset, length);
		}

		private void ProcessSps(byte[] data, int offset, int length)
		{
			this.FlushFrame();
			HevcSequenceParameterSet parameterSet = HevcSpsReader.ReadSps(data, offset, length);
			this.UpdateParameterSet(parameterSet, parameterSet.SpsId, this.sequenceParameterSets);
			this.frameBuffer.Append(StartCodeLong);
			this.frameBuffer.AppendRange(data, offset, length);
		}

		private void ProcessPps(byte[] data, int offset, int length)
		{
			this.FlushFrame();
			PictureParameterSet parameterSet = PictureParameterSetReader.ParsePictureParameterSet(data, offset, length);
			this.UpdateParameterSet(parameterSet, parameterSet.GetPpsId(), this.pictureParameterSets);
			this.frameBuffer.Append(StartCodeLong);
			this.frameBuffer.AppendRange(data, offset, length);
		}

		private void ProcessSei(byte[] data, int offset, int length)
		{
			this.FlushFrame();
			this.frameBuffer.Append(StartCodeShort);
			this.frameBuffer.AppendRange(data, offset, length);
		}

		private void ProcessSlice(byte[] data, int offset, int length)
		{
			// Slice headers cannot be parsed without an SPS and a PPS, so slices that arrive
			// before both are dropped unrecorded.
			if (this.pictureParameterSets.Count == 0 || this.sequenceParameterSets.Count == 0)
			{
				return;
			}

			SliceHeader header = SliceHeaderParser.ParseSliceHeader(data, offset, length, this.pictureParameterSets, this.sequenceParameterSets, this.errorReporter);
			// A new picture closes the previous one: in normal mode the held first picture is
			// emitted alone, while split mode flushes whatever has built up.
			if (header.GetFirstSliceSegmentInPic())
			{
				if (this.heldBuffer != null && !this.sliceSplitMode)
				{
					this.EmitHeldFrame();
				}

				if (this.sliceSplitMode)
				{
					this.FlushFrame();
				}
			}

			this.sliceType = header.GetSliceType();
			if (this.firstSliceHeader == null)
			{
				this.firstSliceHeader = header;
			}

			// Parsing goes on while waiting, so sliceType and firstSliceHeader stay current, but
			// no bytes are buffered.
			if (this.waitingForKeyFrame)
			{
				return;
			}

			byte[] startCode = header.GetFirstSliceSegmentInPic() ? StartCodeLong : StartCodeShort;
			this.frameBuffer.Append(startCode);
			this.frameBuffer.AppendRange(data, offset, length);
			this.hasPendingData = true;
		}

		private void FlushFrame()
		{
			if (!this.hasPendingData)
			{
				return;
			}

			ByteBuffer segment = this.frameBuffer.ToSegment();
			this.hasPendingData = false;
			this.firstSliceHeader = null;

			ArchiveReadContext.ByteBuffer merged = null;
			// The held first picture goes in front: with 1000 held bytes and a 300-byte segment,
			// 1300 bytes are rented and the segment is copied at offset 1000.
			if (this.heldBuffer != null)
			{
				merged = bufferPool.Rent(heldBuffer.GetLength() + segment.GetCount());
				BufferOps.CopyBuffer(merged, this.heldBuffer, 0);
				BufferOps.CopySegment(merged, segment, this.heldBuffer.GetLength());
				segment = new ByteBuffer(merged.GetArray(), merged.GetOffset(), merged.GetLength());

				this.heldBuffer.Dispose();
				this.heldBuffer = null;
			}

			this.CurrentFrame = this.CreateFrame(segment);
			merged?.Dispose();
		}

		private void EmitHeldFrame()
		{
			ByteBuffer segment = new ByteBuffer(this.heldBuffer.GetArray(), this.heldBuffer.GetOffset(), this.heldBuffer.GetLength());
			this.CurrentFrame = this.CreateFrame(segment);
			this.heldBuffer.Dispose();
			this.heldBuffer = null;
		}

		private RawHevcFrame CreateFrame(ByteBuffer segment)
		{
			return this.BuildFrame(segment);
		}

		public RawHevcFrame GetNextFrame()
		{
			this.CurrentFrame = null;

			if (this.frameBuffer.Length == 0)
			{
				return null;
			}

			if (!this.hasPendingData)
			{
				return null;
			}

			// The first picture is never returned here; its bytes are copied to heldBuffer and
			// come out later, either alone or merged ahead of the next flush.
			if (!this.firstFrameHeld)
			{
				ByteBuffer segment = this.frameBuffer.ToSegment();
				this.firstSliceHeader = null;
				this.hasPendingData = false;
				this.heldBuffer = this.bufferPool.RentCopy(segment.GetArray(), segment.GetOffset(), segment.GetCount());
				this.firstFrameHeld = true;
				return null;
			}

			// If the first slice since the last drain did not start a picture, pictures span
			// drains and split mode stays on until Reset; a null header does not trigger it.
			if (firstSliceHeader?.GetFirstSliceSegmentInPic() == false)
			{
				this.sliceSplitMode = true;
			}

			this.firstSliceHeader = null;
			if (this.sliceSplitMode)
			{
				return null;
			}

			ByteBuffer frameSegment = this.frameBuffer.ToSegment();
			this.hasPendingData = false;
			return this.CreateFrame(frameSegment);
		}

		private RawHevcFrame BuildFrame(ByteBuffer segment)
		{
			ArchiveReadContext.ByteBuffer frameData = bufferPool.RentCopy(segment.GetArray(), segment.GetOffset(), segment.GetCount());

			if (this.sliceType == HevcSliceType.IntraSlice)
			{
				this.RebuildParameterSets();

				this.waitingForKeyFrame = false;
				this.framesSinceKeyFrame = 0;

				return new Gardalor.Frames.Video.RawHevcIFrame(frameData, parameterSetsData);
			}

			if (this.sliceType == HevcSliceType.PredictedSlice)
			{
				if (this.waitingForKeyFrame)
				{
					return null;
				}

				if ((++this.framesSinceKeyFrame) > CodecSettings.DefaultLimit)
				{
					throw new DataSizeOutOfRangeException("Too large gov size (more " + CodecSettings.DefaultLimit +
						"), reduce the size of the GOV in the camera setting.");
				}

				return new Gardalor.Frames.Video.RawHevcPFrame(frameData);
			}

			if (this.sliceType == HevcSliceType.BipredictedSlice)
			{
				if (this.waitingForKeyFrame)
				{
					return null;
				}

				if ((++this.framesSinceKeyFrame) > CodecSettings.DefaultLimit)
				{
					throw new DataSizeOutOfRangeException("Too large gov size (more " + CodecSettings.DefaultLimit +
						"), reduce the size of the GOV in the camera setting.");
				}

				return new Gardalor.Frames.Video.RawHevcBFrame(frameData);
			}

			// Any other slice type is logged, and the stream waits again for the next intra frame.
			LogHelper.LogWarning("Invalid frame type: " + this.sliceType);
			this.waitingForKeyFrame = true;
			return null;
		}

		private void UpdateParameterSet(BufferedNalUnit parameterSet, int id, Dictionary<int, BufferedNalUnit> parameterSets)
		{
			this.waitingForKeyFrame = false;

			BufferedNalUnit existing;
			// An unseen id or different bytes mark the blob stale; a set resent unchanged leaves
			// it as is, so key frames reuse the existing blob.
			if (!parameterSets.TryGetValue(id, out existing))
			{
				this.parameterSetsChanged = true;
				parameterSets.Add(id, parameterSet);
				return;
			}

			if (!ByteSearch.RangeEquals(existing.Data, 0, existing.Length, parameterSet.Data, 0, parameterSet.Length))
			{
				this.parameterSetsChanged = true;
				parameterSets[id] = parameterSet;
			}
		}

		private void RebuildParameterSets()
		{
			if (this.parameterSetsChanged)
			{
				// Each entry costs four start-code bytes plus its length; one VPS of 24, one SPS
				// of 40 and one PPS of 8 bytes give 12 + 72 = 84.
				int vpsSize = StartCodeLong.Length * this.videoParameterSets.Count + this.videoParameterSets.Values.Sum((BufferedNalUnit x) => x.Length);
				int spsSize = StartCodeLong.Length * this.sequenceParameterSets.Count + this.sequenceParameterSets.Values.Sum((BufferedNalUnit x) => x.Length);
				int ppsSize = StartCodeLong.Length * this.pictureParameterSets.Count + this.pictureParameterSets.Values.Sum((BufferedNalUnit x) => x.Length);
				int totalSize = vpsSize + spsSize + ppsSize;
				this.parameterSetsData = new byte[totalSize];

				int position = 0;
				foreach (BufferedNalUnit vps in this.videoParameterSets.Values)
				{
					Buffer.BlockCopy(StartCodeLong, 0, parameterSetsData, position, StartCodeLong.Length);
					position += StartCodeLong.Length;
					Buffer.BlockCopy(vps.Data, 0, parameterSetsData, position, vps.Length);
					position += vps.Length;
				}

				foreach (BufferedNalUnit sps in this.sequenceParameterSets.Values)
				{
					Buffer.BlockCopy(StartCodeLong, 0, parameterSetsData, position, StartCodeLong.Length);
					position += StartCodeLong.Length;
					Buffer.BlockCopy(sps.Data, 0, parameterSetsData, position, sps.Length);
					position += sps.Length;
				}

				foreach (BufferedNalUnit pps in this.pictureParameterSets.Values)
				{
					Buffer.BlockCopy(StartCodeLong, 0, parameterSetsData, position, StartCodeLong.Length);
					position += StartCodeLong.Length;
					Buffer.BlockCopy(pps.Data, 0, parameterSetsData, position, pps.Length);
					position += pps.Length;
				}
			}

			this.parameterSetsChanged = false;
		}

		public void Reset()
		{
			// The parameter set tables, parameterSetsData and the GOP count are kept, so sets
			// learned before a reset still apply.
			this.waitingForKeyFrame = true;
			this.frameBuffer.Reset();
			this.sliceType = HevcSliceType.Undefined;
			this.payloadReader.Reset();
			this.heldBuffer?.Dispose();
			this.heldBuffer = null;
			// An unread CurrentFrame is owned here, so its pooled data is disposed with it.
			this.CurrentFrame?.UndecodedRefData.Dispose();
			this.CurrentFrame = null;
			this.sliceSplitMode = false;
			this.firstFrameHeld = false;
			this.firstSliceHeader = null;
		}
	}
}

#pragma warning restore 1591
