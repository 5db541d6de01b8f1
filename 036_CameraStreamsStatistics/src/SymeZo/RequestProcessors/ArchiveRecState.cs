/*
 * Two recording states; On is 0, so it is the enum's default value.
 */
namespace SymeZo.RequestProcessors
{
    public enum ArchiveRecState
    {
        On = 0,
        Off = 1
    }
}
