/*
 * Event payloads for the frame receiver: FrameReadyEventArgs wraps one media frame or
 * end-of-archive marker, and RawChannelInfoEventArgs wraps an XML info message with its query.
 */
using System;
using System.Linq;
using CydaTra.BrirarelManagerFiles;

namespace CydaTra
{
    public class FrameReadyEventArgs : EventArgs
    {
        public RawHttpDataWorkerResult Data;
    }

    public class RawHttpDataWorkerResult
    {
        public byte[] Data;
        public Guid QueryId;
        public DateTime Time;
        public string ContentType;
        /// <summary>
        /// True when ContentType is exactly "image/jpeg" or contains "I-frame"; both checks are
        /// case-sensitive.
        /// </summary>
        public bool IsIndependantFrame()
        {
            return  ContentType == "image/jpeg" || ContentType.Contains("I-frame");
        }
        public bool IsArchive = false;
        public bool EndOfArchive = false;
        public bool IsSound = false;
        public RawHttpDataWorkerResult() { }
    }

    public class RawChannelInfoEventArgs : EventArgs
    {
        public Guid QueryId;
        public string XmlInfo;
    }
}
