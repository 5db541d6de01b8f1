using System;
using System.IO;

namespace App.Client
{
    /// <summary>
    /// Calls its handlers when the named file is created in the directory, while started.
    /// </summary>
    internal sealed class CreatedFileWatcher : IDisposable
    {
        private readonly FileSystemWatcher watcher;
        private event Action Created;

        public CreatedFileWatcher(string directory, string fileName)
        {
            watcher = new FileSystemWatcher(directory, fileName);
            watcher.Created += (sender, e) => Created?.Invoke();
        }

        public void AddCreatedHandler(Action handler)
        {
            Created += handler;
        }

        public void RemoveCreatedHandler(Action handler)
        {
            Created -= handler;
        }

        public void Start()
        {
            watcher.EnableRaisingEvents = true;
        }

        public void Stop()
        {
            watcher.EnableRaisingEvents = false;
        }

        public void Dispose()
        {
            watcher.Dispose();
        }
    }
}
