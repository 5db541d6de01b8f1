using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;

namespace ServerCore
{
    /// <summary>One file of a pushed package: its path under the target directory and its bytes.</summary>
    [Serializable]
    public class PushedFile
    {
        public string RelativePath { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>A package of files a client pushes to the server.</summary>
    [Serializable]
    public class PushFileRequest : ServerRequest
    {
        public List<PushedFile> Files { get; set; } = new List<PushedFile>();

        /// <summary>The client gave up: the receive is cancelled.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Receives a package of files into TargetDirectoryPath, for a signed-in user who may configure the
    /// server. The hooks tell the subclass when the receive starts, ends, is cancelled or fails.
    /// </summary>
    public abstract class PushFileRequestProcessor<TRequest> : RequestProcessor<TRequest> where TRequest : PushFileRequest
    {
        private readonly IAuthorizator authorizator;
        protected readonly RequestContext requestContext;

        protected PushFileRequestProcessor(IAuthorizator authorizator, RequestContext requestContext)
        {
            this.authorizator = authorizator;
            this.requestContext = requestContext;
        }

        /// <summary>How long the receive may wait for the next file, in ms.</summary>
        protected int WaitNextPacketTimeoutMs { get; set; } = 10000;

        protected abstract string TargetDirectoryPath { get; }

        protected virtual void BeforeReceiveStarted() { }
        protected virtual void AfterReceiveFinished() { }
        protected virtual void AfterReceiveCancelled() { }
        protected virtual void AfterReceiveAborted() { }

        protected override Exception _ValidateRequestSafe(TRequest request)
        {
            if (authorizator.CanConfigure(request.AuthInfo) || authorizator.AuthenticateSuperUser(request.AuthInfo))
                return null;
            return new UnauthorizedAccessException("The user may not push files to the server.");
        }

        protected override void ProcessRequestInternal(TRequest request)
        {
            BeforeReceiveStarted();
            if (request.Cancel)
            {
                AfterReceiveCancelled();
                return;
            }
            try
            {
                var root = Path.GetFullPath(TargetDirectoryPath);
                Directory.CreateDirectory(root);
                foreach (var file in request.Files)
                {
                    var path = Path.GetFullPath(Path.Combine(root, file.RelativePath));
                    if (!path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        throw new IOException("File path leaves the target directory: " + file.RelativePath);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, file.Data ?? new byte[0]);
                }
            }
            catch
            {
                AfterReceiveAborted();
                throw;
            }
            AfterReceiveFinished();
        }
    }
}
