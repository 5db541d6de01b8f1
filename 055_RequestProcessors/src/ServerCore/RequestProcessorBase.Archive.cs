using System.Net;

namespace ServerCore
{
    /// <summary>The checks and error answer of the processors that read a channel's archive.</summary>
    public abstract partial class RequestProcessorBase
    {
        /// <summary>The caller's group may view the requested channel's archive; else answers 403 and returns false.</summary>
        protected bool CheckArchivePermission()
        {
            if (authorizator != null && authorizator.IsGrantedArchiveForUser(User, GetRequestedChannelId()))
                return true;
            WriteResultAndClose(HttpStatusCode.Forbidden, "Archive viewing of the channel is forbidden");
            return false;
        }

        /// <summary>A request the processor cannot read (a bad parameter): answers 400 with the reason.</summary>
        protected void SendError(string message) => WriteResultAndClose(HttpStatusCode.BadRequest, message);
    }
}
