/*
 * Turns a JSON message into an EventBase by taking the first top-level property whose name is
 * registered and whose value is an object, then deserializing that value to the mapped type.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace BioStar.Rest.Models
{
    class EventParser
    {
        /// <summary>
        /// Lookup is by exact, case-sensitive property name.
        /// </summary>
        static readonly Dictionary<string, Type> _classMapper = new Dictionary<string, Type>
        {
              {"Event", typeof(Event)}
            , {"LogoutOrSessiontimeout", typeof(SessionTimeoutEvent)}
        };

        public static bool TryParseEvent(string json, out EventBase result)
        {
            result = null;

            foreach (var obj in JObject.Parse(json))
            {
                string property = obj.Key;
                JToken value = obj.Value;

                // Properties are checked in document order, and a registered name with a
                // non-object value is skipped.
                if (value is JObject && _classMapper.TryGetValue(property, out var type))
                {
                    result = (EventBase)value.ToObject(type);
                    return true;
                }
            }

            // Reached when no registered key holds an object, while JSON that is not an object
            // makes JObject.Parse throw instead.
            return false;
        }
    }
}
