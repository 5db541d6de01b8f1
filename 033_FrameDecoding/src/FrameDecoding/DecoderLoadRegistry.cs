/*
 * Tracks decoding load per subscriber and per stream key, and aggregates it into totals, with
 * every public method of DecoderLoadRegistry taking syncRoot and the private helpers relying on
 * the caller already holding it. A subscriber's load is grouped by its ChannelResolution().Key(),
 * so subscribers sharing a key are counted once. Standalone key loads in keyLoads are dropped when
 * a subscriber for that key registers. Entries age out through staleTimeout.
 * CameraResolutionProvider supplies frame sizes from camera stream info and falls back to
 * 1920x1080.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServerCore;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Decoders.DecodingServer.ClientSide.Dxva;
using Gardalor.IpDevices;

namespace FrameDecoding {
  class DecoderLoadRegistry {
    /// <summary>
    /// Compared with ClientActivityChecker.ElapsedSince in the same unit; because stale uses &gt;
    /// and active uses &lt;, an entry whose elapsed time equals this value exactly is neither.
    /// </summary>
    private readonly double staleTimeout;
    private readonly object syncRoot = new object();
    /// <summary>
    /// Duplicates are allowed here, and RemoveSubscriber's List.Remove drops only the first
    /// occurrence.
    /// </summary>
    private readonly List<SubscriberKey> subscribers = new List<SubscriberKey>();
    private readonly List<StreamKey> reservedKeys = new List<StreamKey>();
    private readonly Dictionary<SubscriberKey, SubscriberLoad> subscriberLoads = new Dictionary<SubscriberKey, SubscriberLoad>();
    private readonly Dictionary<StreamKey, SubscriberLoad> keyLoads = new Dictionary<StreamKey, SubscriberLoad>();
    private readonly Dictionary<SubscriberKey, BalanceType> balanceTypes = new Dictionary<SubscriberKey, BalanceType>();

    public DecoderLoadRegistry(double timeout) {
      staleTimeout = timeout;
    }

    public List<SubscriberKey> GetLoadedSubscribers() {
      lock (syncRoot)
        return subscriberLoads.Keys.ToList();
    }

    public List<SubscriberKey> GetAllSubscribers() {
      lock (syncRoot)
        return subscribers.ToList();
    }

    public List<SubscriberKey> GetStaleSubscribers() {
      lock (syncRoot)
        return subscriberLoads.Where(IsStaleSubscriber)
                  .Select((Func<KeyValuePair<SubscriberKey, SubscriberLoad>, SubscriberKey>)
                      (pair => pair.Key))
                  .ToList();
    }

    public void SetBalanceType(SubscriberKey subscriber, BalanceType balanceType) {
      lock (syncRoot)
        balanceTypes[subscriber] = balanceType;
    }

    public void AddSubscriber(SubscriberKey subscriber) {
      lock (syncRoot)
        subscribers.Add(subscriber);
    }

    public void RemoveSubscriber(SubscriberKey subscriber) {
      lock (syncRoot) {
        subscribers.Remove(subscriber);
        balanceTypes.Remove(subscriber);
      }
    }

    /// <summary>
    /// Dictionary.Add throws if the subscriber is already registered; the key load for its
    /// resolution key is removed so that load is not also counted in CountEntries and
    /// GetTotalMegapixelsPerSecond.
    /// </summary>
    public void RegisterSubscriber(SubscriberKey subscriber, SubscriberLoad load) {
      lock (syncRoot) {
        subscriberLoads.Add(subscriber, load);
        keyLoads.Remove(subscriber.ChannelResolution()
                           .Key());
      }
    }

    /// <summary>
    /// Leaves the subscribers list untouched; that list is managed separately by AddSubscriber and
    /// RemoveSubscriber.
    /// </summary>
    public void UnregisterSubscriber(SubscriberKey subscriber) {
      lock (syncRoot) {
        subscriberLoads.Remove(subscriber);
        balanceTypes.Remove(subscriber);
      }
    }

    public void ReserveKey(StreamKey key) {
      lock (syncRoot)
        if (!reservedKeys.Contains(key))
          reservedKeys.Add(key);
    }

    public void SetKeyLoad(StreamKey key, SubscriberLoad load) {
      lock (syncRoot)
        keyLoads[key] = load;
    }

    /// <summary>
    /// Every registered subscriber whose resolution key matches gets the same values and a fresh
    /// timestamp, which makes it active again, stale ones included.
    /// </summary>
    public void UpdateLoads(ChannelResolution resolution, double megapixelsPerSecond, double usage) {
      lock (syncRoot)
        foreach (
          var entry in
          subscriberLoads
            .Where(pair => pair.Key.ChannelResolution()
                         .Key()
                         .Equals(
                             resolution.Key()))) {
          entry.Value.Usage = usage;
          entry.Value.MegapixelsPerSecond = megapixelsPerSecond;
          entry.Value.LastUpdateUtc = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// ToList materialises the stale keys before removal, since removing from a Dictionary while
    /// enumerating it throws.
    /// </summary>
    public void RemoveStaleKeys() {
      lock (syncRoot)
        keyLoads.Where(IsStaleKey)
                   .Select((Func<KeyValuePair<StreamKey, SubscriberLoad>, StreamKey>)
                       (pair => pair.Key))
                   .ToList()
                   .ForEach(RemoveKeyLoad);
    }

    /// <summary>
    /// A key is in use if it was reserved, or if a registered subscriber on that key is balanced
    /// GpuToCpu.
    /// </summary>
    public bool IsKeyInUse(StreamKey key) {
      lock (syncRoot) {
        if (reservedKeys.Any(decKey => decKey.Equals(key)))
          return true;
        if (subscriberLoads.Keys.Any(
                decodingSubscriber =>
                    decodingSubscriber.ChannelResolution()
                                      .Key()
                                      .Equals(key) &&
                    balanceTypes.Any(
                        pair => pair.Key.Equals(decodingSubscriber) && pair.Value == BalanceType.GpuToCpu)))
          return true;

        return false;
      }
    }

    /// <summary>
    /// The complement of the GpuToCpu check in IsKeyInUse, plus any standalone key load, so a key
    /// can be both in use and tracked.
    /// </summary>
    public bool IsKeyTracked(StreamKey key) {
      lock (syncRoot) {
        if (subscriberLoads.Keys.Any(
                decodingSubscriber =>
                    decodingSubscriber.ChannelResolution()
                                      .Key()
                                      .Equals(key) &&
                    !balanceTypes.Any(
                        pair => pair.Key.Equals(decodingSubscriber) &&
                                pair.Value == BalanceType.GpuToCpu)))
          return true;

        return keyLoads.ContainsKey(key);
      }
    }

    /// <summary>
    /// Distinct resolution keys among registered subscribers, stale ones included, plus standalone
    /// key loads; e.g. two subscribers on key A, one on B and one key load give 2 + 1 = 3.
    /// </summary>
    public int CountEntries() {
      lock (syncRoot)
        return GetDistinctByKey()
                   .Count +
               keyLoads.Count;
    }

    /// <summary>
    /// Only the first active subscriber per resolution key contributes, while every key load counts
    /// regardless of age; e.g. two active subscribers on key A at 2.0 each plus a key load of 1.5
    /// give 3.5.
    /// </summary>
    public double GetTotalMegapixelsPerSecond() {
      lock (syncRoot)
        return GetActiveDistinctByKey()
                   .Select<KeyValuePair<SubscriberKey, SubscriberLoad>, double>(
                       (Func
                             <KeyValuePair<SubscriberKey, SubscriberLoad>,
                                 double>)
                       (item => item.Value.MegapixelsPerSecond))
                   .Sum() +
               keyLoads.Select(pair => pair.Value.MegapixelsPerSecond)
                          .Sum();
    }

    public double GetAverageUsage() {
      lock (syncRoot) {
        var active = GetActiveDistinctByKey();
        // Returning 0 here avoids Average throwing on an empty sequence.
        if (!active.Any())
          return 0.0;
        return active.Average(pair => pair.Value.Usage);
      }
    }

    /// <summary>
    /// Which entry First() picks for a shared key follows the dictionary's enumeration order.
    /// </summary>
    private List<KeyValuePair<SubscriberKey, SubscriberLoad>> GetDistinctByKey() {
      return subscriberLoads.GroupBy(
                           pair => pair.Key.ChannelResolution()
                                       .Key(),
                           pair => pair)
                       .Select(
                           pairs => pairs.First())
                       .ToList();
    }

    /// <summary>
    /// Filtering by activity before grouping means a stale first entry for a key does not hide an
    /// active one.
    /// </summary>
    private List<KeyValuePair<SubscriberKey, SubscriberLoad>> GetActiveDistinctByKey() {
      return subscriberLoads
             .Where(IsActiveSubscriber)
             .GroupBy(
                 pair =>
                     pair.Key.ChannelResolution()
                         .Key(),
                 pair => pair)
             .Select(
                 pairs => pairs.First())
             .ToList();
    }

    private bool IsStaleSubscriber(KeyValuePair<SubscriberKey, SubscriberLoad>
                                 pair) {
      return ClientActivityChecker.ElapsedSince(pair.Value.LastUpdateUtc) >
             staleTimeout;
    }

    private bool IsStaleKey(KeyValuePair<StreamKey, SubscriberLoad>
                                 pair) {
      return ClientActivityChecker.ElapsedSince(pair.Value.LastUpdateUtc) >
             staleTimeout;
    }

    private void RemoveKeyLoad(StreamKey key) {
      keyLoads.Remove(key);
    }

    private bool IsActiveSubscriber(KeyValuePair<SubscriberKey, SubscriberLoad>
                                 pair) {
      return ClientActivityChecker.ElapsedSince(pair.Value.LastUpdateUtc) <
             staleTimeout;
    }
  }

  class SubscriberLoad {
    public double MegapixelsPerSecond;

    public double Usage;

    /// <summary>
    /// Set at construction, so a new load counts as active until staleTimeout passes.
    /// </summary>
    public DateTime LastUpdateUtc = DateTime.UtcNow;

    /// <summary>
    /// E.g. 1920x1080 at rate 25 gives 2,073,600 × 25 = 51,840,000 pixels per second, stored as
    /// 51.84.
    /// </summary>
    public SubscriberLoad(
        BufferContracts.FrameSize size,
        double                    rate) {
      var pixelsPerSecond = rate * (size.Width *
                      size.Height);
      MegapixelsPerSecond = pixelsPerSecond / 1000000.0;
    }
  }

  internal class CameraResolutionProvider : IFrameResolver {
    public static readonly BufferContracts.FrameSize DefaultResolution =
        new BufferContracts.FrameSize(
            1920,
            1080);
    private readonly Contracts.CameraStreamsInfoService cameraStreamsInfoService;

    public CameraResolutionProvider(Contracts.CameraStreamsInfoService cameraStreamsInfoService) {
      if (cameraStreamsInfoService == null)
        throw new ArgumentNullException(nameof(cameraStreamsInfoService));
      this.cameraStreamsInfoService = cameraStreamsInfoService;
    }

    /// <summary>
    /// The first stream info whose ChannelId matches the key's Id is used; the default size is
    /// returned when none matches or the size for the key's stream type is empty.
    /// </summary>
    public BufferContracts.FrameSize Resolve(StreamKey key) {
      var streamsInfo = cameraStreamsInfoService.GetStreamsInfo()
                          .FirstOrDefault(info => info.ChannelId == key.Id());
      if (streamsInfo == null)
        return DefaultResolution;
      var streamType = key.StreamType()
                 .ToVideoChannelStreamType();
      var size = streamsInfo.GetStreamSize(streamType)
                 .Size;
      return size.HasEmptySize() ? DefaultResolution : size;
    }
  }

  public struct DecodingSettings {
    public int Width;

    public int Height;

    public int Format;

    public double Rate;

    public DecodingSettings(int width, int height, int format, double rate) {
      Width  = width;
      Height = height;
      Format = format;
      Rate   = rate;
    }
  }
}
