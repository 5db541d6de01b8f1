// The sub-modules ServerModule names that are in no part. What they registered is not known from
// any caller, so each registers nothing; the server's services that are known are registered by
// ServerModule itself and by the parts' own modules it names (README, "045_AppClient").
namespace App.Client
{
    using AppServices;

    internal class uG1WVC26tHWLmX2cSCg : HostModule { }

    internal class iLbEgb2jcXJMaFn92eK : HostModule { }

    internal class NhprtY2cdnHbllxvtmC : HostModule { }

    internal class pT7juP24v0bwEIl7ll7 : HostModule { }

    internal class dpRF1D2bdaexTwXGRro : HostModule { }

    internal class z9ikhc2g5gZfU42AFLw : HostModule { }

    internal class FaNtcV2Ic0v07ZeiYow : HostModule { }

    internal class F18aJbdKIYGkm6u0auxU : HostModule { }

    internal class KrqlRL2rW5LyjLQNuwK : HostModule { }

    internal class Vhs8PW2LAaqjUB1hE4E : HostModule { }

    internal class BFHKdT2Cfv4fKJmYRpl : HostModule { }

    internal class i84qjD2y0q1A1ArdYbf : HostModule { }

    internal class zXHb8c1435ghDE49YK7 : HostModule { }

    internal class UwX52s2t3ychfoKWABf : HostModule { }

    internal class H6bhrN1n68oUeGYEEJv : HostModule { }

    internal class jdV0JwdKXF8L7qAGX61G : HostModule { }
}

namespace oAkm3FPZJFOXFVf5ytbQ
{
    internal class GEcvYUP5HFkgpLsCOEZC : AppServices.HostModule { }
}

namespace Gardalor
{
    internal class ConfigStorageModule : AppServices.HostModule { }
}
