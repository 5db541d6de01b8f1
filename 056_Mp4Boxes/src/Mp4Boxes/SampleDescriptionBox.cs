/*
 * Container box of type MoovType, built empty at size 8 or parsed from a stream. GetSampleEntries
 * filters its children to ContainerBox02 instances, keeps child order and builds a new list on
 * each call.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mp4Boxes
{
    public partial class SampleDescriptionBox : ContainerBox15
    {
        public SampleDescriptionBox() : base(8, BoxTypes.MoovType)
        {
        }
        
        public SampleDescriptionBox(uint size, BoxStream stream, BoxParser parent) : base(size, BoxTypes.MoovType, 0u, stream, parent)
        {
        }

        public List<ContainerBox02> GetSampleEntries()
        {
            return GetChildren().Where(b => b is ContainerBox02).Cast<ContainerBox02>().ToList();
        }
    }
}
