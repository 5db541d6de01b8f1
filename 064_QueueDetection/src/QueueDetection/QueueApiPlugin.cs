/*
 * Plugin entry point. Initialize registers the queue REST route handler and then the queue
 * counting analyst type with the host. Before the analyst type is registered, the server context
 * is stored in a static property on it.
 */
using System;
using PluginContracts;
using PluginHost;

namespace QueueDetection
{
internal class QueueApiPlugin : IPluginDescriptor
{
	public Guid Id
	{
		get
		{
			return new Guid("C4476C10-AA8E-4775-84E7-DE72995F4F7D");
		}
	}

	public string Name => "Queue REST API plugin";

	public string Manufacturer => string.Empty;

	public void Initialize(IPluginRegistrar placebo)
	{
		QueueRouteHandler endpointProvider = new QueueRouteHandler(placebo.GetServerContext());
		placebo.RegisterRequestHandler(endpointProvider);
		QueueCounterAnalyst.Context = placebo.GetServerContext();
		placebo.RegisterAnalystType(typeof(QueueCounterAnalyst));
	}
}
}
