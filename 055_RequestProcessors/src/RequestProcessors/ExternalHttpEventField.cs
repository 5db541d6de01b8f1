/*
 * Holds a mutable field record for external HTTP events and converts core events into
 * archive-server DTOs. ArchiveServerDtoConverter builds its list of event types once, on the first
 * EventTypes call. It scans every assembly loaded in the current AppDomain for concrete RawEvent
 * subclasses marked for distribution on the archive server. ConvertEvent copies a core event's
 * channel, category, initiator and raw event into a VideoAnalyticsServerEvent.
 */
namespace RequestProcessors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Gardalor.Archive.Events;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.ExternalHttpInterface;
    using Gardalor.ClientServer.HttpApi;
    using Gardalor.Events.Dto;
    using Gardalor.RealTimeFrameProviding;
    using EventDescription = Gardalor.RealTimeFrameProviding.EventDescription;

    /// <summary>
    /// Plain settable holder with no constructor; every member starts as null or the enum default
    /// until set.
    /// </summary>
    public class ExternalHttpEventField
    {
        private string name;
        private ExternalHttpEventDataType dataType;
        private object value;
        private Type valueType;

        public string GetName()
        {
            return this.name;
        }

        public void SetName(string newName)
        {
            this.name = newName;
        }

        public ExternalHttpEventDataType GetDataType()
        {
            return this.dataType;
        }

        public void SetDataType(ExternalHttpEventDataType newDataType)
        {
            this.dataType = newDataType;
        }

        public object GetValue()
        {
            return this.value;
        }

        public void SetValue(object newValue)
        {
            this.value = newValue;
        }

        public Type GetValueType()
        {
            return this.valueType;
        }

        public void SetValueType(Type newValueType)
        {
            this.valueType = newValueType;
        }
    }

    internal class ArchiveServerDtoConverter : IEventConverter
    {
        private static readonly Logging.Logger Log = ServerCore.LoggerFactory.GetLogger("ArchiveServerEventDtoConverter");
        /// <summary>
        /// The scan runs once, on first access, and the list is reused afterwards. Assemblies
        /// loaded after that first access are not included.
        /// </summary>
        private readonly Lazy<List<Type>> eventTypes = new Lazy<List<Type>>(LoadDistributedEventTypes);

        public IEnumerable<Type> EventTypes()
        {
            return this.eventTypes.Value;
        }

        public EventDtoBase ConvertEvent(CoreEvent coreEvent)
        {
            // Copies four values onto a new DTO without inspecting the raw event's type.
            return new Gardalor.VideoAnalyticsServer.VideoAnalyticsServerEvent
                       {
                           ChannelId = coreEvent.ChannelId,
                           EventCategory = coreEvent.EventCategory,
                           EventInitiator = coreEvent.EventInitiator,
                           RawEvent = coreEvent.RawEvent
                       };
        }

        private static List<Type> LoadDistributedEventTypes()
        {
            var types = new List<Type>();

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    // IsSubclassOf matches direct and indirect subclasses but not RawEvent itself,
                    // and abstract classes are skipped.
                    List<Type> assemblyTypes = assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(RawEvent)) && !type.IsAbstract && IsDistributedOnArchiveServer(type)).ToList();


                    types.AddRange(assemblyTypes);
                }
                catch (Exception exception)
                {
                    // When GetTypes throws, none of that assembly's types are added. The exception
                    // and assembly name go to Log.f9y57Vlv7Ml, and the scan continues with the
                    // next assembly.
                    ArchiveServerDtoConverter.Log.f9y57Vlv7Ml(exception, "Unknown error trying to load types from assembly " + assembly.FullName);
                }
            }

            return types;
        }

        private static bool IsDistributedOnArchiveServer(Type type)
        {
            // inherit is false, so the attribute counts only when declared on the type itself, not
            // on a base class.
            return Enumerable.Any<object>(type.GetCustomAttributes(typeof (DistributeEventOnArchiveServerAttribute), false));
        }
    }

}
