/*
 * Carries interactive search size bounds; AnalyzeSettingsMapper requires each bound to lie in 0 to
 * 1 and reports IndexatorProportionsEnabled as a constant false.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Logging;

    [Serializable, ClientData]
    public class RestInteractiveSearchSettings
    {
        public bool? IndexatorEnabled;

        public bool? IndexatorProportionsEnabled;

        public float? IndexatorMinObjWidth;

        public float? IndexatorMinObjHeight;

        public float? IndexatorMaxObjWidth;

        public float? IndexatorMaxObjHeight;
    }
}
