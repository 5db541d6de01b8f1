/*
 * A container box that always carries the DinfType code; the parameterless form starts header-only
 * at size 8.
 */
namespace Mp4Boxes
{
    public class MovieContainerBox : Mp4ContainerBox
    {
        public MovieContainerBox() : base(8, BoxTypes.DinfType)
        {
        }

        public MovieContainerBox(uint size, BoxStream input, BoxParser pr) : base(size, BoxTypes.DinfType, 0, input, pr)
        {
        }
    }
}
