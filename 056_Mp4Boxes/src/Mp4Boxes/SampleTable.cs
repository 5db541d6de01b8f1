/*
 * Keeps samples in memory in the order they were added, plus a list of sample-description boxes,
 * and answers the SampleSource queries from those two lists. Decoding timestamps are kept
 * continuous as samples arrive: each new sample's dts must follow on from the previous sample's
 * dts plus its duration. Chunk numbers are not stored; they are computed from a fixed
 * samples-per-chunk count.
 */
namespace Mp4Boxes
{
  using System;
  using System.Collections.Generic;

  public class SampleTable: SampleSource
  {
    class BoxReference
    {
      private bool flag;
      private SampleEntryBase box;
      public BoxReference(SampleEntryBase box, bool flag)
      {
        SetBox(box);
        SetFlag(flag);
      }
      public bool GetFlag(){return flag;}
      public void SetFlag(bool value){flag=value;}
      public SampleEntryBase GetBox(){return box;}
      public void SetBox(SampleEntryBase value){box=value;}
    }
    uint samplesPerChunk;
    List<BoxReference> boxes;
    List<SampleInfo> samples;

    public SampleTable():this(10)
    {
    }

    public SampleTable(uint chunkSize)
    {
      samples=new List<SampleInfo>();
      boxes=new List<BoxReference>();
      // A chunk size of zero falls back to 10, so the INVALID_STATE check in GetChunkPosition
      // cannot fire for instances built here.
      samplesPerChunk=chunkSize==0?10U:chunkSize;
    }

    public virtual void AddSample(BoxStream stream, ulong offset, uint size, uint duration, uint compositionOffset, ulong dts, uint descriptionIndex, bool isSync)
    {
      if(samples.Count>0)
      {
        SampleInfo last=samples[samples.Count-1];
        // Once a sample exists, a dts of 0 means "derive it": previous dts 100 with duration 20
        // gives dts 120. It throws if the previous duration is unknown (zero).
        if(dts==0)
        {
          if(last.Duration()==0)
            throw new Exception("INVALID_PARAMETERS");
          dts=last.Dts()+last.Duration();
        }
        else
        {
          // A previous sample with zero duration gets its duration back-filled from the new dts:
          // previous dts 100 and new dts 130 set its duration to 30. The new dts must be strictly
          // larger.
          if(last.Duration()==0)
          {
            if(dts<=last.Dts())
              throw new Exception("INVALID_PARAMETERS");
            last.SetDuration((uint)(dts-last.Dts()));
          }
          else if(dts!=last.Dts()+last.Duration())
            throw new Exception("INVALID_PARAMETERS");
        }
      }

      SampleInfo sample=new SampleInfo(stream, (long)offset, (int)size, duration, compositionOffset, dts, descriptionIndex, isSync);
      samples.Add(sample);
    }

    public virtual void AddBox(SampleEntryBase box)
    {
      AddBox(box, true);
    }

    /// <summary>
    /// The flag is only stored with the box; nothing in this class reads it back.
    /// </summary>
    public virtual void AddBox(SampleEntryBase box, bool flag)
    {
      boxes.Add(new BoxReference(box, flag));
    }

    public override uint FindSyncSample(uint index, bool backward)
    {
      if(backward)
      {
        // Scans down from index inclusive. It returns 0 when no sync sample is found, which looks
        // the same as finding one at index 0. The index must be below SampleCount or the list
        // indexer throws.
        for(int i=(int)index;i>=0;i--)
        {
          if(samples[i].IsSync())
            return (uint)i;
        }
        return (uint)0;
      }
      else
      {
        uint count=(uint)samples.Count;
        for(uint i=index;i<count;i++)
        {
          if(samples[(int)i].IsSync())
            return i;
        }
        // Returning SampleCount signals that no sync sample was found at or after index.
        return (uint)samples.Count;
      }
    }

    public override SampleInfo GetSample(int index)
    {
      return samples[index];
    }

    public override void GetChunkPosition(uint sampleIndex, out uint chunk, out uint position)
    {
      chunk=0;
      position=0;

      if(sampleIndex>=samples.Count)
        throw new Exception("OUT_OF_RANGE");

      if(samplesPerChunk==0)
        throw new Exception("INVALID_STATE");

      // With 10 samples per chunk, sample index 23 gives chunk 2 and position 3.
      chunk=(uint)(sampleIndex/samplesPerChunk);
      position=(uint)(sampleIndex%samplesPerChunk);
    }

    public override SampleEntryBase GetBox(int index)
    {
      try
      {
        // Any failure, including an index out of range, is turned into a null result.
        return boxes[index].GetBox();
      }
      catch
      {
        return null;
      }
    }

    public override uint FindSampleByTime(ulong time)
    {
      throw new System.NotSupportedException();
    }

    public override int SampleCount()
    {
      return samples.Count;
    }

    public override int BoxCount()
    {
      return boxes.Count;
    }
  }
}
