/*
 * Empty serializable base class for the per-node data that trajectory nodes carry; subclasses add
 * the fields.
 */
using System;
using System.Reflection;

namespace CommonTools.Algorithms.Tracking
{
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Exclude = false)]
    public class TrackerObjectData
    {
        public TrackerObjectData()
        {
            
        }
    }
}
