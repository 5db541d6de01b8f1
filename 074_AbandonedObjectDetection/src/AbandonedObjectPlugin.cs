/*
 * Describes the server plugin to the host through a fixed id, name and manufacturer. In Initialize
 * it registers AbandonedObjectDetector2 as the one analysis plugin type.
 */
using MacroscopSdk;
using System;
using PluginContracts;
using System.Runtime.InteropServices;
using System.Windows;
using AbandonedObject.Common;

namespace AbandonedObjectDetection
{
    /// <summary>
    /// This Guid must match the one returned by Id.
    /// </summary>
    [Guid("FE9E559D-B9A8-496E-AA15-86715C864B11")]
    public class AbandonedObjectPlugin : IPluginDescriptor
    {
        public Guid Id
        {
            get
            {
                // Builds a new Guid from the same literal on each read.
                return new Guid("FE9E559D-B9A8-496E-AA15-86715C864B11");
            }
        }

        public string Name
        {
            get
            {
                return "AbandonedObject.Server";
            }
        }

        public string Manufacturer
        {
            get
            {
                return "Macroscop";
            }
        }

        public void Initialize(IPluginRegistrar plugin)
        {
            // Registers the type; the host creates the detector instances.
            plugin.RegisterAnalysisPlugin(typeof(AbandonedObjectDetector2));
        }
    }
}
