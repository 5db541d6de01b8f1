using System;
using System.Threading;
using System.Threading.Tasks;

namespace PluginTools
{
    /// <summary>
    /// Makes the connection (event source) an integration plug-in's channels share, from its general settings.
    /// </summary>
    public interface ISharedSourceLoader<TSource, TSettings>
    {
        Task<TSource> LoadAsync(TSettings settings, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The one connection the event processors of an integration plug-in share, counted by its users:
    /// Instance.AcquireAsync(settings, ct) gives the current one (made by the loader on first use, or anew
    /// when the general settings changed), Release() releases one use and disposes the connection with
    /// the last, ConsumerCount() is the number of users.
    /// </summary>
    public class SharedConsumerRegistry<TSource, TSettings, TLoader>
        where TSource : class
        where TLoader : ISharedSourceLoader<TSource, TSettings>, new()
    {
        public static readonly SharedConsumerRegistry<TSource, TSettings, TLoader> Instance = new SharedConsumerRegistry<TSource, TSettings, TLoader>();

        private readonly SemaphoreSlim _sync = new SemaphoreSlim(1, 1);
        private TSource _source;
        private TSettings _settings;
        private int _users;

        public async Task<TSource> AcquireAsync(TSettings settings, CancellationToken cancellationToken)
        {
            await _sync.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                if (_source != null && !SameSettings(_settings, settings))
                {
                    (_source as IDisposable)?.Dispose();
                    _source = null;
                }
                if (_source == null)
                {
                    _source = await new TLoader().LoadAsync(settings, cancellationToken).ConfigureAwait(false);
                    _settings = settings;
                }
                _users++;
                return _source;
            }
            finally
            {
                _sync.Release();
            }
        }

        public void Release()
        {
            _sync.Wait();
            try
            {
                if (_users > 0)
                    _users--;
                if (_users == 0 && _source != null)
                {
                    (_source as IDisposable)?.Dispose();
                    _source = null;
                }
            }
            finally
            {
                _sync.Release();
            }
        }

        public int ConsumerCount() => _users;

        // The settings classes compare by their own Equals(TSettings).
        private static bool SameSettings(TSettings current, TSettings requested)
        {
            if (current == null || requested == null)
                return current == null && requested == null;
            var equals = typeof(TSettings).GetMethod("Equals", new[] { typeof(TSettings) });
            return equals != null ? (bool)equals.Invoke(current, new object[] { requested }) : current.Equals(requested);
        }
    }
}
