/*
 * Raw event carrying a cluster size, kept as two readonly doubles rather than a Size field.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace PeopleCounting.Common
{
    [PIvZFiJVCxbvBblq5HLd]
    [Guid("3464A5CD-42B7-4992-B214-5B9121F8CDF6")]
    [Serializable]
    public class PeopleCountingClusterSizeEvent : RawEvent
    {
        /// <summary>
        /// Each read builds a new Size from the stored width and height, so the value cannot change
        /// after construction.
        /// </summary>
        public Size ClusterSize => new Size(_width, _height);

        public PeopleCountingClusterSizeEvent(Size clusterSize)
        {
            _width = clusterSize.Width;
            _height = clusterSize.Height;
        }

        private readonly double _width;
        private readonly double _height;
    }
}
