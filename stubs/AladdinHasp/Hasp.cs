// Stand-in for the Sentinel HASP .NET API (Aladdin.HASP, hasp_net_windows with its licence
// manager and dongles): no such device or licence manager exists here. Queries find no key,
// every login is refused and no update can be applied.
using System;

namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk = 0,
        FeatureExpired = 41,
        HaspNotFound = 7,
        UpdateTooOld = 42,
        UpdateAlreadyAdded = 65,
        ScopeResultsEmpty = 50,
        RequestNotSupported = 19,
        InvalidHandle = 9,
        AlreadyLoggedOut = 24
    }

    public struct HaspFeature
    {
        private HaspFeature(int id)
        {
            FeatureId = id;
        }

        public int FeatureId { get; }

        public static HaspFeature FromFeature(int feature)
        {
            if (feature < 0)
                throw new ArgumentOutOfRangeException(nameof(feature));
            return new HaspFeature(feature);
        }
    }

    public class Hasp : IDisposable
    {
        private readonly HaspFeature _feature;
        private bool _loggedIn;

        public Hasp(HaspFeature feature)
        {
            _feature = feature;
        }

        public HaspFeature Feature => _feature;

        /// <summary>No key is present: a login is always refused.</summary>
        public HaspStatus Login(string vendorCode, string scope)
        {
            _loggedIn = false;
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus Logout()
        {
            if (!_loggedIn)
                return HaspStatus.AlreadyLoggedOut;
            _loggedIn = false;
            return HaspStatus.StatusOk;
        }

        /// <summary>No licence manager and no key: nothing is found, the answer stays as it was.</summary>
        public static HaspStatus GetInfo(string scope, string format, string vendorCode, ref string info)
        {
            return HaspStatus.HaspNotFound;
        }

        /// <summary>An update is written to a key; with none present it cannot be applied.</summary>
        public static HaspStatus Update(string updateData, ref string acknowledgeData)
        {
            return HaspStatus.HaspNotFound;
        }

        public void Dispose()
        {
            Logout();
        }
    }
}
