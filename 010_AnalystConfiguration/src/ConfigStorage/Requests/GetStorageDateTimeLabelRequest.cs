/*
 * Parameterless serializable single-object request for the storage date-time label, passing
 * Guid.Empty as the base id.
 */
using System;
using AccessRules;
using Gardalor;
using Gardalor.ClientServer;

namespace ConfigStorage.Requests
{
	[Serializable]
	[ConfigStorageRequest]
	internal class GetStorageDateTimeLabelRequest : SingleObjectRequest
	{
		public GetStorageDateTimeLabelRequest(ServerUrls serverUrls, AuthInfo authInfo)
			: base(serverUrls, Guid.Empty, authInfo)
		{
		}
	}
}
