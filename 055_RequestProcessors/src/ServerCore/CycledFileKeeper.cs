using System;
using System.IO;
using System.Xml.Serialization;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// Keeps one object of the server in a file of its config folder, XML serialized as the server writes its
    /// settings (ServerSettings.xml), with rotating copies: each save writes the file anew and keeps the previous
    /// contents as file.1 and file.2, so a damaged last write still leaves an older copy to read. With the
    /// cache on, reads after the first come from memory. (010's and 036's keepers of the same name keep the
    /// config storage's binary backups.)
    /// </summary>
    public class CycledFileKeeper<T>
    {
        private const int Copies = 3;
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(T));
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
                for (var n = 0; n < Copies; n++)
                {
                    if (!File.Exists(CopyPath(n)))
                        continue;
                    try
                    {
                        using (var stream = File.OpenRead(CopyPath(n)))
                            data = (T)Serializer.Deserialize(stream);
                        _cache = data;
                        _cached = _useCache;
                        return true;
                    }
                    catch (Exception e)
                    {
                        _logger?.Error(e, "Could not read " + CopyPath(n));
                    }
                }
                data = default(T);
                return false;
            }
        }

        /// <summary>Writes the object; the previous copies move one step back. False when it could not be written.</summary>
        public bool TrySaveData(T data)
        {
            lock (_sync)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                    var temp = _path + ".tmp";
                    using (var stream = File.Create(temp))
                        Serializer.Serialize(stream, data);
                    for (var n = Copies - 1; n > 0; n--)
                    {
                        if (!File.Exists(CopyPath(n - 1)))
                            continue;
                        if (File.Exists(CopyPath(n)))
                            File.Delete(CopyPath(n));
                        File.Move(CopyPath(n - 1), CopyPath(n));
                    }
                    File.Move(temp, _path);
                    _cache = data;
                    _cached = _useCache;
                    return true;
                }
                catch (Exception e)
                {
                    _logger?.Error(e, "Could not save " + _path);
                    return false;
                }
            }
        }
    }
}
