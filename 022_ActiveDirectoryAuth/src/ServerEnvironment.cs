/*
 * Supplies Linux values and primitives to the server. These are fixed names and paths, named
 * mutexes, event handles and memory-mapped files for cross-process coordination, and a start-info
 * builder that runs an assembly through the dotnet host.
 */
using m7PtxAxH3O98Jrwsbct;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Threading;

namespace ActiveDirectoryAuth
{
    // Adapter to connect "platform-dependent" methods for Linux OS and Debian OS
    internal class ServerEnvironment: IServerEnvironment
    {
        /// <summary>
        /// Evaluates to 102400.
        /// </summary>
        public int FileSizeLimit => 100 * 1024; 
        public string PathSeparator() => "/";          
        public string ServiceName => "mcupdl";          
        public string InstanceName => ServerConstants.InstanceName;          
        public string NvrModeArgument => "-nvrmode";       
        public string LicenseServiceName => "hasplms";        
        public string FfmpegPath => System.IO.Path.Combine(AppPaths.OxsA2qekox(), "ffmpeg", "bin", "ffmpeg");        
        public string PipePrefix => "unix://tmp/CoreFxPipe_";    

        /// <summary>
        /// An instance counts as running when a named mutex can be opened whose name is
        /// ServerConstants.jMMegVDX5I plus a suffix, such as "_2" for instance 2. The handle is
        /// disposed at once, and only the cannot-open exception maps to false.
        /// </summary>
        public bool IsInstanceRunning(int instanceNumber)
        {
            try
            {
                using (Mutex.OpenExisting($"{ServerConstants.jMMegVDX5I}_{instanceNumber}"))
                {
                    return true;
                }
            }
            catch (WaitHandleCannotBeOpenedException) { }
            return false;
        }

        public string DefaultArguments() => "";
        public Mutex CreateNamedMutex(string name, out bool createdNew) => new Mutex(false, name, out createdNew);
        public Mutex CreateMutex(string name) => new Mutex(false, name);
        public EventWaitHandle CreateEventWaitHandle(string name, bool initialState)
        {
            // AutoReset wakes one waiter per Set. If a handle with this name already exists, the
            // call throws, so only the first creator obtains it.
            EventWaitHandle eventWaitHandle = new EventWaitHandle(initialState, EventResetMode.AutoReset, name, out bool createdNew);
            if (!createdNew)
            {
                throw new Exception("EventWaitHandleCreator-> CreateWaitHandle");
            }

            return eventWaitHandle;
        }

        public MemoryMappedFile CreateMemoryMappedFile(string name, int capacity)
        {
            // CreateOrOpen attaches to an existing map of that name instead of failing.
            return MemoryMappedFile.CreateOrOpen(name, capacity, MemoryMappedFileAccess.ReadWrite, MemoryMappedFileOptions.None, HandleInheritability.Inheritable);
        }

        public ProcessStartInfo CreateDotnetStartInfo(string assemblyName, string arguments)
        {
            // For example, "Server" with "-a" gives Arguments "Server.dll -- -a".
            return new ProcessStartInfo()
            {
                FileName = "dotnet",
                Arguments = assemblyName + ".dll" + " -- " + arguments
            };
        }

        public void Initialize()
        {
        }

        public IEnumerable<double[]> GetResolutions()
        {
            var result = new List<double[]>();
            result.Add(new double[]
                           {
                               1920,
                               1080
                           });

            return result;
        }
    }
}
