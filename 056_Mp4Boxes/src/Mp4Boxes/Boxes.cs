/*
 * Resolves a track's sample number to the byte position, size, decode and composition times, sync
 * flag and description index of that sample, using the sample-table boxes that the Mp4Track
 * constructor fetches from a container once. GetSampleInfo finds the sample's chunk and the
 * chunk's start offset, from the 32-bit table or else the 64-bit one. It then adds the sizes of
 * the samples that come before it in that chunk, reads its timing, and packages everything with
 * the shared data stream. BoxTypes supplies the four-character type codes, as uint values built by
 * FourCc.FromChars, that are used to look up those boxes. ChunkOffset64Box holds the 64-bit chunk
 * offsets. It is either built from an array or read from a stream with its entry count capped by
 * the box size, and it writes them back as a count followed by the values.
 */
using System;
using System.Collections.Generic;
namespace Mp4Boxes
{
	/// <summary>
	/// A sample source backed by one track's sample tables, each stored in its own field.
	/// GetSampleInfo uses the stsc, stsz and stts boxes without null checks. The chunk-offset,
	/// composition-offset, sync-sample and description boxes are checked for null before use.
	/// </summary>
	public class Mp4Track : SampleSource
	{
		//  Header variables ----------------------------------------------------
		private ChunkOffset64Box chunkOffset64Table;
		/// <summary>
		/// Optional; when null, GetSampleInfo gives each sample a composition time equal to its
		/// decode time.
		/// </summary>
		private CompositionOffsetBox compositionOffsets;
		/// <summary>
		/// Handed to every SampleInfo that GetSampleInfo builds, so the caller can read the sample
		/// bytes at the returned offset from it.
		/// </summary>
		private BoxStream dataStream;
		private ChunkOffsetBox chunkOffsetBox;
		private SampleToChunkBox sampleToChunkBox;
		private SampleDescriptionBox sampleDescriptionBox;
		/// <summary>
		/// Optional; when null, every sample is reported as a sync sample.
		/// </summary>
		private SyncSampleBox syncSampleBox;
		/// <summary>
		/// Drives both the per-sample sizes and GetSampleCount, which returns 0 while this is null.
		/// </summary>
		private SampleSizeBox sampleSizeBox;
		private TimeToSampleBox timeToSampleBox;

		/// <summary>
		/// Stores the data stream, then fetches each table from the container by its type code.
		/// Each lookup only sets its own field, so the order of these calls does not matter.
		/// </summary>
		public Mp4Track (
			ContainerBox15 container,
			BoxStream  stream): base()
		{
			//  File data -------------------------------------------------------
			SetDataStream (stream);

			//  Header data -----------------------------------------------------
			SetSampleToChunkBox ( container.GetChild<SampleToChunkBox> (
				BoxTypes.StscType));
			
			// Both the 32-bit and the 64-bit offset tables are fetched; GetSampleInfo fails only
			// when neither one is present.
			SetChunkOffsetBox ( container.GetChild<ChunkOffsetBox> (
				BoxTypes.StcoType));
			
			SetSampleSizeBox ( container.GetChild<SampleSizeBox> (
				BoxTypes.StszType));
			
			SetTimeToSampleBox ( container.GetChild<TimeToSampleBox> (
				BoxTypes.SttsType));
			
			SetCompositionOffsets ( container.GetChild<CompositionOffsetBox> (
				BoxTypes.CttsType));
			
			SetSampleDescriptionBox ( container.GetChild<SampleDescriptionBox> (
				BoxTypes.StsdType));
			
			SetSyncSampleBox ( container.GetChild<SyncSampleBox> (
				BoxTypes.StssType));
				
			SetChunkOffset64Table ( container.GetChild<ChunkOffset64Box> (
				BoxTypes.Co64Type));
		}

		//  Computing functions -------------------------------------------------
		public override SampleInfo GetSampleInfo (int index)
		{
			//  Check for valid information.
			if(this.GetChunkOffsetBox() == null &&
				this.GetChunkOffset64Table() == null)
				throw new Exception ("INVALID_FORMAT");

			//  Convert zero-based index to one-based index.
			index ++;

			//  Get the chunk holding the given sample.
			uint chunk_number, subsamples_per_chunk,
				first_relative_sample_number;
			
			// The index is now one-based. The loop below treats subsamples_per_chunk as the number
			// of samples ahead of this one in its chunk. first_relative_sample_number is turned
			// into the description index further down.
			this.GetSampleToChunkBox ().GetChunkForSample((uint)index,
				out chunk_number, out subsamples_per_chunk,
				out first_relative_sample_number);

			// index minus subsamples_per_chunk is the loop's uint start value, so a larger count
			// would wrap around to a huge number; throwing here prevents that. Equal values give a
			// start of 0.
			if(subsamples_per_chunk > index)
				// This happens when there are large gaps with
				// uninitialized samples which are not stored.
				throw new Exception ("ERROR_INTERNAL");

			// Get the byte offset of the chunk containing the given sample.
			ulong chunk_offset;

			// Any exception from the offset lookup, such as a chunk number beyond the table or a
			// chunk number of 0, turns into a null result instead of propagating.
			try
			{
				// The 32-bit table wins when both exist; its GetChunkOffset takes the uint chunk
				// number, while the 64-bit table takes an int.
				if(this.GetChunkOffsetBox () != null)
					chunk_offset = this.GetChunkOffsetBox ().GetChunkOffset
						(chunk_number);
				else
					chunk_offset = this.GetChunkOffset64Table ().GetChunkOffset
						((int) chunk_number);
			}
			catch
			{
				// Callers must handle null here as well as the two exceptions thrown above.
				return null;
			}

			// For each sample before the given sample in the chunk,
			// add its size to the offset.
			for(uint i = (uint) index - subsamples_per_chunk;
				i < index; i ++)
				chunk_offset += this.GetSampleSizeBox ().GetSampleSize(i);

			//  Package and return.
			SampleInfo r = new SampleInfo ();
			// Stored zero-based. For example, a value of 1 from the sample-to-chunk lookup becomes
			// description index 0, which matches GetSampleEntry's index.
			r.SetDescriptionIndex (first_relative_sample_number - 1);

			// Get the decode time of the sample.
			uint decode_time = 0;
			// decode_time_offset receives the sample's decode time, and decode_time_index receives
			// an index that is stored unchanged on the result.
			ulong decode_time_offset;
			uint decode_time_index;
			
			// Passed the one-based index, like every other table lookup in this method.
			this.GetTimeToSampleBox().GetDecodeTime ((int) index,
				out decode_time_offset, out decode_time_index);

			r.SetDecodeTimeIndex (decode_time_index);

			// The decode time is stored as returned, with no edit or composition adjustment.
			r.SetDecodeTime (decode_time_offset);

			// Without a composition table, presentation order equals decode order.
			if(this.GetCompositionOffsets () == null)
				r.SetCompositionTime (decode_time_offset);
			else
			{
				// Add the composition time offset of the sample.
				decode_time = this.GetCompositionOffsets ().GetOffsetForSample
					((uint) index);

				// For example, a decode time of 3000 plus a composition offset of 1000 gives a
				// composition time of 4000.
				r.SetCompositionTime (decode_time_offset + decode_time);
			}

			// Get the size of the sample.
			uint sample_size = this.GetSampleSizeBox ().GetSampleSize((uint) index);
			// The uint size is narrowed to int, so sizes above int.MaxValue come out negative.
			r.SetSize ((int) sample_size);

			// A missing sync table means every sample counts as sync; otherwise the table decides
			// for this one-based index.
			if(this.GetSyncSampleBox () == null)
				r.SetSync(true);
			else
				r.SetSync(this.GetSyncSampleBox ().IsSyncSample ((uint) index));

			// The chunk start plus the sizes of the earlier samples in the chunk. For example, a
			// chunk at 1000 with two earlier samples of 200 and 300 bytes puts this sample at
			// 1500.
			r.SetOffset((long) chunk_offset);

			// Every SampleInfo refers to this same stream object, so reads through them share its
			// position.
			r.SetDataStream(this.GetDataStream ());

			return r;
		}

		/// <summary>
		/// Returns null when the track has no description box; otherwise the index goes straight to
		/// that box without a range check here.
		/// </summary>
		public override SampleEntryBase  GetSampleEntry(int  index)
		{
			if(this.GetSampleDescriptionBox () == null)
				return null;
			return this.GetSampleDescriptionBox ().GetSampleEntry (index);
		}

		public ChunkOffset64Box GetChunkOffset64Table ()
		{
			return chunkOffset64Table;
		}
		
		public void SetChunkOffset64Table (ChunkOffset64Box value)
		{
			chunkOffset64Table = value;
		}

		public CompositionOffsetBox GetCompositionOffsets ()
		{
			return compositionOffsets;
		}
		
		public void SetCompositionOffsets (CompositionOffsetBox value)
		{
			compositionOffsets = value;
		}

		/// <summary>
		/// The count comes only from the sample-size table; a uint count above int.MaxValue turns
		/// negative when cast.
		/// </summary>
		public override int GetSampleCount()
		{
			return this.GetSampleSizeBox () == null ?
				0 : (int) this.GetSampleSizeBox ().GetSampleCount ();
		}

		/// <summary>
		/// Counts the entries of the description box, or returns 0 when it is absent.
		/// </summary>
		public override int GetSampleDescriptionCount ()
		{
			if(this.GetSampleDescriptionBox () == null)
				return 0;
			return this.GetSampleDescriptionBox ().GetEntries ().Count;
		}

		public BoxStream GetDataStream ()
		{
			return dataStream;
		}
		
		public void SetDataStream (BoxStream value)
		{
			dataStream = value;
		}

		public ChunkOffsetBox GetChunkOffsetBox ()
		{
			return chunkOffsetBox;
		}
		
		public void SetChunkOffsetBox (ChunkOffsetBox value)
		{
			chunkOffsetBox = value;
		}

		public SampleToChunkBox GetSampleToChunkBox()
		{
			return sampleToChunkBox;
		}
		
		public void SetSampleToChunkBox (SampleToChunkBox value)
		{
			sampleToChunkBox = value;
		}

		public SampleDescriptionBox GetSampleDescriptionBox ()
		{
			return sampleDescriptionBox;
		}
		
		public void SetSampleDescriptionBox (SampleDescriptionBox value)
		{
			sampleDescriptionBox = value;
		}

		public SyncSampleBox GetSyncSampleBox ()
		{
			return syncSampleBox;
		}
		
		public void SetSyncSampleBox (SyncSampleBox value)
		{
			syncSampleBox = value;
		}

		public SampleSizeBox GetSampleSizeBox ()
		{
			return sampleSizeBox;
		}
		
		public void SetSampleSizeBox (SampleSizeBox value)
		{
			sampleSizeBox = value;
		}

		public TimeToSampleBox GetTimeToSampleBox ()
		{
			return timeToSampleBox;
		}
		
		public void SetTimeToSampleBox (TimeToSampleBox value)
		{
			timeToSampleBox = value;
		}
	}
	
	/// <summary>
	/// Each code is built once, when the class is first used, and compared as an exact uint. Spaces
	/// and letter case in the characters are part of the code, so 'iKMS' and 'ikms' would differ.
	/// </summary>
	public static class BoxTypes
	{	// Id8Type
		/// <summary>
		/// Padded with a trailing space to four characters, as are the rtp, sdp and url codes.
		/// </summary>
		public static readonly uint Id8Type = FourCc.FromChars ('8', 'i', 'd', ' ');
		// AlacType
		public static readonly uint AlacType = FourCc.FromChars ('a', 'l', 'a', 'c');
		// AlisType
		public static readonly uint AlisType = FourCc.FromChars ('a', 'l', 'i', 's');
		// Avc1Type
		public static readonly uint Avc1Type = FourCc.FromChars ('a', 'v', 'c', '1');
		// AvcCType
		public static readonly uint AvcCType = FourCc.FromChars ('a', 'v', 'c', 'C');
		// CdscType
		public static readonly uint CdscType = FourCc.FromChars ('c', 'd', 's', 'c');
		// ChapType
		public static readonly uint ChapType = FourCc.FromChars ('c', 'h', 'a', 'p');
		// Co64Type
		public static readonly uint Co64Type = FourCc.FromChars ('c', 'o', '6', '4');
		// CttsType
		public static readonly uint CttsType = FourCc.FromChars ('c', 't', 't', 's');
		// DinfType
		public static readonly uint DinfType = FourCc.FromChars ('d', 'i', 'n', 'f');
		// DpndType
		public static readonly uint DpndType = FourCc.FromChars ('d', 'p', 'n', 'd');
		// DrefType
		public static readonly uint DrefType = FourCc.FromChars ('d', 'r', 'e', 'f');
		// DrmiType
		public static readonly uint DrmiType = FourCc.FromChars ('d', 'r', 'm', 'i');
		// DrmsType
		public static readonly uint DrmsType = FourCc.FromChars ('d', 'r', 'm', 's');
		// EdtsType
		public static readonly uint EdtsType = FourCc.FromChars ('e', 'd', 't', 's');
		// ElstType
		public static readonly uint ElstType = FourCc.FromChars ('e', 'l', 's', 't');
		// EncaType
		public static readonly uint EncaType = FourCc.FromChars ('e', 'n', 'c', 'a');
		// EncvType
		public static readonly uint EncvType = FourCc.FromChars ('e', 'n', 'c', 'v');
		// EsdsType
		public static readonly uint EsdsType = FourCc.FromChars ('e', 's', 'd', 's');
		// FreeType
		public static readonly uint FreeType = FourCc.FromChars ('f', 'r', 'e', 'e');
		// FrmaType
		public static readonly uint FrmaType = FourCc.FromChars ('f', 'r', 'm', 'a');
		// FtypType
		public static readonly uint FtypType = FourCc.FromChars ('f', 't', 'y', 'p');
		// GrpiType
		public static readonly uint GrpiType = FourCc.FromChars ('g', 'r', 'p', 'i');
		// HdlrType
		public static readonly uint HdlrType = FourCc.FromChars ('h', 'd', 'l', 'r');
		// HintType
		public static readonly uint HintType = FourCc.FromChars ('h', 'i', 'n', 't');
		// HmhdType
		public static readonly uint HmhdType = FourCc.FromChars ('h', 'm', 'h', 'd');
		// HntiType
		public static readonly uint HntiType = FourCc.FromChars ('h', 'n', 't', 'i');
		// IkmsType
		public static readonly uint IkmsType = FourCc.FromChars ('i', 'K', 'M', 'S');
		// IlstType
		public static readonly uint IlstType = FourCc.FromChars ('i', 'l', 's', 't');
		// IodsType
		public static readonly uint IodsType = FourCc.FromChars ('i', 'o', 'd', 's');
		// IpirType
		public static readonly uint IpirType = FourCc.FromChars ('i', 'p', 'i', 'r');
		// IproType
		public static readonly uint IproType = FourCc.FromChars ('i', 'p', 'r', 'o');
		// IsfmType
		public static readonly uint IsfmType = FourCc.FromChars ('i', 'S', 'F', 'M');
		// IsltType
		public static readonly uint IsltType = FourCc.FromChars ('i', 'S', 'L', 'T');
		// Bdl8Type
		public static readonly uint Bdl8Type = FourCc.FromChars ('8', 'b', 'd', 'l');
		// MdatType
		public static readonly uint MdatType = FourCc.FromChars ('m', 'd', 'a', 't');
		// MdhdType
		public static readonly uint MdhdType = FourCc.FromChars ('m', 'd', 'h', 'd');
		// MdiaType
		public static readonly uint MdiaType = FourCc.FromChars ('m', 'd', 'i', 'a');
		// MdriType
		public static readonly uint MdriType = FourCc.FromChars ('m', 'd', 'r', 'i');
		// MehdType
		public static readonly uint MehdType = FourCc.FromChars ('m', 'e', 'h', 'd');
		// MetaType
		public static readonly uint MetaType = FourCc.FromChars ('m', 'e', 't', 'a');
		// MfhdType
		public static readonly uint MfhdType = FourCc.FromChars ('m', 'f', 'h', 'd');
		// MfraType
		public static readonly uint MfraType = FourCc.FromChars ('m', 'f', 'r', 'a');
		// MfroType
		public static readonly uint MfroType = FourCc.FromChars ('m', 'f', 'r', 'o');
		// MinfType
		public static readonly uint MinfType = FourCc.FromChars ('m', 'i', 'n', 'f');
		// MoofType
		public static readonly uint MoofType = FourCc.FromChars ('m', 'o', 'o', 'f');
		// MoovType
		public static readonly uint MoovType = FourCc.FromChars ('m', 'o', 'o', 'v');
		// Mp4aType
		public static readonly uint Mp4aType = FourCc.FromChars ('m', 'p', '4', 'a');
		// Mp4sType
		public static readonly uint Mp4sType = FourCc.FromChars ('m', 'p', '4', 's');
		// Mp4vType
		public static readonly uint Mp4vType = FourCc.FromChars ('m', 'p', '4', 'v');
		// MpodType
		public static readonly uint MpodType = FourCc.FromChars ('m', 'p', 'o', 'd');
		// MvexType
		public static readonly uint MvexType = FourCc.FromChars ('m', 'v', 'e', 'x');
		// MvhdType
		public static readonly uint MvhdType = FourCc.FromChars ('m', 'v', 'h', 'd');
		// NameType
		public static readonly uint NameType = FourCc.FromChars ('n', 'a', 'm', 'e');
		// NmhdType
		public static readonly uint NmhdType = FourCc.FromChars ('n', 'm', 'h', 'd');
		// OdafType
		public static readonly uint OdafType = FourCc.FromChars ('o', 'd', 'a', 'f');
		// OddaType
		public static readonly uint OddaType = FourCc.FromChars ('o', 'd', 'd', 'a');
		// OdheType
		public static readonly uint OdheType = FourCc.FromChars ('o', 'd', 'h', 'e');
		// OdkmType
		public static readonly uint OdkmType = FourCc.FromChars ('o', 'd', 'k', 'm');
		// OdrmType
		public static readonly uint OdrmType = FourCc.FromChars ('o', 'd', 'r', 'm');
		// OhdrType
		public static readonly uint OhdrType = FourCc.FromChars ('o', 'h', 'd', 'r');
		// PdinType
		public static readonly uint PdinType = FourCc.FromChars ('p', 'd', 'i', 'n');
		// RtpType
		public static readonly uint RtpType = FourCc.FromChars ('r', 't', 'p', ' ');
		// SchiType
		public static readonly uint SchiType = FourCc.FromChars ('s', 'c', 'h', 'i');
		// SchmType
		public static readonly uint SchmType = FourCc.FromChars ('s', 'c', 'h', 'm');
		// SdpType
		public static readonly uint SdpType = FourCc.FromChars ('s', 'd', 'p', ' ');
		// SdtpType
		public static readonly uint SdtpType = FourCc.FromChars ('s', 'd', 't', 'p');
		// SinfType
		public static readonly uint SinfType = FourCc.FromChars ('s', 'i', 'n', 'f');
		// SkipType
		public static readonly uint SkipType = FourCc.FromChars ('s', 'k', 'i', 'p');
		// SmhdType
		public static readonly uint SmhdType = FourCc.FromChars ('s', 'm', 'h', 'd');
		// StblType
		public static readonly uint StblType = FourCc.FromChars ('s', 't', 'b', 'l');
		// StcoType
		public static readonly uint StcoType = FourCc.FromChars ('s', 't', 'c', 'o');
		// StscType
		public static readonly uint StscType = FourCc.FromChars ('s', 't', 's', 'c');
		// StsdType
		public static readonly uint StsdType = FourCc.FromChars ('s', 't', 's', 'd');
		// StssType
		public static readonly uint StssType = FourCc.FromChars ('s', 't', 's', 's');
		// StszType
		public static readonly uint StszType = FourCc.FromChars ('s', 't', 's', 'z');
		// SttsType
		public static readonly uint SttsType = FourCc.FromChars ('s', 't', 't', 's');
		// SyncType
		public static readonly uint SyncType = FourCc.FromChars ('s', 'y', 'n', 'c');
		// TfhdType
		public static readonly uint TfhdType = FourCc.FromChars ('t', 'f', 'h', 'd');
		// TfraType
		public static readonly uint TfraType = FourCc.FromChars ('t', 'f', 'r', 'a');
		// TimsType
		public static readonly uint TimsType = FourCc.FromChars ('t', 'i', 'm', 's');
		// TkhdType
		public static readonly uint TkhdType = FourCc.FromChars ('t', 'k', 'h', 'd');
		// TrafType
		public static readonly uint TrafType = FourCc.FromChars ('t', 'r', 'a', 'f');
		// TrakType
		public static readonly uint TrakType = FourCc.FromChars ('t', 'r', 'a', 'k');
		// TrefType
		public static readonly uint TrefType = FourCc.FromChars ('t', 'r', 'e', 'f');
		// TrexType
		public static readonly uint TrexType = FourCc.FromChars ('t', 'r', 'e', 'x');
		// TrunType
		public static readonly uint TrunType = FourCc.FromChars ('t', 'r', 'u', 'n');
		// UdtaType
		public static readonly uint UdtaType = FourCc.FromChars ('u', 'd', 't', 'a');
		// UrlType
		public static readonly uint UrlType = FourCc.FromChars ('u', 'r', 'l', ' ');
		// UuidType
		public static readonly uint UuidType = FourCc.FromChars ('u', 'u', 'i', 'd');
		// VmhdType
		public static readonly uint VmhdType = FourCc.FromChars ('v', 'm', 'h', 'd');
		// WaveType
		public static readonly uint WaveType = FourCc.FromChars ('w', 'a', 'v', 'e');
		// WideType
		public static readonly uint WideType = FourCc.FromChars ('w', 'i', 'd', 'e');
	}
	
	/// <summary>
	/// Chunk offsets as 64-bit values. Position 0 of the list holds chunk 1.
	/// </summary>
	public class ChunkOffset64Box : FullBox
	{
		private List<ulong> offsets;

		/// <summary>
		/// The declared size is 16 bytes plus 8 per entry; for example, three entries give 40. The
		/// array's values are copied into a new list.
		/// </summary>
		public ChunkOffset64Box (ulong[] entries) : base ((uint) 16 + (uint) entries.Length * 8, BoxTypes.Co64Type)
		{	//  initialize a vector.
			this.SetOffsets (
				new List<ulong> (entries));
		}
		
		public ChunkOffset64Box (uint size, BoxStream stream) : base (size,
			BoxTypes.Co64Type, 0UL, stream)
		{	//  Read the table length.
			// The stored entry count comes first and cannot be trusted until it has been checked
			// against the box size below.
			uint number = stream.ReadUInt32();

			//  Make sure it works.
			uint max_entries = size < 12 + 4 ? 0 : (size - 12 - 4) / 8;
			if (number > max_entries)
				number = max_entries;

			//  Make a new vector.
			this.SetOffsets (
				new List<ulong> ((int)number));

			//  Read the entries
			for(int i = 0; i < number; i ++)
				this.GetOffsets().Add (
					stream.ReadUInt64());
		}

		/// <summary>
		/// chunkNumber is one-based. A value of 0 or one beyond the list count makes the List
		/// indexer throw ArgumentOutOfRangeException, which GetSampleInfo catches and turns into
		/// null.
		/// </summary>
		public ulong GetChunkOffset (int chunkNumber)
		{
			return this.GetOffsets () [chunkNumber - 1];
		}

		/// <summary>
		/// Writes the current list length and then each offset as a 64-bit value, so what gets
		/// written reflects any changes made through SetOffsets.
		/// </summary>
		public override void WriteContent (BoxStream stream)
		{
			//  Write the number of entries.
			stream.WriteUInt32(
				this.GetEntryCount());

			for(int i = 0; i < this.GetEntryCount(); i ++)
				stream.WriteUInt64(
					this.GetOffsets () [i]);
		}

		public List<ulong> GetOffsets ()
		{
			return offsets;
		}
		
		/// <summary>
		/// Stores the list reference as given, so later changes to that list show up in
		/// GetEntryCount, GetChunkOffset and WriteContent.
		/// </summary>
		public void SetOffsets (List<ulong> value)
		{
			offsets = value;
		}

		/// <summary>
		/// Reflects the list's current length, not the count originally read from the stream.
		/// </summary>
		public uint GetEntryCount()
		{
			return (uint)this.GetOffsets ().Count;
		}
	}
}
