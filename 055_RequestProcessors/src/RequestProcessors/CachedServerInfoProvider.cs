/*
 * Wraps another IServerInfoProvider and reuses the last ServerInfo until TimeHelper.HasElapsed,
 * given _lastUpdateTicks by reference and 10000.0, reports true, or until nothing is cached yet.
 * CreateServerInfoEx always goes straight to the inner provider.
 */
using System.Net.Sockets;
using System.Timers;
using Gardalor.Archiving;
using RequestProcessors;
using ServerCore;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
	public class CachedServerInfoProvider : IServerInfoProvider
	{
		private readonly IServerInfoProvider _inner;

		private ServerInfo _cachedServerInfo;

		private int _lastUpdateTicks;

		public CachedServerInfoProvider(IServerInfoProvider inner)
		{
			_inner = inner;
		}

		public ServerInfoEx CreateServerInfoEx(string name)
		{
			return _inner.CreateServerInfoEx(name);
		}

		public ServerInfo GetServerInfo()
		{
			if (TimeHelper.HasElapsed(ref _lastUpdateTicks, 10000.0) || _cachedServerInfo == null)
			{
				_cachedServerInfo = _inner.GetServerInfo();
			}
			return _cachedServerInfo;
		}
	}

}
