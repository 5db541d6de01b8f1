/*
 * Holds an immutable archive time range with value equality: two fragments are equal when both
 * bounds match, and the hash mixes both bounds so a fragment can serve as a set or dictionary key.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class ArchiveFragment
    {
        /// <summary>
        /// The property is get-only, so Json.NET fills it through the constructor, whose parameter
        /// names match these keys.
        /// </summary>
        [JsonProperty("fromTimeUtc")]
        public DateTime FromTimeUtc { get; }

        [JsonProperty("toTimeUtc")]
        public DateTime ToTimeUtc { get; }

        public ArchiveFragment(DateTime fromTimeUtc, DateTime toTimeUtc)
        {
            FromTimeUtc = fromTimeUtc;
            ToTimeUtc = toTimeUtc;
        }

        public override bool Equals(object obj)
        {
            // Anything that is not an ArchiveFragment, null included, is unequal, so the typed
            // overload only receives a non-null fragment from here.
            if (!(obj is ArchiveFragment fragment)) return false;

            return Equals(fragment);
        }

        protected bool Equals(ArchiveFragment other)
        {
            return FromTimeUtc.Equals(other.FromTimeUtc) && ToTimeUtc.Equals(other.ToTimeUtc);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 keeps order significant: hashes 1 and 2 give 397^2 = 399,
                // while swapped they give 794^1 = 795. The unchecked block lets the product wrap
                // instead of throwing.
                return (FromTimeUtc.GetHashCode() * 397) ^ ToTimeUtc.GetHashCode();
            }
        }
    }
}
