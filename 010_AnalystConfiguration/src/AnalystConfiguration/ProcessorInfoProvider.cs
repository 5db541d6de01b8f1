using System;
using System.Linq;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
	internal sealed class ProcessorClientInfo
	{
		private readonly string _host;
		private readonly string _login;
		private readonly string _remote;
		private readonly Guid _processorId;
		private readonly Guid _serverId;
		private readonly Gardalor.Config.User _user;

		public ProcessorClientInfo(string host, string login, string remote, Guid processorId, Guid serverId, Gardalor.Config.User user)
		{
			_host=host;
			_login=login;
			_remote=remote;
			_processorId=processorId;
			_serverId=serverId;
			_user=user;
		}

		public string GetAddress()
		{
			return _host;
		}

		public string GetDisplayName()
		{
			return _login;
		}

		public string GetEndpoint()
		{
			return _remote;
		}

		public Guid GetProcessorId()
		{
			return _processorId;
		}

		public Guid GetServerId()
		{
			return _serverId;
		}

		public Gardalor.Config.User GetUser()
		{
			return _user;
		}
	}

	//////////////////////////////////////////////////////////////////////////

	internal class ProcessorInfoProvider
	{
		private readonly IAppServiceHost _config;

		public ProcessorInfoProvider(IAppServiceHost a)
		{
			if(a==null)
			{
				throw new System.ArgumentNullException("serverProvidingService");
			}
			_config = a;
		}

		public IEnumerable<ProcessorClientInfo> GetConnectedProcessors()
		{
			// ToList runs the lazy registry query once, so the loop works on a fixed snapshot.
			var choice=GetInfoChannelProcessors().ToList();
			List<ProcessorClientInfo> parrey=new List<ProcessorClientInfo>();
			foreach(var eminent  in choice)
			{
				var kenzie=eminent?.ClientData;
				// Skips null processors, missing client data and empty ids; the null-conditional
				// guards against null processors.
				if(kenzie!=null && kenzie.Id!=Guid.Empty)
				{
					// An info-channel processor that does not implement IRequestProcessorInfo
					// makes this cast throw InvalidCastException.
					var processorInfo=(AppEnvironment.IRequestProcessorInfo)eminent;
					var boohoo=new ProcessorClientInfo(ResolveLoopbackHost(kenzie.Host), kenzie.Login, processorInfo.GetRemoteIp(), processorInfo.GetClientId(), kenzie.Id, eminent.User);
					parrey.Add(boohoo);
				}
			}
			return parrey;
		}

		private static IEnumerable<RequestProcessor<InfoChannelRequest>> GetInfoChannelProcessors()
		{
			// OfType drops nulls and any processor that is not for InfoChannelRequest.
			return AppEnvironment.ProcessorRegistry.GetActiveChannelRequestWorkers().Select(worker => worker.Value.GetRequestProcessor()).OfType<RequestProcessor<InfoChannelRequest>>();
		}

		private string ResolveLoopbackHost(string host)
		{
			if(host!="127.0.0.1")
				return host;
			string actionMasta;
			int hugoBoss=0;
			Guid offThisClan=_config.ConfigReader().TryGetServerId();
			// Only the address is used here; the port is discarded.
			if(!TryGetServerAddress(offThisClan, out actionMasta, out hugoBoss))
				return host;
			return actionMasta;
		}

		private Gardalor.Config.CommonConfig GetConfig()
		{
			return _config.VideowallConfigStore().GetConfig();
		}

		private bool TryGetServerAddress(Guid serverId, out string ip, out int port)
		{
			// Sets the outputs first, so a failed lookup leaves an empty string and port 0.
			ip=string.Empty;
			port=0;
			var rgyht=GetConfig().GetServerOrNull(serverId);
			if(rgyht==null)
				return false;
			ip=rgyht.Ip;
			port=rgyht.Port;
			return true;
		}
	}
}
