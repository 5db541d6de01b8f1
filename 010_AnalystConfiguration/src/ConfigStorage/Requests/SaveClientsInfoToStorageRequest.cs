/*
 * Serializable command carrying a JSON string of client info and the server id it belongs to; both
 * fields may be absent when deserializing, and the base id is Guid.Empty.
 */
using System;
using System.Runtime.Serialization;
using AccessRules;
using Gardalor;
using Gardalor.ClientServer;

namespace ConfigStorage.Requests
{
	[Serializable]
	[ConfigStorageRequest]
	internal class SaveClientsInfoToStorageRequest : CommandRequest
	{
		[OptionalField]
		public string JsonInfo;

		[OptionalField]
		public Guid ServerId;

		public SaveClientsInfoToStorageRequest(ServerUrls serverUrls, AuthInfo authInfo, Guid serverId, string jsonInfo)
			: base(serverUrls, Guid.Empty, authInfo)
		{
			this.JsonInfo = jsonInfo;
			this.ServerId = serverId;
		}
	}
}
