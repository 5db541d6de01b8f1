/*
 * Registers the real-time frame services and request processors with the host.
 * RealTimeChannelController is registered as a singleton for two interfaces, and
 * ChannelAnalyzerController for two more. No sub-modules are added.
 */
using Gardalor;
using Gardalor.RealTimeFrameProviding;


namespace App.Secrets
{
	public class RealTimeFrameModule : AppServices.HostModule
	{
		public override void RegisterSubModules(AppServices.SubModuleRegistry registrator, AppServices.ModuleRegistrationContext checkAccessFunc)
		{ }


		public override void RegisterServices(AppServices.ModuleServiceRegistry container, AppServices.ModuleRegistrationContext checkAccessFunc)
		{
			container.AddSingleton<IRtChannelsProvider, RealTimeChannelController>();
			container.AddSingleton<IRtChannelsController, RealTimeChannelController>();
			container.AddSingleton<HostHelpers.qZn0DcSiewa0anCsUN7, ServerController>();
			container.AddSingleton<HostHelpers.ChannelAnalysersController, ChannelAnalyzerController>();
			container.AddSingleton<HostHelpers.IAnalyzerRegistry, ChannelAnalyzerController>();
			container.x065Mp1dD55<ktgixxJi60BKeNuMwdgC.ILicenseProvider, LicenseParamsProvider>();
		}


		public override void RegisterRequestProcessors(IRequestProcessorRegistrator registrator, AppServices.ModuleRegistrationContext checkAccessFunc)
		{
			// SubscribeEventsRequestProcessor finds running InfoChannelRequestProcessor instances
			// through the worker registry, so a subscription needs an info channel that was
			// started through the first processor.
			registrator.RegisterRequestProcessor<InfoChannelRequestProcessor>();
			registrator.RegisterRequestProcessor<SubscribeEventsRequestProcessor>();
		}
	}
}
