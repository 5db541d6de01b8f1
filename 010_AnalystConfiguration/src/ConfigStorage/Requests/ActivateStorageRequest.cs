/*
 * Serializable command carrying the id of a storage to activate; the base id is Guid.Empty and
 * StorageId may be absent when deserializing.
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
	internal class ActivateStorageRequest : CommandRequest
	{
		[OptionalField]
		public Guid StorageId;

		public ActivateStorageRequest(ServerUrls serverUrls, AuthInfo authInfo, Guid storageId)
			: base(serverUrls, Guid.Empty, authInfo)
		{
			this.StorageId = storageId;
		}
	}
}
