/*
 * Downloads files from /DATA that are newer than the last file taken, in order of the date parsed
 * from each file name. ListFilesAsync pairs each listing entry with that date, sorts the entries
 * in ascending order, keeps those newer than lastDownloadedTime and logs a report for every file.
 * DownloadFilesAsync then fetches them and moves lastDownloadedTime forward after each non-empty
 * download. The watermark starts at construction time, so files dated at or before that moment are
 * never fetched.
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
    class FtpFileDownloader
    {
        /// <summary>
        /// This watermark only lets through files dated strictly after it, so files already on the
        /// server at startup are skipped.
        /// </summary>
        private DateTime lastDownloadedTime = DateTime.UtcNow;
        public async Task<List<byte[]>> DownloadFilesAsync(FtpClient client,
            CancellationToken cancellationToken)
        {
            List<byte[]> files = new List<byte[]>();
            List<TimedFtpItem> items =
                await ListFilesAsync(client, cancellationToken);
            foreach (var item in items)
            {
                var listItem = item.GetListItem();
                var fileName = listItem.Name;
                var creationTime = item.GetCreationTime();
                var data = await client.DownloadAsync(listItem.FullName, cancellationToken);
                // A null result is skipped without moving the watermark. The file is tried again
                // on the next call, unless a later file in this pass succeeds and moves the
                // watermark past it.
                if (data == null)
                {
                    LanvizaPlugin.GetLogger().Ycx57EqdO0J(
                        $"Lanviza. File downloading error ({fileName}) ({creationTime}).");
                    continue;
                }

                // Empty downloads follow the same rule as failures: no data is returned and the
                // watermark stays where it is.
                if (!data.Any())
                {
                    LanvizaPlugin.GetLogger().Ycx57EqdO0J(
                        $"Lanviza. Skip empty file ({fileName}) ({creationTime}).");
                    continue;
                }

                // Items arrive in ascending date order, so the watermark only moves forward. For
                // example, if files dated 10:01 and 10:02 download and 10:03 comes back empty, the
                // watermark ends at 10:02 and the 10:03 file is retried next call.
                lastDownloadedTime = creationTime;
                files.Add(data);
            }

            return files;
        }

        private async Task<List<TimedFtpItem>> ListFilesAsync(FtpClient client,
            CancellationToken cancellationToken)
        {
            var items = new List<TimedFtpItem>();
            var listing = await client.GetListingAsync("/DATA", cancellationToken);
            foreach (var listItem in listing)
            {
                DateTime creationTime = FileNameDateParser.ParseFileDate(listItem.Name);
                TimedFtpItem timedItem = new TimedFtpItem(listItem, creationTime);
                items.Add(timedItem);
            }

            // OrderBy is a stable sort, so files with equal dates keep their listing order.
            var orderedItems = items.OrderBy(
                    (itemWithDateTime) =>
                    {
                        return itemWithDateTime.GetCreationTime();
                    })
                .ToList();
            // The filter runs once here, against the watermark as it is before any download.
            // Updates made in DownloadFilesAsync do not shrink this list.
            var itemsToDownload = orderedItems.Where(ShouldDownload).ToList();
            var report = new System.Text.StringBuilder();
            foreach (var item in orderedItems)
                report.AppendLine(Environment.NewLine +
                                  "file name (" +
                                  item.GetListItem().Name + "), " +
                                  $"creation time ({item.GetCreationTime()}), " +
                                  $"should download ({ShouldDownload(item)})");
            LanvizaPlugin.GetLogger().Ycx57EqdO0J(
                $"all count ({orderedItems.Count}), count dw ({itemsToDownload.Count}) : {report}");
            return itemsToDownload;
        }

        private bool ShouldDownload(TimedFtpItem item)
        {
            // The comparison is strict, so a file dated exactly at the watermark is not downloaded
            // again.
            return item.GetCreationTime() > lastDownloadedTime;
        }

        /// <summary>
        /// Pairs each listing entry with its parsed date, so each name is parsed once and sorting
        /// and filtering reuse the result.
        /// </summary>
        private class TimedFtpItem
        {
            private readonly FtpListItem listItem;
            private readonly DateTime creationTime;

            public TimedFtpItem(
                FtpListItem listItem,
                DateTime creationTime)
            {
                this.listItem = listItem;
                this.creationTime = creationTime;
            }

            public FtpListItem GetListItem()
            {
                return listItem;
            }

            public DateTime GetCreationTime()
            {
                return creationTime;
            }
        }
    }
}
