/*
 * Decides, per archive key, whether an incoming frame is kept, and describes a channel's thinning
 * as layers over archive depth. ThinningDecider gets the key's ThinningRule from an IFolderLookup.
 * It then passes or drops a ThinningRequest by comparing its timestamp with the last accepted one
 * for that key. ThinningPlan.Create turns a SecChannel's settings and the archive options into an
 * ordered list of ThinningLayer entries, starting with an unthinned one.
 */
using Gardalor.Config;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ArchiveStorage
{
    internal class ThinningRequest
    {
        public readonly bool Bypass;
        public readonly DateTime Timestamp;
        public readonly ArchiveKey Key;

        public ThinningRequest(ArchiveKey key, bool bypass, DateTime timestamp)
        {
            this.Key = key;
            this.Bypass = bypass;
            this.Timestamp = timestamp;
        }
    }

    internal class ThinningDecider
    {
        private readonly IFolderLookup thinningRuleProvider;
        /// <summary>
        /// Last accepted timestamp per key. It is written only when a frame is accepted, so
        /// rejected frames never move the reference point.
        /// </summary>
        private readonly ConcurrentDictionary<ArchiveKey, DateTime> cache;

        public ThinningDecider(IFolderLookup thinningRuleProvider)
        {
            if (thinningRuleProvider == null)
            {
                throw new ArgumentNullException(nameof(thinningRuleProvider));
            }

            this.thinningRuleProvider = thinningRuleProvider;
            this.cache = new ConcurrentDictionary<ArchiveKey, DateTime>();
        }

        /// <summary>
        /// The rule is checked before Bypass. With a disabled rule every frame passes, even when
        /// Bypass is set. With an enabled rule, bypassed frames are dropped without touching the
        /// cache.
        /// </summary>
        public bool ShouldProcess(ThinningRequest request)
        {
            ArchiveKey key = request.Key;

            ThinningRule rule = this.thinningRuleProvider.LookupFolder(key);

            if (!rule.Enabled)
            {
                return true;
            }

            if (request.Bypass)
            {
                return false;
            }

            return this.CheckFrameInternal(key, rule, request);
        }

        private bool CheckFrameInternal(ArchiveKey key, ThinningRule rule, ThinningRequest request)
        {
            DateTime last;

            // The first frame seen for a key is always accepted and starts its timing.
            if (!this.cache.TryGetValue(key, out last))
            {
                this.Remember(key, request);

                return true;
            }

            // Turns the frame rate into a minimum gap, for example RequiredFps 2 gives 0.5 s. The
            // floor keeps a zero or negative rate from dividing by zero; it gives a gap of 1e8
            // seconds, so in practice only the first frame passes.
            double requredPeriodInSeconds = 1.0 / Math.Max(rule.RequiredFps, 0.00000001);

            // With the last accepted frame at 10.0 s and a 0.5 s gap, a frame at 10.3 s is
            // rejected. A frame at 10.5 s is accepted and becomes the new reference.
            bool approach = (request.Timestamp - last).TotalSeconds >= requredPeriodInSeconds;

            if (approach)
            {
                this.Remember(key, request);
            }

            return approach;
        }

        private void Remember(ArchiveKey key, ThinningRequest request)
        {
            this.cache[key] = request.Timestamp;
        }
    }

    public class ThinningRule
    {
        public readonly bool Enabled;
        public readonly int Layer;

        // Кол-во кадров в секунду.
        public readonly double RequiredFps;

        private ThinningRule()
        {
        }

        public ThinningRule(bool enabled, int layer, double fps)
        {
            this.Enabled = enabled;
            this.Layer = layer;
            this.RequiredFps = fps;
        }
        public static readonly ThinningRule None = new ThinningRule(enabled: false, layer: 0, fps: 0);
    }

    public class ThinningLayer
    {
        public readonly ThinningRule Rule;
        public readonly Point2D DeepnessRange;

        public ThinningLayer(ThinningRule thinningRule, Point2D applyFor)
        {
            this.Rule = thinningRule;
            this.DeepnessRange = applyFor;
        }
        public static readonly ThinningLayer Unthinned = new ThinningLayer(ThinningRule.None, Point2D.Origin);
    }

    public class ThinningPlan
    {
        /// <summary>
        /// Wraps the live list, so layers added later show through the returned collection.
        /// </summary>
        public IReadOnlyCollection<ThinningLayer> Layers()
        { return new ReadOnlyCollection<ThinningLayer>(this.thinningRules); }

        public void AddLayer(ThinningLayer thinningRule)
        { this.thinningRules.Add(thinningRule); }

        public static ThinningPlan Create(SecChannel secChannel, ArchiveCommon.ArchiveOptions options)
        {
            var result = new ThinningPlan();

            // When thinning is off or neither layer is enabled, the plan holds a single unthinned
            // layer spanning the channel's min to max deepness.
            if (options.IsArchiveThinningDisabled || IsRulesNotExists(secChannel))
            {
                var range = new Point2D(secChannel.ArchiveMinDeepnessInDays, secChannel.ArchiveMaxDeepnessInDays);

                result.AddLayer(new ThinningLayer(ThinningRule.None, range));

                return result;
            }

            ArchiveThinningSettings settings = secChannel.ArchiveThinningSettings as ArchiveThinningSettings;

            // Первый слой утончения это исходные кадры.
            var fullRange = new Point2D(secChannel.ArchiveMinDeepnessInDays, secChannel.ArchiveMinDeepnessInDays);
            result.AddLayer(new ThinningLayer(ThinningRule.None, fullRange));

            // Past the check above, the settings cast is non-null and at least one layer is
            // enabled. Layer 1 is then added with its own range and RequiredFps.
            var firstRange = new Point2D(settings.Layer1.MinDeepnessInDays, settings.Layer1.MaxDeepnessInDays);
            var firstRule = new ThinningRule(enabled: true, layer: 1, fps: settings.Layer1.RequiredFps);
            result.AddLayer(new ThinningLayer(firstRule, firstRange));

            // A null LayerEnabled counts as disabled, and the plan then ends with two layers;
            // otherwise layer 2 makes three.
            if (!settings.Layer2.LayerEnabled.GetValueOrDefault())
            {
                return result;
            }

            var secondRange = new Point2D(settings.Layer2.MinDeepnessInDays, settings.Layer2.MaxDeepnessInDays);
            var rule = new ThinningRule(enabled: true, layer: 2, fps: settings.Layer2.RequiredFps);

            result.AddLayer(new ThinningLayer(rule, secondRange));

            return result;
        }

        private static bool IsRulesNotExists(SecChannel secChannel)
        {
            // A missing settings object, or one of another type, makes the cast null and counts as
            // no rules.
            ArchiveThinningSettings settings = secChannel.ArchiveThinningSettings as ArchiveThinningSettings;

            if (settings == null)
            {
                return true;
            }

            bool isFirstStepNotDefined = settings.Layer1.LayerEnabled.GetValueOrDefault() == false;
            bool isSecondSetNotDefined = settings.Layer2.LayerEnabled.GetValueOrDefault() == false;

            return isFirstStepNotDefined && isSecondSetNotDefined;
        }

        /// <summary>
        /// Layers in the order added: unthinned first, then layer 1, then layer 2.
        /// </summary>
        private readonly List<ThinningLayer> thinningRules = new List<ThinningLayer>();
    }
}
