/*
 * Runs scheduled analytic reports and provides helpers for RTSP streaming. The report runner loads
 * enabled tasks from config, builds a schedule pool, wires it to a report engine and polls it on a
 * timer, with pool swaps and ticks sharing one lock. The streaming helpers build range header
 * values from archive fragments, capping them at 100 by merging neighbours. They also read and
 * write multi-byte integers in either byte order, wrap byte-array windows, count sequence numbers
 * and RTP timestamps, split H.264-style NAL units, log, and authorize RTSP requests against a
 * stream registry.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer.Rtsp.Exceptions;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.Schedule;
using Gardalor.ScheduledReports;
using Gardalor.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace RequestProcessors
{
    /// <summary>
    /// ReloadSchedule must run before the timer does anything, since the timer stays disabled until
    /// the first reload. After that, the timer polls the current pool every 200 ms, and due reports
    /// are routed to the engine through the ReportGenerationDue event.
    /// </summary>
    public class ScheduledReportRunner : IDisposable
	{
        private readonly ICommonConfigReader configReader;
        /// <summary>
        /// Null until the first ReloadSchedule and replaced on each reload; it is read and written
        /// only under syncRoot, so a tick never sees a half-built pool.
        /// </summary>
        private SchedulePool schedulePool;
        private readonly ReportEngine reportEngine;
        private Timer timer;
        /// <summary>
        /// Shared by ReloadSchedule and OnTimerTick so a tick cannot run while the pool and its
        /// event subscription are being swapped.
        /// </summary>
        private readonly object syncRoot = new object();
        public ScheduledReportRunner(ICommonConfigReader configReader, ServerCore.EngineContext context, Guid serverId)
        {
            this.configReader = configReader;
            reportEngine = new ReportEngine(context, this.configReader, serverId);
            // Due time and period of -1 create the timer disabled, so no tick can reach the
            // still-null schedulePool before ReloadSchedule.
            timer = new Timer(OnTimerTick, null, -1, -1);
        }
        public void ReloadSchedule(ServerCore.AnalyticsSessionProvider sessionProvider)
        {
            lock (syncRoot)
            {
                if (schedulePool != null)
                {
                    // Detaching before the pool is replaced stops the old pool from raising report
                    // events into the engine alongside the new one.
                    schedulePool.ReportGenerationDue -= reportEngine.ExecuteReportAction;
                }
                List<AnalyticScheduledTask> tasks = LoadTasks();
                List<IScheduledReportGenerator> generators = CollectReportGenerators(sessionProvider);
                // Reports are reset before new action reports are generated, so each reload starts
                // from only the current task and generator set.
                reportEngine.ResetReports();
                reportEngine.GenerateActionReports(tasks, generators);
                RecreateSchedulePool(tasks);
                schedulePool.ReportGenerationDue += reportEngine.ExecuteReportAction;
            }
            // This is outside the lock: the first tick fires at once and then every 200 ms. If a
            // tick overlaps a later reload, it blocks on syncRoot until the swap finishes.
            timer.Change(0, 200);
        }
        public void Dispose()
        {
            // The null-conditional call tolerates a missing timer; report state is cleared after
            // the timer stops, so no tick can restart work against it.
            timer?.Dispose();
            reportEngine.ResetReports();
        }
        private List<IScheduledReportGenerator> CollectReportGenerators(ServerCore.AnalyticsSessionProvider sessionProvider)
        {
            List<IScheduledReportGenerator> generators = new List<IScheduledReportGenerator>();
            foreach (ServerCore.AnalyticsSession session in sessionProvider.GetSessions())
            {
                // Sessions may hold analysts of many kinds; only those implementing
                // IScheduledReportGenerator are kept.
                foreach (object analyst in session.GetAnalysts().Where(rule => rule is IScheduledReportGenerator))
                {
                    // Duplicates are decided by exact runtime type, so the first instance met
                    // across all sessions wins. Two sessions with the same analyst class
                    // contribute one generator.
                    if (!generators.Any(generator => generator.GetType() == analyst.GetType()))
                    {
                        IScheduledReportGenerator generator = analyst as IScheduledReportGenerator;
                        generators.Add(generator);
                    }
                }
            }
            return generators;
        }
        private void RecreateSchedulePool(IEnumerable<AnalyticScheduledTask> tasks)
        {
            // Cast throws InvalidCastException during ToList for any item that is not a
            // ScheduledTask, before the old pool is touched.
            List<ScheduledTask> scheduledTasks = tasks.Cast<ScheduledTask>().ToList();
            // The old pool is terminated before the new one is built; on the first reload there is
            // none, and the null-conditional skips it.
            schedulePool?.Terminate();
            schedulePool = new SchedulePool(Guid.Empty, scheduledTasks, "Schedule_AnalyticReports", "Load all analytic scheduled tasks", "Load list of last ran analytic scheduled tasks");
        }
        private List<AnalyticScheduledTask> LoadTasks()
        {
            var tasks = new List<AnalyticScheduledTask>();
            var config = configReader.GetCommonConfig();
            // Tasks without a ReportAction are dropped here because the engine has nothing to run
            // for them.
            var candidates = new AnalyticScheduledTasksProvider(config).GetTasks().Where(t => t.ReportAction != null);
            var channels = config.ChannelsConfig.SecChannels;
            // A task qualifies if at least one channel in SecChannels has its analytic enabled;
            // with no channels nothing is loaded.
            foreach (var task in candidates.Where(candidate => channels.Any(ch => ch.IsAnalyticEnabled(candidate.AnalyticId))))
            {
                // WasScheduled is set on each returned task, so if the provider hands back the
                // same task objects later, those are skipped.
                if (task.WasScheduled)
                    continue;

                task.WasScheduled = true;
                tasks.Add(task);
            }

            return tasks;
        }
        private void OnTimerTick(object state)
        {
            lock (syncRoot)
            {
                try
                {
                    // Exceptions are logged and swallowed so a failing pass does not escape the
                    // timer thread, and the next tick 200 ms later tries again.
                    schedulePool.StartTasksFromPoolIfNeed();
                }
                catch (Exception ex)
                {
                    ServerCore.LoggerFactory.LogError(ex, "Error when running the Scheduler auto reports");
                }
            }
        }
	}
}

namespace RequestProcessors
{
    internal static class FragmentLimiter
    {
        /// <summary>
        /// Up to 100 fragments are returned as the same list object; larger lists are copied and
        /// merged pass by pass. Worked: 400 fragments become 267, then 179, then 120, then exactly
        /// 100 after four passes.
        /// </summary>
        public static IEnumerable<VideoFragment> LimitFragmentCount(List<VideoFragment> fragments)
        {
            if (fragments.Count <= 100)
            {
                return fragments;
            }
            List<VideoFragment> result = new List<VideoFragment>(fragments);
            while (result.Count > 100)
            {
                result = MergeFragments(result);
            }
            return result;
        }
        /// <summary>
        /// Walks triples (i, i+1, i+2) and merges the pair with the smaller gap, so each triple
        /// becomes two fragments: 9 inputs shrink to 6. When three or fewer items remain after a
        /// triple, they are copied into the result unmerged.
        /// </summary>
        private static List<VideoFragment> MergeFragments(List<VideoFragment> fragments)
        {
            List<VideoFragment> result = new List<VideoFragment>();
            // The bound keeps i+2 inside the list; each triple removes one fragment from the
            // total, since three inputs yield two outputs.
            for (int i = 0; i < fragments.Count - 3; i += 3)
            {
                TimeSpan firstGap = fragments[i+1].begLink.Timestmp - fragments[i].endLink.Timestmp;
                TimeSpan secondGap = fragments[i+2].begLink.Timestmp - fragments[i+1].endLink.Timestmp;
                VideoFragment merged;
                // On equal gaps the else branch runs and the second pair is merged. The merged
                // fragment spans the first begLink to the second endLink, taking a new Guid and
                // the Video type.
                if (firstGap < secondGap)
                {
                    merged = new VideoFragment(Guid.NewGuid(), fragments[i].begLink, fragments[i+1].endLink, FragmentTypes.Video);
                    result.Add(merged);
                    result.Add(fragments[i+2]);
                }
                else
                {
                    merged = new VideoFragment(Guid.NewGuid(), fragments[i+1].begLink, fragments[i+2].endLink, FragmentTypes.Video);
                    result.Add(fragments[i]);
                    result.Add(merged);
                }
                int next = i + 3;
                // Stops merging once the untouched remainder plus the result is exactly 100,
                // copying the remainder as is. Example: 102 items; after the first triple result
                // has 2 and 99 remain, so 101 and it continues; after the second triple 4 + 96 =
                // 100 and it stops. It also stops, copying them, when three or fewer items remain,
                // which the loop would not reach.
                if ((fragments.Count - next) + result.Count == 100 || fragments.Count - next <= 3)
                {
                    List<VideoFragment> rest = fragments.GetRange(next, fragments.Count - next);
                    result.AddRange(rest);
                    break;
                }
            }
            return result;
        }
    }
}

namespace RequestProcessors
{
    internal class ClockRangeHeader : INamed
    {
        private readonly IVideoArchive archive;
        private readonly Guid channelId;
        public ClockRangeHeader(Guid channelId, IVideoArchive archive)
        {
            this.channelId = channelId;
            this.archive = archive;
        }
        public string GetName()
        {
            // The whole archive of the channel is requested by passing DateTime.MinValue to
            // DateTime.MaxValue.
            List<VideoFragment> fragments = archive.GetVideoFragments(channelId, DateTime.MinValue, DateTime.MaxValue)
                .ToList();
            // Each fragment becomes a clock= range, and ranges are joined with semicolons; an
            // empty archive yields an empty string.
            IEnumerable<string> ranges = FragmentLimiter.LimitFragmentCount(fragments)
                .Select(archiveFragment => string.Format("clock={0:yyyyMMddTHHmmssZ}-{1:yyyyMMddTHHmmssZ}", archiveFragment.begLink.Timestmp, archiveFragment.endLink.Timestmp));
            return string.Join(";", ranges);
        }
    }
}

namespace RequestProcessors
{
    internal class NptRangeHeader : INamed
    {
        /// <summary>
        /// Always an open-ended npt range starting at zero, independent of any archive.
        /// </summary>
        public string GetName()
        {
            return "npt=0-";
        }
    }
}

namespace RequestProcessors
{
    public class EndianConverter
    {
        internal static readonly byte[] BitCountTable;
        internal static readonly byte[] BitReverseTable;
        /// <summary>
        /// Entries for 0, 1, 128 and 255 are seeded before the loop, which fills 2 to 254.
        /// BitReverseTable values come from ReverseBits, so the table and the arithmetic reversal
        /// agree for those bytes.
        /// </summary>
        static EndianConverter()
        {
            BitCountTable = new byte[256];
            BitReverseTable = new byte[256];
            BitCountTable[1] = BitReverseTable[128] = 1;
            BitCountTable[128] = BitReverseTable[1] = 128;
            BitCountTable[255] = 8;
            BitReverseTable[255] = 255;
            for (int value = 2; value < 255; value++)
            {
                byte reversed = ReverseBits((byte)value);
                BitReverseTable[value] = reversed;
                BitCountTable[reversed] = BitCountTable[value] = (byte)((value & 1) + BitCountTable[value / 2]);
            }
        }
        public static uint ReadUInt32(IEnumerable<byte> data, int offset, bool reverse)
        {
            return (uint)ReadValue(data, offset, 3, reverse);
        }
        public static ushort ReadUInt16(IEnumerable<byte> data, int offset, bool reverse)
        {
            return (ushort)ReadValue(data, offset, 2, reverse);
        }
        public static uint ReverseUInt32(uint value)
        {
            // Both 0 and all-ones are unchanged by a byte swap, so they return early.
            if (value == 0u || value == uint.MaxValue)
            {
                return value;
            }
            return ReverseBytes32(ref value);
        }
        public static ushort ReverseUInt16(ushort value)
        {
            if (value == 0 || value == 65535)
            {
                return value;
            }
            return ReverseBytes16(ref value);
        }
        public static void WriteInt16(byte[] buffer, int offset, bool bigEndian, short value)
        {
            WriteSignedValue(buffer, offset, 2, value, bigEndian);
        }
        public static void WriteUInt16(byte[] buffer, int offset, bool bigEndian, ushort value)
        {
            WriteSignedValue(buffer, offset, 2, (short)value, bigEndian);
        }
        public static void WriteUInt32(byte[] buffer, int offset, bool bigEndian, uint value)
        {
            WriteSignedValue(buffer, offset, 3, (int)value, bigEndian);
        }
        public static void WriteInt32(byte[] buffer, int offset, bool bigEndian, int value)
        {
            WriteSignedValue(buffer, offset, 3, value, bigEndian);
        }
        /// <summary>
        /// Only the low size bytes of value are written; higher bytes are dropped. Worked: 0x12345
        /// with size 2 stores 0x2345.
        /// </summary>
        public static void WriteUnsignedValue(byte[] buffer, int offset, int size, ulong value, bool bigEndian)
        {
            if (bigEndian)
            {
                WriteBigEndianValue(buffer, offset, size, value);
                return;
            }
            WriteLittleEndianValue(buffer, offset, size, value);
        }
        /// <summary>
        /// This writes from the last slot backward, so the least significant byte lands at
        /// offset+size-1. Worked: 0x1234 with size 2 gives buffer[offset]=0x12 and
        /// buffer[offset+1]=0x34. A null buffer or zero size writes nothing.
        /// </summary>
        public static void WriteBigEndianValue(byte[] buffer, int offset, int size, ulong value)
        {
            if (buffer != null && size != 0)
            {
				while (size > 0)
                {
                    buffer[offset + (size = size - 1)] = (byte)(value & 255ul);
                    value >>= 8;
                }
            }
        }
        /// <summary>
        /// Converting long to ulong keeps the two's-complement bits, so -1 with size 2 writes FF FF
        /// in either order.
        /// </summary>
        public static void WriteSignedValue(byte[] buffer, int offset, int size, long value, bool bigEndian)
        {
            WriteUnsignedValue(buffer, offset, size, (ulong)value, bigEndian);
        }
        /// <summary>
        /// This writes forward from offset, least significant byte first. Worked: 0x1234 with size
        /// 2 gives buffer[offset]=0x34 and buffer[offset+1]=0x12.
        /// </summary>
        public static void WriteLittleEndianValue(byte[] buffer, int offset, int size, ulong value)
        {
            if (buffer != null && size != 0)
            {
                while (size-- > 0)
                {
                    buffer[offset++] = (byte)(value & 255ul);
                    value >>= 8;
                }
            }
        }
        public static uint ReverseBytes32(ref uint value)
        {
            // Each byte is masked out and shifted to the mirrored position. Worked: 0x11223344
            // becomes 0x44332211.
            return (value & 255u) << 24 | (value & 65280u) << 8 | (value & 16711680u) >> 8 | (value & 4278190080u) >> 24;
        }
        public static ushort ReverseBytes16(ref ushort value)
        {
            // Worked: 0x1234 becomes 0x3412.
            return (ushort)((value & 255) << 8 | value >> 8 & 255);
        }
        public static byte ReverseBitsOfByte(ref byte value)
        {
            // The bits are reversed by multiply, mask and multiply in 64-bit arithmetic, taking
            // the byte from bits 32 and up; the static constructor builds BitReverseTable with it.
            return (byte)((value * 2149582850UL & 36578664720UL) * 4311810305UL >> 32);
        }
        public static byte ReverseBits(byte value)
        {
            return ReverseBitsOfByte(ref value);
        }
        public static byte LookupReverseBits(ref byte value)
        {
            return BitReverseTable[value];
        }
        public static byte ReverseBitsFromTable(byte value)
        {
            return LookupReverseBits(ref value);
        }
        /// <summary>
        /// Bytes are read from data starting at offset. Without reverse, the first byte is least
        /// significant, so 12 34 reads as 0x3412; with reverse, the order flips, so 12 34 reads as
        /// 0x1234. If data holds fewer bytes, only those present are combined, and none at all
        /// makes First throw.
        /// </summary>
        public static long ReadValue(IEnumerable<byte> data, int offset, int sizeInBytes, bool reverse)
        {
            if (sizeInBytes == 0)
            {
                throw new ArgumentException("Must be at least 1.", "sizeInBytes");
            }
            if (sizeInBytes > 8)
            {
                throw new NotSupportedException("Only sizes up to 8 octets are supported.");
            }
            IEnumerable<byte> bytes = data.Skip(offset).Take(sizeInBytes);
            if (sizeInBytes == 1)
            {
                // For a single byte, reverse mirrors the bit order via BitReverseTable rather than
                // the byte order, which would be a no-op.
                return reverse ? ReverseBitsFromTable(bytes.First()) : bytes.First();
            }
            if (reverse)
            {
                bytes = bytes.Reverse();
            }
            byte[] array = bytes as byte[] ?? bytes.ToArray();
            ulong result = array.First();
            ulong multiplier = 256UL;
            foreach (byte value in array.Skip(1))
            {
                // Zero bytes add nothing, but multiplier still advances so later bytes keep their
                // positions.
                if (value > 0)
                {
                    result |= value * multiplier;
                }
                multiplier <<= 8;
            }
            return (long)result;
        }
    }
}

namespace RequestProcessors
{
    public partial class ByteSegment : IEnumerable<byte>
    {
        private byte[] buffer;
        private int offset;
        private int length;
        public int GetLength()
        {
            return length;
        }
        protected void SetLength(int value)
        {
            length = value;
        }
        public int GetOffset()
        {
            return offset;
        }
        protected void SetOffset(int value)
        {
            offset = value;
        }
        public byte[] GetBuffer()
        {
            return buffer;
        }
        protected void SetBuffer(byte[] value)
        {
            buffer = value;
        }
        /// <summary>
        /// The caller's array is kept, not copied, so writes through SetAt are seen by every holder
        /// of that array.
        /// </summary>
        public ByteSegment(byte[] reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }
            buffer = reference;
            length = buffer.Length;
        }
		/// <summary>
		/// The offset is checked only against the full array length; offset 0 and length equal to
		/// the array come from the chained constructor.
		/// </summary>
		public ByteSegment(byte[] reference, int offset) : this(reference)
        {
            this.offset = offset;
            if (this.offset > length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
        }
		public ByteSegment(byte[] reference, int offset, int length) : this(reference, offset)
        {
            this.length = length;
            // The three-argument form is the one that bounds the window, requiring offset+length
            // to fit inside the array.
            if (this.offset + this.length > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
        }
        public ByteSegment(int size)
        {
            if (size < 0)
            {
                throw new ArgumentException("size");
            }
            buffer = new byte[size];
            offset = 0;
            length = size;
        }
        /// <summary>
        /// Bytes are yielded lazily from offset for length items, so changes made to the buffer
        /// before enumeration reaches a byte are visible.
        /// </summary>
        IEnumerator<byte> IEnumerable<byte>.GetEnumerator()
        {
            int index = 0;
            while (index < length)
            {
                yield return buffer[offset + index];
                index++;
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<byte>)this).GetEnumerator();
        }
        /// <summary>
        /// The index is relative to the segment start, not to the underlying array.
        /// </summary>
        public byte GetAt(int index)
        {
            return buffer[offset + index];
        }
        public void SetAt(int index, byte value)
        {
            buffer[offset + index] = value;
        }
    }
}

namespace RequestProcessors
{
    internal class SequenceCounter
    {
        public uint CurrentValue()
        {
            return value;
        }
        /// <summary>
        /// The arithmetic is unchecked by default, so the value wraps. Worked: 4294967295 advanced
        /// by 1 gives 0, and a negative step is converted to a large uint that acts as subtraction
        /// modulo 2^32.
        /// </summary>
        public uint Advance(int step)
        {
            value += (uint)step;
            return value;
        }
        private uint value = (uint)RandomHelper.GetRandomNumber(0, 2147483647);
    }
}

namespace RequestProcessors
{
    public class RtpTimestampClock
	{
        private DateTime? lastTime;
        private uint timestamp;
        private readonly double clockRate;
        private readonly double scale;
        private readonly FlowTimeCorrector timeCorrector;
		public RtpTimestampClock(double scale, uint? initialTimestamp, double clockRate = 90000.0)
        {
            this.clockRate = clockRate;
            this.scale = scale;
            Random random = new Random(Guid.NewGuid().GetHashCode());
            if (initialTimestamp.HasValue)
            {
                // A given start value is offset by 3600 ticks; otherwise a random start is used.
                timestamp = initialTimestamp.Value + 3600u;
            }
            else
            {
                timestamp = (uint)random.Next(0, 2147483647);
            }
            timeCorrector = new FlowTimeCorrector(30.0);
        }
        public uint GetTimestamp()
        {
            return timestamp;
        }
        /// <summary>
        /// The first call only records the time, so the elapsed time is zero and the timestamp is
        /// unchanged. Later calls add the elapsed corrected seconds times clockRate divided by
        /// scale, truncated. Worked: 0.04 s at 90000 with scale 1 adds 3600; with scale 2 it adds
        /// 1800.
        /// </summary>
        public uint AdvanceTimestamp(DateTime time)
        {
            DateTime corrected = timeCorrector.CorrecTime(time);
            if (!lastTime.HasValue)
            {
                lastTime = corrected;
            }
            TimeSpan elapsed = corrected - (DateTime)lastTime;
            // Math.Abs makes a backward step in time still advance the timestamp.
            double seconds = Math.Abs(elapsed.TotalSeconds);
            lastTime = corrected;
            uint increment = (uint)((seconds * clockRate) / scale);
            timestamp += increment;
            return timestamp;
        }
    }
}

namespace RequestProcessors
{
    internal static class NalUnitSplitter
    {
        /// <summary>
        /// Units are found by the four-byte start code 00 00 00 01. Worked: 00 00 00 01 AA BB 00 00
        /// 00 01 CC yields two units starting at 0 and 6; with stripStartCode they are AA BB and
        /// CC. Bytes before the first code are dropped, and no code yields an empty list.
        /// </summary>
        public static ReferencedList<RequestProcessors.ByteSegment> SplitNalUnits(this RequestProcessors.ByteSegment segment, bool stripStartCode = false)
        {
			using (ReferencedList<RequestProcessors.ByteSegment> units = new ReferencedList<RequestProcessors.ByteSegment>())
			{
				int start = -1;
				byte[] buffer = segment.GetBuffer();
				int offset = segment.GetOffset();
				// Subtracting 3 keeps buffer[i + 3] inside the segment while matching the code.
				int end = offset + segment.GetLength() - 3;
				for (int i = offset; i < end; i++)
				{
					if (buffer[i] == 0 && buffer[i + 1] == 0 && buffer[i + 2] == 0 && buffer[i + 3] == 1)
					{
						if (start != -1)
						{
							int unitLength = i - start;
							// Slice takes offsets relative to the segment, so the absolute start
							// is converted back by subtracting offset.
							int unitOffset = start - offset;
							if (stripStartCode)
							{
								unitOffset += 4;
								unitLength -= 4;
							}
                            using (RequestProcessors.ByteSegment unit = segment.Slice(unitOffset, unitLength))
							{
								units.Add(unit);
							}
						}
						start = i;
					}
				}
				// The last unit has no following code, so it runs to the segment end.
				if (start != -1)
				{
					int lastLength = offset + segment.GetLength() - start;
					int lastOffset = start - offset;
					if (stripStartCode)
					{
						lastOffset += 4;
						lastLength -= 4;
					}
                    using (RequestProcessors.ByteSegment lastUnit = segment.Slice(lastOffset, lastLength))
					{
						units.Add(lastUnit);
					}
				}
				// The copy is taken inside the using block because units is disposed on leaving
				// it.
				return units.CreateReferencedListCopy();
			}
        }
    }
}

namespace RequestProcessors
{
    internal static class MediaLog
	{
        /// <summary>
        /// Both loggers are created on first use in a thread-safe way, so a logger is fetched only
        /// when a message is written.
        /// </summary>
        private static readonly Lazy<Logging.Logger> debugLogger = new Lazy<Logging.Logger>(() => ServerCore.LoggerFactory.GetLogger("DebugRtsp"), true);
        private static readonly Lazy<Logging.Logger> errorLogger = new Lazy<Logging.Logger>(() => ServerCore.LoggerFactory.GetLogger("ErrorRtsp"), true);
        public static void LogDebugMessage(string message)
        {
            debugLogger.Value.Debug(message);
        }
        public static void LogDebugTrace(string message)
        {
            debugLogger.Value.VeK570Na9GU(message);
        }
        public static void LogError(Exception exception, string message)
        {
            // The message comes first and the exception text follows on the next line.
            errorLogger.Value.VeK570Na9GU(string.Format("Exception: {0}\r\n{1}", message, exception));
        }
        public static void LogDebugError(Exception exception, string message)
        {
            errorLogger.Value.Debug(string.Format("DebugException: {0}\r\n{1}", message, exception));
        }
	}
}

namespace RequestProcessors
{
    internal sealed class RtspAuthorizer
    {
        private readonly IStreamRegistry streamRegistry;
        public RtspAuthorizer(IStreamRegistry streamRegistry)
        {
            this.streamRegistry = streamRegistry;
        }
        /// <summary>
        /// The registry is first tried with the request credentials. If that fails and authInfo
        /// exists, its user name and processed password are tried and written back into parameters
        /// whether or not they succeed. No user at all throws RtspAuthorizationException.
        /// </summary>
        public void Authorize(RequestParameters parameters, AuthInfo authInfo)
        {
            User user = streamRegistry.Authenticate(parameters.GetLogin(), parameters.GetPassword());
            if (user == null && authInfo != null)
            {
                string login = authInfo.UserName;
                string password = Logging.CredentialCodec.GxLJEEUm8hZ(authInfo.Password);
                user = streamRegistry.Authenticate(login, password);
                parameters.SetLogin(login);
                parameters.SetPassword(password);
            }
            if (user == null)
            {
                throw new RtspAuthorizationException(string.Empty);
            }
            Guid channelId;
            // A channel number takes priority over ChannelId.
            if (parameters.GetChannelNumber().HasValue)
            {
                channelId = GetChannelId(parameters.GetChannelNumber().Value);
            }
            else
            {
                channelId = parameters.ChannelId;
            }
            // A true result from SetUserAccess rejects the request with RtspException.
            if (streamRegistry.SetUserAccess(user, channelId, parameters.GetIsArchive()))
            {
                throw new RtspException();
            }
        }
        private Guid GetChannelId(int channelNumber)
        {
            // A number that finds no stream resolves to Guid.Empty.
            return ((Logging.ChannelDescriptor)streamRegistry.FindStream(channelNumber))?.Id ?? Guid.Empty;
        }
    }
}
