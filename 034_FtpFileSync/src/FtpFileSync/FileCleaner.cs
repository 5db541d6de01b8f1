/*
 * Periodically deletes files in the server's /DATA folder whose dates, parsed from their names,
 * are more than ten minutes old. The constructor picks a random interval once, and
 * DeleteOldFilesAsync returns without touching the server until that interval has passed according
 * to the tick value kept in lastDeletionTicks. Cancellation reaches the caller, while any other
 * failure is logged and swallowed, so a failed pass does not end the caller's loop.
 */
using FluentFTP;
using System;
using PluginContracts;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FtpFileSync
{
    class FileCleaner
    {
        private readonly int deletionInterval;
        private int lastDeletionTicks;

        public FileCleaner()
        {
            Random random = new Random();
            // The upper bound of Next is exclusive, so the interval falls between 600000 and
            // 1799999 ms.
            deletionInterval = random.Next(10 * 60 * 1000, 30 * 60 * 1000);
            LanvizaPlugin.GetLogger().VeK570Na9GU(
                $"Lanviza. File's deletion interval ({deletionInterval})ms.");
        }

        public async Task DeleteOldFilesAsync(FtpClient client,
            CancellationToken cancellationToken)
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (!PluginTools.TickInterval.HasPassed(ref lastDeletionTicks, deletionInterval))
                    return;
                var listing = await client.GetListingAsync("/DATA", cancellationToken);
                // The ten-minute cutoff does not depend on deletionInterval. Parsed dates are
                // compared with UtcNow, so they are treated as UTC: at 12:30 a file dated 12:15 is
                // deleted and one dated 12:25 is kept.
                var cutoffTime = DateTime.UtcNow - TimeSpan.FromMilliseconds(10 * 60 * 1000);
                List<FtpListItem> oldFiles = listing
                    .Where((ftpFileItem) => FileNameDateParser.ParseFileDate(ftpFileItem.Name) < cutoffTime)
                    .ToList();
                if (!oldFiles.Any())
                    return;
                cancellationToken.ThrowIfCancellationRequested();
                foreach (var oldFile in oldFiles)
                {
                    var fullName = oldFile.FullName;
                    await client.DeleteFileAsync(fullName, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that cancellation reaches the caller instead of being logged as a
                // deletion error by the handler below.
                throw;
            }
            catch (Exception exception)
            {
                LanvizaPlugin.GetLogger().f9y57Vlv7Ml(
                    exception, "Lanviza. Error file's deletion.");
            }
        }
    }
}
