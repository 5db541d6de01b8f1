/*
 * A plugin descriptor that reports an Id equal to its Guid attribute, a name and a maker. On
 * Initialize it sets up ReportContext with the registrar, then registers the heat map dump and
 * background event types.
 */
using System;
using System.Runtime.InteropServices;
using HeatMapCaching;
using PluginContracts;

namespace HeatMapCaching
{
    [Guid("1C8EF689-8B68-4E60-ADD7-F95F8F55E84D")]
	class HeatMapsPlugin : IPluginDescriptor
	{
		public Guid Id
		{
			get
			{
                return new Guid("1C8EF689-8B68-4E60-ADD7-F95F8F55E84D");
            }
		}

		public string Name
		{
			get
			{
				return "HeatMaps.Common";
			}
		}

		public string Manufacturer
		{
			get
			{
				return "Example Vendor";
			}
		}

		public void Initialize(IPluginRegistrar context)
		{
			ReportContext.Initialize(context);

            context.RegisterEventType(typeof(HeatMaps.Common.HeatMapDbDumpEvent));
            context.RegisterEventType(typeof(HeatMaps.Common.HeatMapBackgroundEvent));
		}
	}
}
