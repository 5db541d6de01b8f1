/*
 * Reads and writes a track fragment header whose optional fields are present only when their flag
 * bit is set. Bits 1, 2, 8, 16 and 32 select the base data offset (8 bytes) and the description
 * index, default duration, default size and default flags (4 bytes each). Reading, writing and
 * size calculation all test the same bits in the same order, so a box written by WriteContent can
 * be read back by the stream constructor.
 */
namespace Mp4Boxes
{
  using System;

  public class TrackFragmentHeaderBox: FullBox
  {
    ulong baseDataOffset;
    uint defaultSampleDuration;
    uint defaultSampleFlags;
    uint defaultSampleSize;
    uint sampleDescriptionIndex;
    uint trackId;

    /// <summary>
    /// Fields whose flag bit is clear are not read and stay zero.
    /// </summary>
    public TrackFragmentHeaderBox(uint size, BoxStream stream):base(size, BoxTypes.TfhdType, 0, stream)
    {
      SetTrackId(stream.ReadUInt32());

      if((Flags()&1)!=0)
        SetBaseDataOffset(stream.ReadUInt64());
      if((Flags()&2)!=0)
        SetSampleDescriptionIndex(stream.ReadUInt32());
      if((Flags()&8)!=0)
        SetDefaultSampleDuration(stream.ReadUInt32());
      if((Flags()&16)!=0)
        SetDefaultSampleSize(stream.ReadUInt32());
      if((Flags()&32)!=0)
        SetDefaultSampleFlags(stream.ReadUInt32());
    }

    /// <summary>
    /// Every value is stored, but only the flagged ones count toward the size and are written.
    /// Flags 0x09 (bits 1 and 8), for example, give 16 + 8 + 4 = 28.
    /// </summary>
    public TrackFragmentHeaderBox(uint flags, uint trackId, ulong baseDataOffset, uint sampleDescriptionIndex, uint defaultSampleDuration, uint defaultSampleSize, uint defaultSampleFlags): base(16, BoxTypes.TfhdType, 0, 0, flags)
    {
      SetTrackId(trackId);
      SetBaseDataOffset(baseDataOffset);
      SetSampleDescriptionIndex(sampleDescriptionIndex);
      SetDefaultSampleDuration(defaultSampleDuration);
      SetDefaultSampleSize(defaultSampleSize);
      SetDefaultSampleFlags(defaultSampleFlags);

      if((Flags()&1)!=0)
        SetSize(GetSize()+8);
      if((Flags()&2)!=0)
        SetSize(GetSize()+4);
      if((Flags()&8)!=0)
        SetSize(GetSize()+4);
      if((Flags()&16)!=0)
        SetSize(GetSize()+4);
      if((Flags()&32)!=0)
        SetSize(GetSize()+4);
    }

    /// <summary>
    /// The write order must match the read order in the stream constructor exactly, because the
    /// fields have no tags of their own.
    /// </summary>
    public override void WriteContent(BoxStream stream)
    {
      stream.WriteUInt32(TrackId());

      if((Flags()&1)!=0)
        stream.WriteUInt64(BaseDataOffset());
      if((Flags()&2)!=0)
        stream.WriteUInt32(SampleDescriptionIndex());
      if((Flags()&8)!=0)
        stream.WriteUInt32(DefaultSampleDuration());
      if((Flags()&16)!=0)
        stream.WriteUInt32(DefaultSampleSize());
      if((Flags()&32)!=0)
        stream.WriteUInt32(DefaultSampleFlags());
    }

    public ulong BaseDataOffset(){return baseDataOffset;}
    void SetBaseDataOffset(ulong value){baseDataOffset=value;}
    public uint DefaultSampleDuration(){return defaultSampleDuration;}
    void SetDefaultSampleDuration(uint value){defaultSampleDuration=value;}
    public uint DefaultSampleFlags(){return defaultSampleFlags;}
    void SetDefaultSampleFlags(uint value){defaultSampleFlags=value;}
    public uint DefaultSampleSize(){return defaultSampleSize;}
    void SetDefaultSampleSize(uint value){defaultSampleSize=value;}
    public uint SampleDescriptionIndex(){return sampleDescriptionIndex;}
    void SetSampleDescriptionIndex(uint value){sampleDescriptionIndex=value;}
    public uint TrackId() {return trackId;}
    void SetTrackId(uint value){trackId=value;}
  }
}
