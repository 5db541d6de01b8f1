using System.Collections.Generic;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// Setters store the caller's list itself, so later changes to that list show through the
    /// filter.
    /// </summary>
    public class EventFilter
    {
        /// <summary>
        /// Stays null until set; readers must handle null as well as empty.
        /// </summary>
        private List<IGroupIdProvider> _devices;
        private List<IGroupKeyProvider> _doors;
        private List<IGroupIdProvider> _excludedDevices;
        private List<IGroupKeyProvider> _excludedDoors;

        public List<IGroupIdProvider> GetDevices() => _devices;
        public void SetDevices(List<IGroupIdProvider> devices) => _devices = devices;
        public List<IGroupKeyProvider> GetDoors() => _doors;
        public void SetDoors(List<IGroupKeyProvider> doors) => _doors = doors;
        public List<IGroupIdProvider> GetExcludedDevices() => _excludedDevices;
        public void SetExcludedDevices(List<IGroupIdProvider> devices) => _excludedDevices = devices;
        public List<IGroupKeyProvider> GetExcludedDoors() => _excludedDoors;
        public void SetExcludedDoors(List<IGroupKeyProvider> doors) => _excludedDoors = doors;
    }
}
