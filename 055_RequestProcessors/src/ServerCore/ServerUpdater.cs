using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>Downloads a server update file from an update source (HTTP) into the server's UpdateFiles folder.</summary>
    public class ServerUpdater
    {
        private readonly RequestContext requestContext;

        public ServerUpdater(RequestContext requestContext)
        {
            this.requestContext = requestContext;
        }

        public void DownloadFile(UpdateTarget target, string fileName)
        {
            var folder = System.IO.Path.Combine(AppServices.ServerPaths.gaJiDky4Cl(), "UpdateFiles");
            System.IO.Directory.CreateDirectory(folder);
            var url = "http://" + target.Address + ":" + target.Port + "/" + Uri.EscapeDataString(fileName) + "?login=" + Uri.EscapeDataString(target.Credentials.UserName ?? "");
            using (var response = requestContext.GetHttpClient().GetAsync(url, System.Net.Http.HttpCompletionOption.ResponseHeadersRead).Result.EnsureSuccessStatusCode())
            using (var file = System.IO.File.Create(System.IO.Path.Combine(folder, fileName)))
                response.Content.ReadAsStreamAsync().Result.CopyTo(file);
        }
    }
}
