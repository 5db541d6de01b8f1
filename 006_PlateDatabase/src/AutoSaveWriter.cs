/*
 * Saves recognized-plate events to disk for one channel. A background thread takes events from a
 * queue, saves the matching archive frame as a JPEG into a day/hour folder tree, and queues a CSV
 * row for it. A second thread appends the queued rows to each hour's PlateInfo.csv every 10
 * seconds. The two threads share pendingResults under syncRoot, and a row stays queued until its
 * append succeeds. Before each frame is saved, the oldest data is pruned until the channel folder
 * is under its MB limit and the drive has more than 2000 MB free. Stop ends both loops, then
 * drains the queue and flushes once more on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Gardalor.Archiving;
using AutoVPRSPlugin;
using CommonTools.DataQueue;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal class AutoSaveWriter
    {
        /// <summary>
        /// whether need to break save to disk
        /// </summary>
        private bool stopRequested;

        /// <summary>
        /// Root folder for autosave
        /// </summary>
        private readonly string rootFolder;

        /// <summary>
        /// Maximum size of the autosave folder, MB (0 - no limit)
        /// </summary>
        private readonly int maxSizeMb;

        /// <summary>
        /// Guards pendingResults, which AddResult fills on the frame thread and FlushResults drains
        /// on the CSV thread or in Stop.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Keyed by full CSV path, so rows from different hours go to their own files.
        /// </summary>
        private readonly Dictionary<string, List<AutoVPRSExportResult>> pendingResults =
            new Dictionary<string, List<AutoVPRSExportResult>>();

        /// <summary>
        /// Filled by EnqueueFrame and emptied one event per pass by FrameLoop, or by Stop.
        /// </summary>
        private readonly DataQueue<PlateRecognizedEvent> frameQueue = new DataQueue<PlateRecognizedEvent>(25, false, false);

        private readonly ICarStore carStore;

        private readonly Framework.ChannelInfoSource channelInfoSource;

        private readonly Guid channelId;

        /// <summary>
        /// Folder of the channel inside the root folder
        /// </summary>
        private readonly string channelFolder;

        /// <summary>
        /// Frame saving thread
        /// </summary>
        private readonly Thread frameThread;

        /// <summary>
        /// CSV saving thread
        /// </summary>
        private readonly Thread csvThread;

        /// <summary>
        /// csv file path for recording base data
        /// </summary>
        private string csvPath;
        /// <summary>
        /// Set by PrepareFolders for every frame, so folders follow the local clock at save time
        /// rather than the event time.
        /// </summary>
        private DateTime currentTime;

        private string hourFolder;

        /// <summary>
        /// Starts the frame and CSV saving threads
        /// </summary>
        /// <param name="channelName">channel name</param>
        /// <param name="root">Folder to save to</param>
        /// <param name="maxSize">Maximum size of the folder, MB</param>
        /// <param name="store">Car records used to fill plate groups</param>
        /// <param name="infoSource">Source of archive frames</param>
        /// <param name="id">channel id</param>
        public AutoSaveWriter(string channelName, string root, int maxSize, ICarStore store, Framework.ChannelInfoSource infoSource, Guid id)
        {
            channelFolder = Replication.FolderNames.FromChannelName(channelName);
            maxSizeMb = maxSize;
            carStore = store;
            channelInfoSource = infoSource;
            channelId = id;
            rootFolder = root;
            // Both threads are background threads, so they do not keep the process alive, and both
            // start here, so the writer is active as soon as it is constructed.
            frameThread = new Thread(FrameLoop)
            {
                IsBackground = true, Name = "SavePlateFrame",
                Priority = Framework.WriterThreadPriority.Get()
            };
            frameThread.Start();
            csvThread = new Thread(CsvLoop)
            {
                IsBackground = true, Name = "SavePlateScv",
                Priority = Framework.WriterThreadPriority.Get()
            };
            csvThread.Start();
        }

        /// <summary>
        /// Close flows
        /// </summary>
        public void Stop()
        {
            // Each loop reads this flag once per pass, so the CSV thread may need up to its 10 s
            // sleep to notice it. Each Join waits at most 10 s, and the method goes on even if a
            // thread has not ended.
            stopRequested = true;

            frameThread.Join(10000);
            csvThread.Join(10000);

            // Frames still queued are saved and pending rows are written once more before closing.
            while (this.frameQueue.Count > 0)
            {
                SaveFrame(this.frameQueue.Dequeue());
            }

            try
            {
                FlushResults();
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.f9y57Vlv7Ml(ex, "Could not write data from auto storage to disk ");
            }
        }

        public void EnqueueFrame(PlateRecognizedEvent plateEvent)
        {
            this.frameQueue.Enqueue(plateEvent);
        }

        /// <summary>
        /// Flushes every 10 seconds. An exception is logged and the loop continues, and any keys
        /// left unwritten are tried again on the next pass.
        /// </summary>
        private void CsvLoop()
        {
            while (!stopRequested)
            {
                try
                {
                    FlushResults();
                }
                catch (Exception ex)
                {
                    AppEnvironment.LogHelper.Logger.f9y57Vlv7Ml(ex, "Could not write data from auto storage to disk ");
                }

                Thread.Sleep(10000);
            }
        }

        /// <summary>
        /// Saves at most one frame per pass with a 20 ms sleep between passes, so it handles fewer
        /// than 50 frames a second. SaveFrame catches its own errors, so this catch mainly covers
        /// the dequeue.
        /// </summary>
        private void FrameLoop()
        {
            while (!stopRequested)
            {
                try
                {
                    if (this.frameQueue.Count > 0)
                    {
                        PlateRecognizedEvent plateEvent = this.frameQueue.Dequeue();
                        SaveFrame(plateEvent);
                    }
                }
                catch (Exception ex)
                {
                    AppEnvironment.LogHelper.Logger.f9y57Vlv7Ml(ex,
                        "Could not add a frame to a queue for autosave");
                }

                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Builds root/channel/dd_MM_yyyy/dd_MM_yyyy_HH from the current local time and points
        /// csvPath at PlateInfo.csv inside it. For example, hour 14 of a day named dd_MM_yyyy gives
        /// the hour folder dd_MM_yyyy_14.
        /// </summary>
        private void PrepareFolders()
        {
            currentTime = DateTime.Now;
            string text = Path.Combine(rootFolder, channelFolder, currentTime.ToLocalTime().ToString("dd_MM_yyyy"));
            hourFolder = Path.Combine(text, currentTime.ToLocalTime().ToString("dd_MM_yyyy_HH"));
            csvPath = Path.Combine(hourFolder, "PlateInfo.csv");
            if (!Directory.Exists(text))
            {
                Directory.CreateDirectory(text);
            }

            if (!Directory.Exists(hourFolder))
            {
                Directory.CreateDirectory(hourFolder);
            }
        }

        private void SaveFrame(PlateRecognizedEvent plateEvent)
        {
            try
            {
                // Run before EnsureSpace so that the current hour folder exists when sizes are
                // measured.
                PrepareFolders();
                if (!EnsureSpace())
                {
                    AppEnvironment.LogHelper.Logger.Ycx57EqdO0J("The size of the autosave folder moved the maximum border either ended on the disk. Failed to clean the oldest data.Failed to save a new frame");
                }
                else
                {
                    // Pruning may have deleted today's folders when today is the only or oldest
                    // day, so the paths are built again before writing.
                    PrepareFolders();
                    // The out values of VGk5KTpTGH4 build the frame, and a null frameTime falls
                    // back to the event time.
                    channelInfoSource.VGk5KTpTGH4(channelId, plateEvent.EventTime, out var width, out var height, out var pixelFormat, out var stride,
                        out var imageData, out DateTime? frameTime, default(ArchiveFrameSearchDirection));
                    var frameData = new Framework.TimedFrame(width, height, imageData, frameTime ?? plateEvent.EventTime, stride, pixelFormat);
                    string text = plateEvent.PlateText.Replace("*", "-") + ".jpg";
                    string fileName = plateEvent.EventTime.ToLocalTime().ToString("dd_MM_yyyy HH.mm.ss.fff");
                    string text2 = Path.Combine(hourFolder, fileName + " " + text);
                    Replication.FrameJpegWriter.Save(frameData, text2);
                    // The row is queued only after the JPEG write returns, so a frame that fails
                    // to save leaves no CSV row. The row is filed under the current hour's CSV
                    // even when the event time falls in another hour.
                    AddResult(plateEvent, csvPath);
                }
            }
            catch (Exception ex)
            {
                AppEnvironment.LogHelper.Logger.JKJ57BlyxgT("Failed to automatically unload the picture \n" +
                                                                  ex);
            }
        }

        /// <summary>
        /// Keys to remove are collected first because removing entries from a Dictionary while a
        /// foreach is running over it throws an exception.
        /// </summary>
        private void FlushResults()
        {
            lock (syncRoot)
            {
                List<string> list = new List<string>();
                foreach (KeyValuePair<string, List<AutoVPRSExportResult>> item in pendingResults)
                {
                    PlateExport.TableReportExporter<AutoVPRSExportResult> writer =
                        new PlateExport.TableReportExporter<AutoVPRSExportResult>(item.Value, true, false);
                    // Stripping the file name leaves the hour folder. If pruning deleted that
                    // folder, its rows stay pending and this message is logged again on every
                    // pass.
                    if (Directory.Exists(item.Key.Replace("PlateInfo.csv", "")))
                    {
                        // Only keys whose append reports success are removed below, so a failed
                        // append is retried later with the same rows.
                        if (writer.TryAppendToFile(item.Key, true))
                        {
                            list.Add(item.Key);
                        }
                    }
                    else
                    {
                        AppEnvironment.LogHelper.Logger.Ycx57EqdO0J(
                            "There are no folders for auto storage numbers");
                    }
                }

                foreach (string item2 in list)
                {
                    pendingResults.Remove(item2);
                }
            }
        }

        /// <summary>
        /// Checks the drive that holds rootFolder. Bytes are converted to MB by integer division,
        /// and more than 2000 MB must be free, so exactly 2000 counts as too little.
        /// </summary>
        private bool HasFreeSpace()
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(rootFolder);
            DriveInfo driveInfo = new DriveInfo(directoryInfo.Root.Name);
            if (driveInfo.AvailableFreeSpace / 1024 / 1024 > 2000)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sums file lengths in bytes through every subfolder, recursively.
        /// </summary>
        private float GetDirectorySize(DirectoryInfo directory)
        {
            var size = 0f;
            foreach (FileInfo fileInfo in directory.GetFiles())
            {
                size += fileInfo.Length;
            }

            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                size += GetDirectorySize(subDirectory);
            }

            return size;
        }

        /// <summary>
        /// A limit of 0 turns the check off. Only the channel's own folder is measured, and the
        /// &gt;= comparison means that with a limit of 500, exactly 500.0 MB used already counts as
        /// exceeded.
        /// </summary>
        private bool IsSizeExceeded(int limitMb)
        {
            if (limitMb == 0)
            {
                return false;
            }

            float num = GetDirectorySize(new DirectoryInfo(Path.Combine(rootFolder, channelFolder))) / 1024f / 1024f;
            return num >= (float) limitMb;
        }

        /// <summary>
        /// Picks the hour folder whose name parses to the earliest dd_MM_yyyy_HH. Names that do not
        /// parse are never chosen, so if no name parses, nothing is deleted.
        /// </summary>
        private void DeleteOldestHourFolder(DirectoryInfo dayFolder)
        {
            DateTime dateTime = DateTime.MaxValue;
            DirectoryInfo directoryInfo = null;
            DirectoryInfo[] directories = dayFolder.GetDirectories();
            foreach (DirectoryInfo directoryInfo2 in directories)
            {
                if (DateTime.TryParseExact(directoryInfo2.Name, "dd'_'MM'_'yyyy_HH", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime result) && result < dateTime)
                {
                    dateTime = result;
                    directoryInfo = directoryInfo2;
                }
            }

            if (!(dateTime == DateTime.MaxValue) && directoryInfo != null)
            {
                directoryInfo.Delete(recursive: true);
                AppEnvironment.LogHelper.Logger.Ycx57EqdO0J("Deleted data from the folder: " +
                                                                directoryInfo.FullName);
            }
        }

        /// <summary>
        /// Picks the day folder whose name parses to the earliest dd_MM_yyyy. It then empties that
        /// day one hour at a time and checks both limits after each deletion.
        /// </summary>
        private void DeleteOldestDayFolder(DirectoryInfo channelDirectory)
        {
            DateTime dateTime = DateTime.MaxValue;
            DirectoryInfo directoryInfo = null;
            DirectoryInfo[] directories = channelDirectory.GetDirectories();
            foreach (DirectoryInfo directoryInfo2 in directories)
            {
                if (DateTime.TryParseExact(directoryInfo2.Name, "dd'_'MM'_'yyyy", CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out DateTime result) && result < dateTime)
                {
                    dateTime = result;
                    directoryInfo = directoryInfo2;
                }
            }

            if (dateTime == DateTime.MaxValue || directoryInfo == null)
            {
                return;
            }

            var flag = false;
            // Hour folders are deleted oldest first until both limits hold. Once the day has no
            // subfolders left, the day folder itself is removed and the caller re-checks. If no
            // hour folder can be deleted, the loop stops and the caller re-checks.
            while (!flag)
            {
                int count = directoryInfo.GetDirectories().Length;
                if (count != 0)
                {
                    DeleteOldestHourFolder(directoryInfo);
                    if (!IsSizeExceeded(maxSizeMb) && HasFreeSpace())
                    {
                        flag = true;
                    }
                    else if (directoryInfo.GetDirectories().Length == count)
                    {
                        flag = true;
                    }
                }
                else
                {
                    directoryInfo.Delete(recursive: true);
                    AppEnvironment.LogHelper.Logger.Ycx57EqdO0J(
                        "Deleted data from the folder: " + directoryInfo.FullName);
                    flag = true;
                }
            }
        }


        /// <summary>
        /// Returns true at once when both limits hold, so pruning runs only when the folder or
        /// drive is over its limit.
        /// </summary>
        private bool EnsureSpace()
        {
            if (!IsSizeExceeded(maxSizeMb) && HasFreeSpace())
            {
                return true;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(rootFolder, channelFolder));
            var flag = false;
            // Whole oldest days are removed until both limits hold. The method returns false only
            // when no day folder is left or none can be removed, and a limit is still broken.
            while (!flag)
            {
                int count = directoryInfo.GetDirectories().Length;
                if (count != 0)
                {
                    DeleteOldestDayFolder(directoryInfo);
                    if (!IsSizeExceeded(maxSizeMb) && HasFreeSpace())
                    {
                        return true;
                    }

                    // The count changes only when a whole day folder is gone. If only hour folders
                    // were deleted and a limit still fails, the loop ends and the method returns
                    // false.
                    if (directoryInfo.GetDirectories().Length == count)
                    {
                        flag = true;
                    }
                }
                else
                {
                    if (!IsSizeExceeded(maxSizeMb) && HasFreeSpace())
                    {
                        return true;
                    }

                    flag = true;
                }
            }

            return false;
        }

        /// <summary>
        /// Joins the group names, each followed by a space, of every stored car whose plate matches
        /// the event text (ignoring case) and whose Like check passes. For example, groups Staff
        /// and VIP give "Staff VIP ". Matching several records can repeat a group.
        /// </summary>
        private void AddResult(PlateRecognizedEvent plateEvent, string csvFile)
        {
            string text = string.Empty;
            if (carStore != null)
            {
                List<CarRecord> list = carStore.GetRecords().Where(@record=> string.Equals(@record.LicensePlateNumber, plateEvent.PlateText, StringComparison.InvariantCultureIgnoreCase)).ToList();
                foreach (CarRecord item in list)
                {
                    if (item.Like(plateEvent.PlateText))
                    {
                        foreach (CarGroup group in item.Groups)
                        {
                            text = text + group.Name + " ";
                        }
                    }
                }
            }

            // TimeUtc receives the event time converted to local time, the same clock used for the
            // folder and file names.
            AutoVPRSExportResult item2 = new AutoVPRSExportResult
            {
                TimeUtc = plateEvent.EventTime.ToLocalTime(),
                PlateText = plateEvent.PlateText,
                Groups = text
            };
            // Locked because FlushResults may be iterating the dictionary on the CSV thread at the
            // same time.
            lock (syncRoot)
            {
                if (pendingResults.ContainsKey(csvFile))
                {
                    pendingResults[csvFile].Add(item2);
                }
                else
                {
                    pendingResults.Add(csvFile, new List<AutoVPRSExportResult> {item2});
                }
            }
        }
    }
}
