/*
 * Message types for queued commands. CompletionArgs carries an event for the receiver to signal,
 * and FileNotificationArgs names a file by name and id.
 */
namespace ArchiveStorage
{
    public class NotificationArgs { }

    public class CompletionArgs : NotificationArgs
    {
        public System.Threading.ManualResetEvent completionEvent;

        public CompletionArgs(System.Threading.ManualResetEvent completionEvent)
        {
            this.completionEvent = completionEvent;
        }
    }

    public class FileNotificationArgs : NotificationArgs
    {
        public string fileName;
        public System.Guid fileId;

        public FileNotificationArgs(string fileName, System.Guid fileId)
        {
            this.fileName = fileName;
            this.fileId = fileId;
        }
    }
}
