/*
 * Plain holder for one random-access point: a time, an offset, and three ordinal numbers.
 */
namespace Mp4Boxes
{
  public class RandomAccessEntry
  {
    ulong moofOffset;
    uint sampleNumber;
    ulong time;
    uint trafNumber;
    uint trunNumber;

    /// <summary>
    /// Leaves every field zero; the random-access box reader builds entries this way and fills each
    /// field through its setter as it reads it.
    /// </summary>
    public RandomAccessEntry(){}

    public RandomAccessEntry(ulong time, ulong moofOffset, uint trafNumber, uint trunNumber, uint sampleNumber)
    {
      SetTime(time);
      SetMoofOffset(moofOffset);
      SetTrafNumber(trafNumber);
      SetTrunNumber(trunNumber);
      SetSampleNumber(sampleNumber);
    }

    public ulong MoofOffset(){return moofOffset;}
    public void SetMoofOffset(ulong value){moofOffset=value;}
    public uint SampleNumber(){return sampleNumber;}
    public void SetSampleNumber(uint value){sampleNumber=value;}
    public ulong Time(){return time;}
    public void SetTime(ulong value){time=value;}
    public uint TrafNumber(){return trafNumber;}
    public void SetTrafNumber(uint value){trafNumber=value;}
    public uint TrunNumber(){return trunNumber;}
    public void SetTrunNumber(uint value){trunNumber=value;}
  }
}
