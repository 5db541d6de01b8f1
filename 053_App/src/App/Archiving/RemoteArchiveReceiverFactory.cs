/*
 * A partial archive receiver factory and server locator that keeps the IServerInfoQuery it is
 * given. The constructor throws ArgumentNullException when that query is null.
 */
using System;
using Gardalor.ClientServer;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
	public partial class RemoteArchiveReceiverFactory : IArchiveFramesReceiverFactory, IArchiveServerLocator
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
	}
}
