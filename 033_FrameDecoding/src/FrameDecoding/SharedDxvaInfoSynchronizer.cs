/*
 * Shares usage figures among processes through one named storage and one global mutex. Each
 * process keeps a record under its own client id and device id. SyncClientsInfo takes the mutex,
 * sums the recent records of other clients on the same device, then writes the list back with this
 * client's record replaced and expired records dropped. Storage is read and written only while the
 * mutex is held.
 */
using Gardalor.Decoders.DecodingServer.ClientSide.Dxva;
using Gardalor.Util;
using Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace FrameDecoding
{
    class SharedDxvaInfoSynchronizer
    {
        private readonly Guid deviceId;

        private readonly SharedMemoryStorage sharedStorage;

        /// <summary>
        /// New for each instance, so two synchronizers in one process count each other as other
        /// clients.
        /// </summary>
        private readonly Guid clientId = Guid.NewGuid();

        public SharedDxvaInfoSynchronizer(Guid deviceId)
        {
            this.deviceId = deviceId;
            // The capacity matches the 204800 limit checked in UpdateOwnInfo before writing.
            this.sharedStorage = new SharedMemoryStorage("SharedDxvaInfoFile", 204800);
        }

        public void SyncClientsInfo(double megapixelsPerSecond, int gpuChannels, out double usedMegapixelsPerSecond, out int usedGpuChannels)
        {
            usedGpuChannels = 0;
            usedMegapixelsPerSecond = 0.0;
            try
            {
                bool flag = false;
                using (Mutex mutex = new Mutex(false, "Global\\SharedDxvaInfoMutex"))
                {
                    try
                    {
                        // Waits at most one second. On timeout both outputs stay zero and nothing
                        // is written.
                        flag = mutex.WaitOne(TimeSpan.FromSeconds(1.0), false);
                        if (!flag)
                        {
                            return;
                        }
                        // Other clients' usage is summed before this client's record is replaced,
                        // so the outputs never include this client's own figures.
                        this.CalculateOtherClientsUsage(out usedMegapixelsPerSecond, out usedGpuChannels);
                        this.UpdateOwnInfo(megapixelsPerSecond, gpuChannels);
                    }
                    finally
                    {
                        if (flag)
                        {
                            // Released only when acquired, because releasing a mutex this thread
                            // does not own throws.
                            mutex.ReleaseMutex();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorReporter.Report(exception, "Error synchronizing DXVA-> SyncClientsInfo");
            }
        }

        /// <summary>
        /// Sums records from other clients on this device whose CreationTimeUtc is under 30000.0
        /// old by ClientActivityChecker. For example, two such clients at 12.5 and 20.0 megapixels
        /// per second with 2 and 3 channels give 32.5 and 5. A record for another device is left
        /// out.
        /// </summary>
        private void CalculateOtherClientsUsage(out double megapixelsPerSecond, out int gpuChannels)
        {
            megapixelsPerSecond = 0.0;
            gpuChannels = 0;
            List<DxvaUsedInfo> list = this.GetAllClientsInfo();
            if (!list.Any<DxvaUsedInfo>())
            {
                return;
            }
            foreach (DxvaUsedInfo dxvaUsedInfo in list
                .Where(new Func<DxvaUsedInfo, bool>(this.IsOtherClient))
                .Where(new Func<DxvaUsedInfo, bool>(this.IsSameDevice))
                .Where(info => ClientActivityChecker.ElapsedSince(info.CreationTimeUtc) < 30000.0)
                .ToList<DxvaUsedInfo>())
            {
                megapixelsPerSecond += dxvaUsedInfo.MegapixelsPerSecond;
                gpuChannels += dxvaUsedInfo.GpuChannels;
            }
        }

        private void UpdateOwnInfo(double megapixelsPerSecond, int gpuChannels)
        {
            List<DxvaUsedInfo> list = this.GetAllClientsInfo();
            // Drops this client's previous record and any record past 30000.0, so each live client
            // has one entry after the add.
            list.RemoveAll(new Predicate<DxvaUsedInfo>(this.IsOwnOrExpired));
            DxvaUsedInfo item = new DxvaUsedInfo(this.clientId, this.deviceId, megapixelsPerSecond, gpuChannels);
            list.Add(item);
            byte[] array = SerializationHelper.Serialize(list);
            // A list that serializes to more than the storage size is not written, and the
            // previous contents stay.
            if (array.Length > 204800)
            {
                return;
            }
            this.sharedStorage.WriteData(array);
        }

        private List<DxvaUsedInfo> GetAllClientsInfo()
        {
            List<DxvaUsedInfo> list = null;
            try
            {
                byte[] array = this.sharedStorage.ReadData();
                if (array != null)
                {
                    list = (List<DxvaUsedInfo>)SerializationHelper.Deserialize(array);
                }
            }
            catch (Exception exception)
            {
                ErrorReporter.Report(exception, "Error synchronization DXVA-> GetAllClientsInfo");
            }
            // Missing or unreadable data counts as an empty list. The error is reported, not
            // thrown.
            return list ?? new List<DxvaUsedInfo>();
        }

        private bool IsOtherClient(DxvaUsedInfo info)
        {
            return info.ClientId != this.clientId;
        }

        private bool IsSameDevice(DxvaUsedInfo info)
        {
            return info.DeviceIdentifier == this.deviceId;
        }

        private bool IsOwnOrExpired(DxvaUsedInfo info)
        {
            return info.ClientId == this.clientId || ClientActivityChecker.ElapsedSince(info.CreationTimeUtc) > 30000.0;
        }
    }
}
