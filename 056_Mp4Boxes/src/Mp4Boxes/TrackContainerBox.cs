/*
 * A container box that always carries the EdtsType code; the parameterless form starts header-only
 * at size 8.
 */
namespace Mp4Boxes
{
    public class TrackContainerBox : Mp4ContainerBox
    {
        public TrackContainerBox() : base(8, BoxTypes.EdtsType)
        {
        }

        public TrackContainerBox(uint size, BoxStream input, BoxParser pr) : base(size, BoxTypes.EdtsType, 0, input, pr)
        {
        }
    }
}
