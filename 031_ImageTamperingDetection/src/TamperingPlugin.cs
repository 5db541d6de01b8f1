/*
 * Describes the plugin to the host with a fixed Id equal to its Guid attribute, a localized name
 * and a manufacturer string. Initialize sets up plugin logging before registering
 * TamperingDetector as the instance type.
 */
using System;
using System.Runtime.InteropServices;
using Capture;
using Diagnostics;
using PluginContracts;
using Loc = Localization.PluginStrings.TamperingStrings;

namespace ImageTampering.Detection
{
    [Guid("9F59DE23-32AB-4E39-A540-1B14D22CEA59")]
    internal class TamperingPlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("9F59DE23-32AB-4E39-A540-1B14D22CEA59");

        public string Name => Loc.TamperingPluginName;

        public string Manufacturer => "Northwind Vision, Inc.";

        public void Initialize(IPluginRegistrar registry)
        {
            PluginLog.Initialize(registry);
            registry.RegisterInstanceType(typeof(TamperingDetector));
        }
    }
}
