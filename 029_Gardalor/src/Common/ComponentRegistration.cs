/*
 * Declares an attribute that tags classes or interfaces with a lifetime mode. It also declares an
 * extension that flattens a tree of security objects into one list of their camera settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Common;

namespace Gardalor.Common
{

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class InstanceLifetimeAttribute : Attribute
    {
        public enum Mode
        {
            Singleton,
            InstancePerResolve,
            InstancePerLifetimeScope
        }
        private readonly Mode _mode;
        public Mode LifetimeMode
        {
            get { return _mode; }
        }
        /// <summary>
        /// With no argument the mode defaults to Singleton.
        /// </summary>
        public InstanceLifetimeAttribute(Mode mode = Mode.Singleton)
        {
            this._mode = mode;
        }
    }

    public static class ChannelExtensions
    {
        /// <summary>
        /// Walks the tree depth first: the root's own Channels come first, then each child's full
        /// result in order. A root with two channels and one child holding one channel yields three
        /// entries.
        /// </summary>
        public static List<ICameraSettings> GetAllChannels(this ISecurityObject rootObject)
        {
            var resultList = new List<ICameraSettings>();
            // A null root yields an empty list rather than throwing, and the same applies to any
            // null child reached during the recursion.
            if (rootObject == null)
                return resultList;
            resultList.AddRange(from channelDescription in rootObject.Channels
                                select channelDescription);
            foreach (var childObject in rootObject.ChildObject)
            {
                resultList.AddRange(GetAllChannels(childObject));
            }
            return resultList;
        }

    }

}
