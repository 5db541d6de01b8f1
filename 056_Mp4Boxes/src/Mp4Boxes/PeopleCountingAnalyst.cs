/*
 * Supplies the people-counting analyst's identity through AnalystInfoBase overrides:
 * AnalystIds.AnalystIdSlot9 as its id, a localization key for its name, and an empty string as its
 * description.
 */
using System;

namespace Mp4Boxes
{
    public class PeopleCountingAnalyst : AnalystInfoBase
    {
        private readonly Guid AnalystGuid = AnalystIds.AnalystIdSlot9;
        private readonly string AnalystName = "Plugins.Cameras.Analysts.PeopleCountingAnalystName";

        private readonly string AnalystResourceName = string.Empty;

        public override Guid AnalystId()
        {
            return AnalystGuid;
        }

        public override string AnalystNameKey()
        {
            return AnalystName;
        }

        public override string Description()
        {
            return AnalystResourceName;
        }
    }
}
