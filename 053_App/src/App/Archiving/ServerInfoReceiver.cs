/*
 * Collects server information from every known server URL set concurrently.
 * ReceiveServerInfosAsync reads the URL list from the injected source, starts one task per entry
 * through a TaskAggregator, and waits for all. Each task makes a request through ArchiveConnection
 * and adds its reply to a shared thread-safe bag.
 */
extern alias rp055;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.Util;
using AppServices;
using DeviceTypes;
using ServerInfoRequest = rp055::ServerCore.ServerInfoRequest;
using ServerInfoEx = rp055::ServerCore.ServerInfoEx;

namespace App.Archiving;

public class ServerInfoReceiver : IServersFeaturesProvider, IArchiveServerLocator
{
	private readonly IServerUrlSource _serverUrlSource;

	public ServerInfoReceiver(IServerUrlSource serverUrlSource)
	{
		_serverUrlSource = serverUrlSource;
	}

	public async Task<List<ServerInfoEx>> ReceiveServerInfosAsync()
	{
		try
		{
			// Without a current session no request is made, and the caller gets an empty list
			// rather than null.
			if (AppSession.GetCurrentSession() == null)
			{
				return new List<ServerInfoEx>();
			}
			// Tasks add to this bag at the same time, so it must be thread-safe. Replies come back
			// in completion order, not URL order: three URL sets give three entries in any order.
			ConcurrentBag<ServerInfoEx> serverInfos = new ConcurrentBag<ServerInfoEx>();
			TaskAggregator taskAggregator = new TaskAggregator();
			foreach (ServerUrls item in _serverUrlSource.GetServerUrls())
			{
				taskAggregator.StartNew("ReceiveServerInfosEx Task", delegate
				{
					// The `as` cast turns a reply of any other type into null, and that null is
					// still added to the bag.
					ServerInfoEx value = ReceiveServerInfo(item);
					serverInfos.Add(value);
				});
			}
			await taskAggregator.WhenAll();
			return serverInfos.ToList();
		}
		catch (Exception e)
		{
			// Any exception caught here is logged, and the method returns an empty list, dropping
			// replies already gathered.
			ErrorLogger.LogError(e, "Error when receiving server information.");
		}
		return new List<ServerInfoEx>();
	}

	private ServerInfoEx ReceiveServerInfo(ServerUrls serverUrls)
	{
		return ArchiveConnection.ReceiveObject(new ServerInfoRequest(serverUrls)) as ServerInfoEx;
	}
}
