using System;
using System.IO;
using AccessRules;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// Keeps one object in a file with rotating copies: each save writes the file anew and keeps
    /// the previous contents as file.1 and file.2, so a damaged last write still leaves an older
    /// copy to read. With the cache on, reads after the first come from memory.
    /// </summary>
    public class CycledFileKeeper<T>
    {
        private const int Copies = 3;
        private readonly string _path;
        private readonly Logger _logger;
        private readonly bool _useCache;
        private readonly object _sync = new object();
        private bool _cached;
        private T _cache;

        public CycledFileKeeper(string path, Logger logger, bool useCache, bool reserved)
        {
            _path = path;
            _logger = logger;
            _useCache = useCache;
        }

        public string FilePath => _path;

        private string CopyPath(int n) => n == 0 ? _path : _path + "." + n;

        public bool TryGetData(out T data)
        {
            lock (_sync)
            {
                if (_useCache && _cached)
                {
                    data = _cache;
                    return true;
                }
                if (!TryGetDataFromFile(out data))
                    return false;
                if (_useCache)
                {
                    _cache = data;
                    _cached = true;
                }
                return true;
            }
        }

        /// <summary>Reads the newest copy that can be read, ignoring the cache.</summary>
        public bool TryGetDataFromFile(out T data)
        {
            lock (_sync)
            {
                for (var n = 0; n < Copies; n++)
                {
                    var path = CopyPath(n);
                    if (!File.Exists(path))
                        continue;
                    try
                    {
                        using (var stream = File.OpenRead(path))
                            data = ConfigSerializer.BinarySerializer.Deserialize<T>(stream);
                        return true;
                    }
                    catch (Exception e)
                    {
                        _logger?.AddException(e, "Could not read " + path);
                    }
                }
                data = default(T);
                return false;
            }
        }

        public void UpdateCacheFromFile()
        {
            lock (_sync)
            {
                T data;
                if (!TryGetDataFromFile(out data))
                    throw new IOException("No readable copy of " + _path);
                _cache = data;
                _cached = true;
            }
        }

        /// <summary>Writes the object; the previous copies move one step back. False when it could not be written.</summary>
        public bool TrySaveData(T data)
        {
            lock (_sync)
            {
                try
                {
                    var directory = Path.GetDirectoryName(Path.GetFullPath(_path));
                    if (!string.IsNullOrEmpty(directory))
                        Directory.CreateDirectory(directory);
                    var temp = _path + ".tmp";
                    using (var stream = File.Create(temp))
                        ConfigSerializer.BinarySerializer.Serialize(stream, data);
                    for (var n = Copies - 1; n > 0; n--)
                    {
                        if (File.Exists(CopyPath(n - 1)))
                        {
                            if (File.Exists(CopyPath(n)))
                                File.Delete(CopyPath(n));
                            File.Move(CopyPath(n - 1), CopyPath(n));
                        }
                    }
                    File.Move(temp, _path);
                    _cache = data;
                    _cached = true;
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.AddException(e, "Could not save " + _path);
                    return false;
                }
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                for (var n = 0; n < Copies; n++)
                    if (File.Exists(CopyPath(n)))
                        File.Delete(CopyPath(n));
                _cache = default(T);
                _cached = false;
            }
        }
    }
}
