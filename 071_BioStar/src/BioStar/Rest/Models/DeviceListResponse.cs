/*
 * Envelope for a device list reply: Newtonsoft.Json fills the paged collection from the
 * "DeviceCollection" key and the call status from "Response". Either property stays null when its
 * key is absent.
 */
using Newtonsoft.Json;
using Torvinix.Biostar2.Biostar.Rest;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// Device Info
    /// </summary>
    internal class DeviceListResponse
    {
        PagedResult m_DeviceCollection;
        RestResponseStatus m_Status;


        [JsonProperty("DeviceCollection")]
        public PagedResult DeviceCollection
        {
            get { return m_DeviceCollection; }
            set { m_DeviceCollection = value; }
        }


        [JsonProperty("Response")]
        public RestResponseStatus Response
        {
            get { return m_Status; }
            set { m_Status = value; }
        }
    }
}
