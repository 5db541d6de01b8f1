/*
 * Plain data holder for a channel: Id and Name are properties, while the enabled flag and an
 * IFaceRepository stored as the schedule use Get/Set method pairs. No setter validates its input,
 * so null names or repositories are stored as given.
 */
using System;

namespace FaceStorage
{
    internal class ChannelDescriptor
    {
        private Guid id;
        private string name;
        private bool isEnabled;
        private IFaceRepository schedule;

        public Guid Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public bool GetIsEnabled() { return isEnabled; }

        public void SetIsEnabled(bool value)
        {
            isEnabled = value;
        }

        public IFaceRepository GetSchedule() { return schedule; }

        public void SetSchedule(IFaceRepository value) { schedule = value; }
    }
}
