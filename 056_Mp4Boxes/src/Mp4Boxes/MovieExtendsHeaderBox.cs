/*
 * Holds a single 32-bit time scale as an atom of type TimsType, either given directly or read from
 * a stream, and writes it back as one 32-bit value.
 */
namespace Mp4Boxes
{
  public class MovieExtendsHeaderBox: Atom
  {
    uint timeScale;
    public MovieExtendsHeaderBox(uint timeScale): base(12, BoxTypes.TimsType)
    {
      SetTimeScale(timeScale);
    }
    public MovieExtendsHeaderBox(uint size, BoxStream stream): base(size, BoxTypes.TimsType)
    {
      SetTimeScale(stream.ReadUInt32());
    }
    public override void WriteContent(BoxStream stream)
    {
      stream.WriteUInt32(TimeScale());
    }
    public uint TimeScale(){return timeScale;}
    void SetTimeScale(uint value){timeScale=value;}
  }
}
