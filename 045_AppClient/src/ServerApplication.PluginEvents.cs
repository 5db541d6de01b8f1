using System;
using Gardalor.RealTimeFrameProviding;

namespace App.Client
{
  public partial class ServerApplication
  {
    /// <summary>
    /// The events the plug-ins raise (their analysts, event processors) enter the server's event flow
    /// (PluginEventFlow.Raised): each is a channel event of the server (an alarm, or an analytics alert)
    /// given to the event entry, from where its channel's event receiver hands it to the channel's
    /// analyser (the archive's event database) and to the clients' event queues.
    /// </summary>
    private void JoinPluginEvents(AppServices.ServiceProvider services)
    {
      if (services.IsRegistered(typeof(PluginLoading.PluginEventFlow)))
        services.GetService<PluginLoading.PluginEventFlow>().Raised += OnPluginEvent;
    }

    private void OnPluginEvent(Guid channelId, RawEvent rawEvent, bool alarm)
    {
      GenerateEvent(CoreEvent.CreateChannelEvent(channelId, rawEvent, new SystemInitiator(Gardalor.SystemInitiatorTypes.Server),
        alarm ? EventCategories.Alarm : EventCategories.Alerts));
    }
  }
}
