/*
 * Tracks one pending configuration load: the caller's auth info, a name, its creation time and a
 * new random id. SetConfig stores the result and sets a ManualResetEvent, which releases the
 * threads waiting on LoadedSignal.
 */
using System;
using System.Threading;
using Gardalor.Config;

namespace AnalystConfiguration
{
	internal class ConfigLoadTask
	{
		public Guid Id => _id;
	    public Gardalor.AuthInfo AuthInfo() => _authInfo;
	    public string Name() => _name;
	    public ManualResetEvent LoadedSignal() => _loadedSignal;
	    public DateTime CreatedUtc() => _createdUtc;
	    public CommonConfig Config() => _config;
	    public Exception error;

        private readonly Guid _id = Guid.NewGuid();
        private readonly Gardalor.AuthInfo _authInfo;

        private readonly string _name;

        private readonly DateTime _createdUtc;

        private CommonConfig _config;

        private readonly ManualResetEvent _loadedSignal;

        public ConfigLoadTask(Gardalor.AuthInfo authInfo, string name)
        {
            _authInfo = authInfo;
            _name = name;
            _createdUtc = DateTime.UtcNow;
            _loadedSignal = new ManualResetEvent(false);
        }

        public void SetConfig(CommonConfig config)
        {
            _config = config;
            // The event starts unsignaled and stays set after this call, so later waits return at
            // once. The config is assigned first, so a released waiter finds it.
            _loadedSignal.Set();
        }
    }
}
