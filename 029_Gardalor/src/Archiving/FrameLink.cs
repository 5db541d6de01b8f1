using System;

namespace Gardalor.Archiving
{
    [Serializable]
    public class FrameLink
    {
        public Guid Srcid { get; set; }

        public DateTime Timestmp { get; set; }

        public byte[] PhysicLink { get; set; }

        public FrameLink(Guid srcid, DateTime timestmp, byte[] physicLink)
        {
            Srcid = srcid;
            Timestmp = timestmp;
            PhysicLink = physicLink;
        }
    }
}
