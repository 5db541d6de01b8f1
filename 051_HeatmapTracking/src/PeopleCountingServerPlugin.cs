/*
 * Describes the server plugin with a fixed identifier and name. Initialize registers a change
 * behaviour on the host, then the assembly that contains PeopleCountingModule.
 */
using System;
using System.Runtime.InteropServices;

namespace HeatmapTracking;

[Guid("D31A5643-758E-40CB-96CE-8A2DF65CE0AC")]
internal class PeopleCountingServerPlugin : PluginInfoBase
{
    public Guid Id => new Guid("D31A5643-758E-40CB-96CE-8A2DF65CE0AC");
    public string Name => "PeopleCounting.Server";
    public string Manufacturer => "Example Vision Systems, LLC";

    public void Initialize(PluginHost parameters)
    {
        PluginRegistrar.PeopleCountingAMChangeBehaviour.RegisterOn(parameters);
        parameters.RegisterModuleAssembly(typeof(PeopleCountingModule));
    }
}
