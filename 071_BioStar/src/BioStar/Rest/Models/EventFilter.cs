/*
 * Holds four filter lists: devices and doors as IGroupIdProvider items, and device and door groups
 * as IGroupKeyProvider items.
 */
using System.Collections.Generic;

namespace BioStar.Rest.Models
{
    public class EventFilter
    {
        /// <summary>
        /// Each setter stores the caller's list reference itself, so later edits to that list show
        /// through here, and any list never set stays null.
        /// </summary>
        private List<IGroupIdProvider> _devices;
        private List<IGroupKeyProvider> _deviceGroups;
        private List<IGroupIdProvider> _doors;
        private List<IGroupKeyProvider> _doorGroups;

        public List<IGroupIdProvider> GetDevices() => _devices;
        public void SetDevices(List<IGroupIdProvider> devices) => _devices = devices;
        public List<IGroupKeyProvider> GetDeviceGroups() => _deviceGroups;
        public void SetDeviceGroups(List<IGroupKeyProvider> groups) => _deviceGroups = groups;
        public List<IGroupIdProvider> GetDoors() => _doors;
        public void SetDoors(List<IGroupIdProvider> doors) => _doors = doors;
        public List<IGroupKeyProvider> GetDoorGroups() => _doorGroups;
        public void SetDoorGroups(List<IGroupKeyProvider> groups) => _doorGroups = groups;
    }
}
