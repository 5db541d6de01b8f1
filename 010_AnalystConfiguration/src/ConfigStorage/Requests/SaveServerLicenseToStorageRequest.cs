/*
 * Serializable command pairing license parameters with the server id they are stored for; both
 * fields may be absent when deserializing, and the base id is Guid.Empty.
 */
using System;
using System.Runtime.Serialization;
using AccessRules;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace ConfigStorage.Requests
{
	[Serializable]
	[ConfigStorageRequest]
	internal class SaveServerLicenseToStorageRequest : CommandRequest
	{
		[OptionalField]
		public LicParams License;

		[OptionalField]
		public Guid ServerId;

		public SaveServerLicenseToStorageRequest(ServerUrls serverUrls, AuthInfo authInfo, Guid serverId, LicParams license)
			: base(serverUrls, Guid.Empty, authInfo)
		{
			this.License = license;
			this.ServerId = serverId;
		}
	}
}
