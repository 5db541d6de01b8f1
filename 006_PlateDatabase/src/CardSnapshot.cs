/*
 * Carries the groups and records of one load from the session to the store, handing out the very
 * lists it was built with.
 */
using System.Collections.Generic;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal class CardSnapshot
    {
        private readonly List<CarRecord> _global;
        private readonly List<CarGroup> _groups;

        public CardSnapshot(List<CarGroup> groups, List<CarRecord> global)
        {
            _groups = groups;
            _global = global;
        }

        public List<CarGroup> Groups => _groups;

        public List<CarRecord> GetRecords()
        {
            return _global;
        }
    }
}
