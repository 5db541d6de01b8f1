using System;
using Gardalor.NewArchive;

namespace Gardalor.Archiving
{
    /// <summary>
    /// A recorded piece of a channel's archive: the links of its first and last frames and what
    /// it holds.
    /// </summary>
    [Serializable]
    public partial class VideoFragment
    {
        public Guid id;

        public FrameLink begLink;

        public FrameLink endLink;

        public FragmentTypes FragmentType;

        public VideoFragment(Guid id, FrameLink begLink, FrameLink endLink, FragmentTypes fragmentType = FragmentTypes.Frames)
        {
            this.id = id;
            this.begLink = begLink;
            this.endLink = endLink;
            FragmentType = fragmentType;
        }
    }
}
