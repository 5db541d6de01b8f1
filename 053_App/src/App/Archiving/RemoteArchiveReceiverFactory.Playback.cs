using System;
using Gardalor.ClientServer;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
	// The receivers and fragment source of the factory (playback: left out of the build with the
	// playback files, see the csproj).
	public partial class RemoteArchiveReceiverFactory
	{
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
