/*
 * Reads and writes a track fragment random-access table: a track id, a packed word of field-size
 * codes, and a list of RandomAccessEntry rows. Each row holds a time and an offset, each 8 bytes
 * when Version() is 1 and 4 bytes otherwise, followed by three numbers whose widths come from
 * 2-bit size codes. A code n means n + 1 bytes, so 3 means 4 bytes. The reader, the writer and
 * GetSize all use the same per-row width formula.
 */
namespace Mp4Boxes
{
  using System;
  using System.Collections.Generic;

  public class TrackFragmentRandomAccessBox: FullBox
  {
    /// <summary>
    /// Holds the upper 26 bits of the packed size word; it is carried through so it can be written
    /// back unchanged.
    /// </summary>
    public int reserved;
    List<RandomAccessEntry> entries;
    byte sampleNumberSize;
    byte trafNumberSize;
    byte trunNumberSize;
    uint trackId;

    /// <summary>
    /// New tables start empty with all three size codes at 3, the widest setting.
    /// </summary>
    public TrackFragmentRandomAccessBox(uint trackId): base(24, BoxTypes.TfraType, 0, 1, 0)
    {
      SetTrackId(trackId);
      reserved=0;
      SetTrafNumberSize(3);
      SetTrunNumberSize(3);
      SetSampleNumberSize(3);
      SetEntries(new List<RandomAccessEntry>());
    }

    public TrackFragmentRandomAccessBox(uint size, BoxStream stream): base(size, BoxTypes.TfraType, 0, stream)
    {
      SetTrackId(stream.ReadUInt32());
      // Layout from the high bit down: 26 bits reserved, then 2 bits each for the traf, trun and
      // sample number size codes.
      uint bits=stream.ReadUInt32();
      reserved=(int)(bits>>6&0x3FFFFFF);
      SetTrafNumberSize((byte)(bits>>4&3));
      SetTrunNumberSize((byte)(bits>>2&3));
      SetSampleNumberSize((byte)(bits&3));
      uint entryCount=stream.ReadUInt32();
      // Each row is the three number widths plus two time/offset fields. With all codes at 3 this
      // gives 4+4+4+2*4 = 20 bytes at version 0, or 28 at version 1.
      uint slotSize=(uint)((TrafNumberSize()+1)+(TrunNumberSize()+1)+(SampleNumberSize()+1)+2*(Version()==1?8:4));
      // Rejects an entry count that would not fit in the declared size: with size 64 and a 20-byte
      // row, at most (64-24)/20 = 2 entries are allowed. The check happens before any row is read.
      if(size<24 || entryCount>(size-24)/slotSize)
        throw new Exception("INVALID_PARAMETERS");
      SetEntries(new List<RandomAccessEntry>());
      for(int i=0;i<entryCount;i++)
      {
        RandomAccessEntry entry=new RandomAccessEntry();
        if(Version()==1)
        {
          entry.SetTime(stream.ReadUInt64());
          entry.SetMoofOffset(stream.ReadUInt64());
        }
        else
        {
          entry.SetTime(stream.ReadUInt32());
          entry.SetMoofOffset(stream.ReadUInt32());
        }

        // The size code picks the read width. The 2-bit mask used when parsing keeps the code
        // between 0 and 3, so exactly one case runs.
        switch(TrafNumberSize())
        {
          case 0:
            entry.SetTrafNumber(stream.ReadUInt8());
            break;
          case 1:
            entry.SetTrafNumber(stream.ReadUInt16());
            break;
          case 2:
            entry.SetTrafNumber(stream.ReadUInt24());
            break;
          case 3:
            entry.SetTrafNumber(stream.ReadUInt32());
            break;
        }
        switch(TrunNumberSize())
        {
          case 0:
            entry.SetTrunNumber(stream.ReadUInt8());
            break;
          case 1:
            entry.SetTrunNumber(stream.ReadUInt16());
            break;
          case 2:
            entry.SetTrunNumber(stream.ReadUInt24());
            break;
          case 3:
            entry.SetTrunNumber(stream.ReadUInt32());
            break;
        }
        switch(SampleNumberSize())
        {
          case 0:
            entry.SetSampleNumber(stream.ReadUInt8());
            break;
          case 1:
            entry.SetSampleNumber(stream.ReadUInt16());
            break;
          case 2:
            entry.SetSampleNumber(stream.ReadUInt24());
            break;
          case 3:
            entry.SetSampleNumber(stream.ReadUInt32());
            break;
        }
        Entries().Add(entry);
      }
    }

    public override void WriteContent(BoxStream stream)
    {
      stream.WriteUInt32(TrackId());
      // Repacks the word in the same layout it was parsed from. The size codes are not masked
      // here, so values over 3 would overlap the neighbouring fields.
      uint bits=(uint)reserved<<6;
      bits|=(uint)TrafNumberSize()<<4;
      bits|=(uint)TrunNumberSize()<<2;
      bits|=SampleNumberSize();
      stream.WriteUInt32(bits);
      stream.WriteUInt32((uint)EntryCount());
      for(int i=0;i<Entries().Count;i++)
      {
        RandomAccessEntry entry=Entries()[i];
        if(Version()==1)
        {
          stream.WriteUInt64(entry.Time());
          stream.WriteUInt64(entry.MoofOffset());
        }
        else
        {
          // At version 0 only the low 32 bits of time and offset are written.
          stream.WriteUInt32((uint)entry.Time());
          stream.WriteUInt32((uint)entry.MoofOffset());
        }
        // Each number is narrowed to the width its size code selects, so values too large for that
        // width lose their high bytes.
        switch(TrafNumberSize())
        {
          case 0:
            stream.WriteUInt8((byte)entry.TrafNumber());
            break;
          case 1:
            stream.WriteUInt16((ushort)entry.TrafNumber());
            break;
          case 2:
            stream.WriteUInt24(entry.TrafNumber());
            break;
          case 3:
            stream.WriteUInt32(entry.TrafNumber());
            break;
        }
        switch(TrunNumberSize())
        {
          case 0:
            stream.WriteUInt8((byte)entry.TrunNumber());
            break;
          case 1:
            stream.WriteUInt16((ushort)entry.TrunNumber());
            break;
          case 2:
            stream.WriteUInt24(entry.TrunNumber());
            break;
          case 3:
            stream.WriteUInt32(entry.TrunNumber());
            break;
        }
        switch(SampleNumberSize())
        {
          case 0:
            stream.WriteUInt8((byte)entry.SampleNumber());
            break;
          case 1:
            stream.WriteUInt16((ushort)entry.SampleNumber());
            break;
          case 2:
            stream.WriteUInt24(entry.SampleNumber());
            break;
          case 3:
            stream.WriteUInt32(entry.SampleNumber());
            break;
        }
      }
    }

    public List<RandomAccessEntry> Entries(){return entries;}
    void SetEntries(List<RandomAccessEntry> value){entries=value;}
    public byte SampleNumberSize(){return sampleNumberSize;}
    void SetSampleNumberSize(byte value){sampleNumberSize=value;}
    public byte TrafNumberSize(){return trafNumberSize;}
    void SetTrafNumberSize(byte value){trafNumberSize=value;}
    public byte TrunNumberSize(){return trunNumberSize;}
    void SetTrunNumberSize(byte value){trunNumberSize=value;}
    public int EntryCount(){return Entries().Count;}
    /// <summary>
    /// When the base size is exactly 24, it is treated as an empty header and the row bytes are
    /// added: two 20-byte rows give 24 + 40 = 64. Any other base size is returned unchanged.
    /// </summary>
    public override uint GetSize()
    {
      if(base.GetSize()==24 && Entries()!=null && Entries().Count>0)
      {
        int slot_size=(TrafNumberSize()+1)+(TrunNumberSize()+1)+(SampleNumberSize()+1)+2*(Version()==1?8:4);
        return base.GetSize()+(uint)(Entries().Count*slot_size);
      }
      else
      {
        return base.GetSize();
      }
    }
    protected override void SetSize(uint size){base.SetSize(size);}
    public uint TrackId(){return trackId;}
    void SetTrackId(uint value){trackId=value;}
  }
}
