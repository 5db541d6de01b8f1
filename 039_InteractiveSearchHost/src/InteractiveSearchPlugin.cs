/*
 * Describes the plugin to the host with a fixed id, name and manufacturer, and registers
 * InteractiveSearchChannel as an analyst type when the host calls Initialize.
 */
using System;
using PluginContracts;

namespace InteractiveSearchHost
{
    /// <summary>
    /// The Id property below returns the same GUID string as this attribute.
    /// </summary>
    [System.Runtime.InteropServices.Guid("3A0A66CA-CB18-4F06-8D6F-EA8732B64531")]
    internal class InteractiveSearchPlugin : IPluginDescriptor
    {
        /// <summary>
        /// GUID
        /// </summary>
        public Guid Id => new Guid("3A0A66CA-CB18-4F06-8D6F-EA8732B64531");

        /// <summary>
        /// Название
        /// </summary>
        public string Name => "InteractiveSearch.Server";

        /// <summary>
        /// Производитель
        /// </summary>
        public string Manufacturer => "Example Vision Ltd.";

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="data">Данные по инициализации</param>
        public void Initialize(IPluginRegistrar data)
        {
            data.RegisterAnalystType(typeof(InteractiveSearchChannel));
        }
    }
}
