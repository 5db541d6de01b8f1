/*
 * Handles authenticated "update_server" requests. The requested file name is checked first; a
 * rejected name is logged to the "Upgrade" log and answered with status 400. Otherwise the target
 * comes from serverIp and serverPort, and ServerUpdater downloads the file under the logged-in
 * user's name. Status 200 is set before ProcessControl.DoUpdate(0) is called. Any exception in the
 * download or update step is logged and answered with status 500.
 */
using System;
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors {
    [RawRequestProcessorRegInfoAttribute(RequestName = "update_server", RequestProcessorType = typeof(UpdateServerRequestProcessor), NeedAuth = true)]
    internal class UpdateServerRequestProcessor : RequestProcessorBase {
        private string fileName;
        readonly ServerUpdater serverUpdater;
        public UpdateServerRequestProcessor(RequestContext requestContext) {
            this.serverUpdater = new ServerUpdater(requestContext);
        }
        public override void ProcessRequest() {
            // Switches to a dedicated "Upgrade" logger with its own line layout, and uses it for
            // every message this request writes.
            LoggerFactory.ChangeLogger("Upgrade", "[%date]%n%message%n%n");
            Logging.Logger _operationLog = LoggerFactory.GetCurrentLogger("Upgrade");
            fileName = SenderInfo.Request.Params["filename"];
            // Rejects names that contain path separators, "?", "," or "%", or that start with a
            // dot. For example, "..\app.zip" fails on the backslash and ".config" fails on the
            // leading dot.
            if (fileName.Contains(@"\") || fileName.Contains(@"?") || fileName.Contains(@"/")
                || fileName.Contains(@",") || fileName.Contains(@"%") || fileName.Substring(0, 1) == "."
                ) {
                _operationLog.WriteWarningLine("Invalid characters in the name of the download file");
                SenderInfo.Response.SetStatusCode(400);
                return;
            }
            UpdateTarget target = new UpdateTarget() {
                Address = SenderInfo.Request.Params["serverIp"],
                Port = int.Parse(SenderInfo.Request.Params["serverPort"])
            };
            target.Credentials.UserName = LoggedUser.UserName;
            try {
                // DownloadFile runs first; the status is set and DoUpdate is called only after the
                // download returns without throwing.
                serverUpdater.DownloadFile(target, fileName);
                SenderInfo.Response.SetStatusCode(200);
                ProcessControl.DoUpdate(0);
            }
            catch (Exception exp) {
                _operationLog.WriteErrorLine(exp, "Failed to update the application. \r\n");
                SenderInfo.Response.SetStatusCode(500);
            }
        }
    }
}
