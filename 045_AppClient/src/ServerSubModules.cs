// The sub-modules ServerModule names that are in no part. What they registered is not known from
// any caller, so each registers nothing; the server's services that are known are registered by
// ServerModule itself and by the parts' own modules it names (README, "045_AppClient").
namespace App.Client
{
    using AppServices;

    internal class uG1WVC26tHWLmX2cSCg : L4nNO4Boe8MBstod2C5 { }

    internal class iLbEgb2jcXJMaFn92eK : L4nNO4Boe8MBstod2C5 { }

    internal class NhprtY2cdnHbllxvtmC : L4nNO4Boe8MBstod2C5 { }

    internal class pT7juP24v0bwEIl7ll7 : L4nNO4Boe8MBstod2C5 { }

    internal class dpRF1D2bdaexTwXGRro : L4nNO4Boe8MBstod2C5 { }

    internal class z9ikhc2g5gZfU42AFLw : L4nNO4Boe8MBstod2C5 { }

    internal class FaNtcV2Ic0v07ZeiYow : L4nNO4Boe8MBstod2C5 { }

    internal class F18aJbdKIYGkm6u0auxU : L4nNO4Boe8MBstod2C5 { }

    internal class KrqlRL2rW5LyjLQNuwK : L4nNO4Boe8MBstod2C5 { }

    internal class Vhs8PW2LAaqjUB1hE4E : L4nNO4Boe8MBstod2C5 { }

    internal class BFHKdT2Cfv4fKJmYRpl : L4nNO4Boe8MBstod2C5 { }

    internal class i84qjD2y0q1A1ArdYbf : L4nNO4Boe8MBstod2C5 { }

    internal class zXHb8c1435ghDE49YK7 : L4nNO4Boe8MBstod2C5 { }

    internal class UwX52s2t3ychfoKWABf : L4nNO4Boe8MBstod2C5 { }

    internal class H6bhrN1n68oUeGYEEJv : L4nNO4Boe8MBstod2C5 { }

    internal class jdV0JwdKXF8L7qAGX61G : L4nNO4Boe8MBstod2C5 { }
}

namespace oAkm3FPZJFOXFVf5ytbQ
{
    internal class GEcvYUP5HFkgpLsCOEZC : AppServices.L4nNO4Boe8MBstod2C5 { }
}

namespace Gardalor
{
    internal class ConfigStorageModule : AppServices.L4nNO4Boe8MBstod2C5 { }
}
