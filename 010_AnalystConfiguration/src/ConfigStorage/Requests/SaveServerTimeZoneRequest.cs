/*
 * Serializable command naming a server and the time zone id to store for it; its values sit in
 * private fields behind read-only properties, so they are fixed once constructed.
 */
using System;
using AccessRules;
using Gardalor;
using Gardalor.ClientServer;

namespace ConfigStorage.Requests
{
	[Serializable]
	[ConfigStorageRequest]
	public class SaveServerTimeZoneRequest : CommandRequest
	{
		private Guid _changedServerId;

		private string _timeZoneId;

		/// <summary>
		/// Parameter order differs from the sibling requests: the changed server id comes before
		/// authInfo.
		/// </summary>
		public SaveServerTimeZoneRequest(ServerUrls serverUrls, Guid changedServerId, AuthInfo authInfo, string timeZoneId)
			: base(serverUrls, Guid.Empty, authInfo)
		{
			this._timeZoneId = timeZoneId;
			this._changedServerId = changedServerId;
		}

		public Guid ChangedServerId
		{
			get
			{
				return this._changedServerId;
			}
		}

		public string TimeZoneId
		{
			get
			{
				return this._timeZoneId;
			}
		}
	}
}
