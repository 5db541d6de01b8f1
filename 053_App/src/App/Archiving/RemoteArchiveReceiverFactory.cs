using System;
using Gardalor.ClientServer;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
	public class RemoteArchiveReceiverFactory : IArchiveFramesReceiverFactory, IArchiveServerLocator
	{
		private readonly IServerInfoQuery _serverInfoQuery;

		public RemoteArchiveReceiverFactory(IServerInfoQuery serverInfoQuery)
		{
			if (serverInfoQuery == null)
			{
				throw new ArgumentNullException("remoteArchivesHelper");
			}
			_serverInfoQuery = serverInfoQuery;
		}

		/// <summary>
		/// Falls back to the session's current user when none is passed. Creation fails outright if
		/// nobody is logged in.
		/// </summary>
		public ArchiveFramesReceiverBase CreateReceiver(Gardalor.Archiving.ArchiveFramesReceiverParams receiverParams, FrameSender sender, int bufferSize, Gardalor.Config.User user = null, ServerUrls serverUrls = null)
		{
			if(user == null)
				user = AppSession.GetCurrentUser();

			if(user == null)
				throw new Exception("ARH initialization error.Rider.No user login was performed.");

			// serverUrls may be null, so archive selection is left to the receiver's frame
			// receiver.
			return new RemoteArchiveReceiver(receiverParams, sender, bufferSize, user.GetAuthInfo(), serverUrls, _serverInfoQuery);
		}

		public FragmentProviderBase CreateSource(Gardalor.AuthInfo authInfo)
		{
			// The authInfo argument is not used. The fetcher is built from the server info query
			// alone.
			return new ArchiveFragmentFetcher(_serverInfoQuery);
		}
	}
}
