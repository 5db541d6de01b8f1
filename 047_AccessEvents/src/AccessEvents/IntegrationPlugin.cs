/*
 * Connects the plugin to its host. Initialize, called with the host's registrar, stores a named
 * log and a text settings reader in static fields and registers ZkBioSecurityRawEvent as an event
 * type. Static helpers such as ObjectResolver then reach these objects through GetHost and
 * GetSerializer. Both getters return null until Initialize has run.
 */
using PluginContracts;
using System;
using System.Runtime.InteropServices;
using ZkBioSecurity;

namespace AccessEvents;

[Guid("B80EDA59-7BA3-4E7B-A3EE-BCBED87404F6")]
[AnalystNameKeyAttribute("Plugins.Integration.ZkBioSecurity.PluginName")]
public class IntegrationPlugin : IPluginDescriptor
{
    /// <summary>
    /// Static, so the most recent Initialize call on any instance sets the log for every caller.
    /// </summary>
    private static PluginNamedLog _host;

    private static TextSettingsReader _serializer;

    private readonly Guid _id = new Guid("552955FE-49D4-426E-AE0A-F56355CE58C3");

    private readonly string _name = "Plugins.Integration.ZkBioSecurity.PluginName";

    private readonly string _manufacturer = string.Empty;

    public static PluginNamedLog GetHost()
    {
        return _host;
    }

    public static void SetHost(PluginNamedLog host)
    {
        _host = host;
    }

    public Guid Id => _id;

    public string Name => _name;

    public string Manufacturer => _manufacturer;

    public static TextSettingsReader GetSerializer()
    {
        return _serializer;
    }

    private static void SetSerializer(TextSettingsReader serializer)
    {
        _serializer = serializer;
    }

    public void Initialize(IPluginRegistrar context)
    {
        SetHost(context.GetLogFactory().GetLog("ZKBioSecurity"));
        context.RegisterEventType(typeof(ZkBioSecurityRawEvent));
        SetSerializer(context.GetTextSettingsReader());
    }
}
