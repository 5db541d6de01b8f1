/*
 * Has no members and no base type, so it serializes to an empty JSON object without a Module key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.RequestParameters
{
    [Serializable]
    [ApiContract]
    [SuppressMessage("ReSharper", "StyleCop.SA1600")]
    public class EmptyRequestParameters
    {
    }
}
