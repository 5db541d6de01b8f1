using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace ConfigUpdates
{
    /// <summary>
    /// One config problem found by ConfigUpdateTask.
    /// </summary>
    [Serializable]

    public class ConfigProblem
    {
        private readonly string _explanation;

        public ConfigProblem(string explanation)
        {
            _explanation = explanation;
        }

        public string GetErrorExplanation()
        {
            return _explanation;
        }
    }

    /// <summary>
    /// Checks a config a user wants to save against the licence and the user's rights; each
    /// problem goes to the handlers given to RequestTuned when CorrectTools runs.
    /// </summary>
    [Serializable]

    public class ConfigUpdateTask
    {
        private readonly CommonConfig _config;
        private readonly UserGroup _group;
        private readonly LicParams _licParams;
        private readonly ServiceLifecycle.ConfigUpdateContext _lifecycle;
        private readonly List<Action<ConfigProblem>> _handlers = new List<Action<ConfigProblem>>();

        public ConfigUpdateTask(CommonConfig config, UserGroup group, LicParams licParams, ServiceLifecycle.ConfigUpdateContext lifecycle)
        {
            _config = config;
            _group = group;
            _licParams = licParams;
            _lifecycle = lifecycle;
        }

        public void RequestTuned(Action<ConfigProblem> handler)
        {
            _handlers.Add(handler);
        }

        public void CorrectTools()
        {
            _lifecycle?.Start();
            try
            {
                foreach (var problem in FindProblems())
                    foreach (var handler in _handlers)
                        handler(problem);
            }
            finally
            {
                _lifecycle?.Reset();
            }
        }

        private IEnumerable<ConfigProblem> FindProblems()
        {
            var channels = _config.ChannelsConfig.SecChannels.Where(c => !c.IsDisabled).ToList();
            if (_licParams != null && _licParams.MaxCameras > 0 && channels.Count > _licParams.MaxCameras)
                yield return new ConfigProblem(string.Format("The licence allows {0} cameras, the config has {1}.", _licParams.MaxCameras, channels.Count));
            if (_licParams != null && _licParams.MaxPTZChannels > 0 && channels.Count(c => c.IsPTZ) > _licParams.MaxPTZChannels)
                yield return new ConfigProblem(string.Format("The licence allows {0} PTZ cameras.", _licParams.MaxPTZChannels));
            if (_licParams != null && _licParams.MaxSoundChannels > 0 && channels.Count(c => c.IsSoundOn) > _licParams.MaxSoundChannels)
                yield return new ConfigProblem(string.Format("The licence allows {0} cameras with sound.", _licParams.MaxSoundChannels));
            if (_group != null && !_group.IsAdmin && !_group.CanConfigure)
                yield return new ConfigProblem("The user's group may not change the configuration.");
            var names = channels.GroupBy(c => c.Id).Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            foreach (var id in names)
                yield return new ConfigProblem("The channel id " + id + " is used more than once.");
        }
    }
}
