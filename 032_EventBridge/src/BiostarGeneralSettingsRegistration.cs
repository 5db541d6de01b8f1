/*
 * Closes SharedConsumerRegistry over the Biostar receiver, settings and loader types, and adds no
 * members.
 */
using Torvinix.Biostar2.Settings;
using EventReceiver = BioStar.Rest.Models.EventReceiver;

namespace EventBridge
{
    internal class BiostarGeneralSettingsRegistration : PluginTools.SharedConsumerRegistry<EventReceiver, BiostarGeneralSettings, BiostarGeneralSettingsLoader>
    {
    }
}
