 using System;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// Установка данного атрибута у класса-наследника EventBase указывает на то,
	/// что сервер архива Ангел должен распространить событий как EventMessage, который позволит,
	/// например, отобразить его в модуле управления.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class DistributeEventOnArchiveServerAttribute : Attribute
    {
        /// <summary>
        /// Указывает, отправлять ли события в модуль управления как события.
        /// </summary>
        public bool DistributeAsEvent { get; }

        /// <summary>
        /// Указывает, отправлять ли события отправителю события.
        /// </summary>
        public bool SendToInitiator { get; }

        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="distributeAsEvent">Указывает, отправлять ли события в модуль управления как события.</param>
        /// <param name="sendToInitiator">Указывает, отправлять ли события отправителю события.</param>
        public DistributeEventOnArchiveServerAttribute(bool distributeAsEvent = true, bool sendToInitiator = false)
        {
            // With the default arguments, events are distributed as events and are not echoed back
            // to the sender.
            DistributeAsEvent = distributeAsEvent;
            SendToInitiator = sendToInitiator;
        }
    }
}
