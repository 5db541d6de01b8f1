/*
 * Fetches device, device-group, door and door-group lists from a lookup service and deserializes
 * each JSON reply with Newtonsoft.Json. GetResponse is the shared path for every list call: it
 * adds the "/api/" prefix, awaits the lookup and deserializes the reply text.
 * GetAccessSnapshotAsync awaits the four list calls one after another and loads each result into a
 * new EventFilter.
 */
using Newtonsoft.Json;
using Torvinix.Biostar2.Biostar.Rest;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BioStar.Rest.Models
{
    public class AccessClient
    {
        /// <summary>
        /// Set once in the constructor; every request goes through it.
        /// </summary>
        readonly IAsyncLookup _webAPIClient;

        public AccessClient(IAsyncLookup client)
        {
            _webAPIClient = client;
        }
        /// <summary>
        /// The path is appended to "/api/", so "devices" requests "/api/devices". Only
        /// JsonReaderException is wrapped in ClientException, which keeps the raw reply text; other
        /// exceptions pass through unchanged.
        /// </summary>
        async Task<T> GetResponse<T>(string path)
        {
            var responeString = await _webAPIClient.LookupAsync("/api/" + path);
            
            try
            {
                return JsonConvert.DeserializeObject<T>(responeString);
            }
            catch (JsonReaderException e)
            {
                throw new ClientException(responeString, e);
            }
        }
        public async Task<List<IGroupIdProvider>> GetDevicesAsync()
        {
            DeviceListResponse responseJson = await GetResponse<DeviceListResponse>("devices");

            // Cast checks each row as the list is built, so a row type that does not implement
            // IGroupIdProvider throws InvalidCastException.
            return responseJson.DeviceCollection.Rows.Cast<IGroupIdProvider>().ToList();
        }

        public async Task<List<IGroupKeyProvider>> GetDeviceGroupsAsync()
        {
            DeviceGroupResponse responseJson = await GetResponse<DeviceGroupResponse>("device_groups");

            return responseJson.DeviceGroupCollection.Rows.Cast<IGroupKeyProvider>().ToList();
        }

        public async Task<List<IGroupIdProvider>> GetDoorsAsync()
        {
            DoorResponse responseJson = await GetResponse<DoorResponse>("doors");
             
            return responseJson.DoorCollection.Rows.Cast<IGroupIdProvider>().ToList();
        }

        public async Task<List<IGroupKeyProvider>> GetDoorGroupsAsync()
        {
            DoorGroupResponse responseJson = await GetResponse<DoorGroupResponse>("door_groups");

            return responseJson.DoorGroupCollection.Rows.Cast<IGroupKeyProvider>().ToList();
        }
        public async Task<EventFilter> GetAccessSnapshotAsync()
        {
            // The requests run one at a time, so if any of them throws, no filter is built.
            List<IGroupIdProvider> deviceList = await GetDevicesAsync();
            List<IGroupKeyProvider> deviceGroupList = await GetDeviceGroupsAsync();
            List<IGroupIdProvider> doorList = await GetDoorsAsync();
            List<IGroupKeyProvider> doorGroupList = await GetDoorGroupsAsync();

            var filter = new EventFilter();
            filter.SetDevices(deviceList);
            filter.SetDeviceGroups(deviceGroupList);
            filter.SetDoors(doorList);
            filter.SetDoorGroups(doorGroupList);
            return filter;
        }
    }
}
