/*
 * Builds an inventory of Linux disks and partitions by running fdisk, parted, blkid and df and
 * parsing their text output, then uses that inventory to format a whole disk and to mount data
 * partitions. GetDrives is the one source of disk state. fdisk supplies disk names, identifiers
 * and partition names. parted adds sizes, interface types, descriptions, filesystems and boot
 * flags to the disks fdisk found, blkid adds UUIDs and df adds mount points. FormatDrive and
 * MountDataPartitions call GetDrives again rather than keeping state, and TextParser supplies the
 * position-based scanning that all four parsers chain.
 */
using Gardalor;
using Gardalor.PlatformDependent;
using Gardalor.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;

namespace ActiveDirectoryAuth
{
    /// <summary>
    /// Implements IDiskInventory by running command-line tools; apart from its two static fields it
    /// keeps no state between calls.
    /// </summary>
    internal class DiskManager : m7PtxAxH3O98Jrwsbct.IDiskInventory
    {
        /// <summary>
        /// Words searched for, ignoring case, by HasBootFlag; a partition whose text contains any
        /// of them is marked boot, which makes FormatDrive refuse the disk and MountDataPartitions
        /// skip it.
        /// </summary>
        private static readonly System.Collections.Generic.List<string> BootFlags = new System.Collections.Generic.List<string>() { "boot", "esp", "bios_grub", "legacy_boot", "msftres", "irst", "root", "swap", "raid" };
        /// <summary>
        /// Shared logger named "DriveInfo"; raw command output, tool statuses and caught exceptions
        /// from this class are passed to it.
        /// </summary>
        private static readonly PluginContracts.Logger Log = m7PtxAxH3O98Jrwsbct.AppLog.P5eRGA8CXg("DriveInfo");

        #region Public methods

        /// <summary>
        /// Get a list of drives installed in the system.
        /// </summary>
        /// <returns>The list of drives installed in the system.</returns>
        public System.Collections.Generic.List<DriveHardware> GetDrives()
        {
            // Every stage below catches its own exceptions, so a failure part-way returns whatever
            // was collected so far, and the list stays empty when the fdisk stage itself fails.
            var drives = new System.Collections.Generic.List<DriveHardware>();
            // Execute the process to get all the discs
            try
            {
                // Execute process
                Gardalor.Util.ProcessHelper.LaunchProgrammSilentlyAndReadOutput("fdisk", "-l", 120000, out string output);

                // Parse output to build disks simple list
                var retrievedDiskInfo = new System.Collections.Generic.List<string>();
                // fdisk output is cut into one block per disk. Each block starts at a "Disk /dev"
                // header and runs to the next such header, or to the end of the output for the
                // last disk; text before the first header is dropped.
                int index = 0;
                int length = output.Length;
                Log.VeK570Na9GU(string.Format("fdisk -l {0} {1}", System.Environment.NewLine, output));
                // With no header at all retrievedDiskInfo stays empty, no drive is added, and the
                // parted, blkid and df stages then have nothing to attach their data to.
                int runningIndex = output.IndexOf("Disk /dev", index);

                if (runningIndex >= 0)
                {
                    index = runningIndex;
                    // Searching from index plus the header length steps over the header the
                    // current block starts on, so each pass finds the following disk; the last
                    // block takes the rest of the output and the break ends the loop.
                    while (index < length)
                    {
                        // Find next disk
                        runningIndex = output.IndexOf("Disk /dev", index + "Disk /dev".Length);

                        // if we found the start takken of the (next) disk info, we add it to the list
                        if (runningIndex > 0)
                        {
                            // add the disk info to the list
                            retrievedDiskInfo.Add(output.Substring(index, runningIndex - index));
                            // Continue the search for the next entry
                            index = runningIndex;
                        }
                        else
                        {
                            // add the disk info to the list
                            retrievedDiskInfo.Add(output.Substring(index));
                            break;
                        }
                    }
                }

                // Foreach disk we found, we will parse the disk information
                foreach (var diskText in retrievedDiskInfo)
                {
                    // Each disk block is parsed inside its own try, so one malformed block is
                    // logged and skipped without losing disks already added.
                    try
                    {
                        // Get Disk Info
                        var diskInfoIndex = 0;
                        // The disk name is the text after the first "Disk " up to the next colon,
                        // trimmed; a block starting "Disk /dev/sda: 500 GiB" gives "/dev/sda".
                        // With no colon the call returns an empty name and the block is skipped.
                        var diskInfo = TextParser.ExtractBetween(diskText, diskInfoIndex, "Disk ", "", ":", false, true, out diskInfoIndex);
                        if (!string.IsNullOrEmpty(diskInfo))
                        {
                            // The identifier search restarts at the top of the block and
                            // overwrites diskInfoIndex. Its value is the rest of the "Disk
                            // identifier" line after those words, trimmed; when found,
                            // diskInfoIndex ends on that line's newline, which is where the
                            // partition scan starts.
                            if (diskInfoIndex >= 0)
                            {
                                // Disk ID
                                // find the index of "Disk Identifier"
                                string id = TextParser.ExtractBetween(diskText, 0, "Disk identifier", "", "\n", false, true, out diskInfoIndex);

                                // A disk without a partition table prints no identifier; it is listed without partitions.
                                if (string.IsNullOrEmpty(id))
                                {
                                    // Such a disk has no partitions at this point, which later
                                    // sends FormatDrive down its create-partition-table path
                                    // unless the parted stage adds partitions to it.
                                    drives.Add(new DriveHardware() { Name = diskInfo });
                                }

                                if (!string.IsNullOrEmpty(id))
                                {
                                    if (diskInfoIndex >= 0)
                                    {
                                        // Create the disk
                                        var newDisk = new DriveHardware();
                                        newDisk.Name = diskInfo;
                                        newDisk.Id = id;

                                        // Partition loop
                                        while ((diskInfoIndex = diskText.IndexOf("/dev", diskInfoIndex)) > 0)
                                        {
                                            // Every "/dev" after the identifier line starts a
                                            // partition name that runs to the next space, so a row
                                            // "/dev/sda1  2048 ..." yields "/dev/sda1". Scanning
                                            // resumes at that space, and a "/dev" with no space
                                            // after it ends the loop.
                                            var end = diskText.IndexOf(" ", diskInfoIndex);
                                            if (end <= 0)
                                            {
                                                break;
                                            }

                                            string name = diskText.Substring(diskInfoIndex, end - diskInfoIndex);

                                            var partition = new DrivePartition();
                                            partition.Name = name;
                                            newDisk.Partitions.Add(partition);

                                            diskInfoIndex = end;
                                        }

                                        // Partitions found here carry only a name; the parted,
                                        // blkid and df stages fill in the other fields by matching
                                        // this exact name.
                                        drives.Add(newDisk);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Log.f9y57Vlv7Ml(ex, "nvr896593");
                    }
                }
                // The second stage runs parted in machine-readable mode and cuts its output the
                // same way, into blocks starting at each "BYT;" marker, one block per disk.
                Gardalor.Util.ProcessHelper.LaunchProgrammSilentlyAndReadOutput("parted", "-l -m", 120000, out output);
                Log.VeK570Na9GU(string.Format("parted -l -m {0} {1}", System.Environment.NewLine, output));
                // Parse output to build disks simple list
                retrievedDiskInfo = new System.Collections.Generic.List<string>();
                index = 0;
                length = output.Length;

                runningIndex = output.IndexOf("BYT;", index);
                if (runningIndex >= 0)
                {
                    index = runningIndex;
                    while (index < length)
                    {
                        // Find next disk
                        runningIndex = output.IndexOf("BYT;", index + "BYT;".Length);
                        // if we found the start takken of the (next) disk info, we add it to the list
                        if (runningIndex > 0)
                        {
                            // add the disk info to the list
                            retrievedDiskInfo.Add(output.Substring(index, runningIndex - index));
                            // Continue the search for the next entry
                            index = runningIndex;
                        }
                        else
                        {
                            // add the disk info to the list
                            retrievedDiskInfo.Add(output.Substring(index));
                            break;
                        }
                    }
                }
                foreach (var diskText in retrievedDiskInfo)
                {
                    try
                    {
                        // Get Disk Info
                        var diskInfoIndex = 0;
                        // The disk path is the text after "BYT;" up to the first colon, trimmed,
                        // so the newline after the marker is dropped and "/dev/sda" is left. Later
                        // fields are read in order from where this call stopped.
                        var diskInfo = TextParser.ExtractBetween(diskText, 0, "BYT;", "", ":", false, true, out diskInfoIndex);
                        if (!string.IsNullOrEmpty(diskInfo))
                        {
                            if (diskInfoIndex >= 0)
                            {
                                index = diskInfoIndex;
                                // Passing ":" as the stringBefore argument steps over the colon
                                // the previous call stopped on, so each call returns exactly the
                                // next colon-separated field; for a line "/dev/sda:500GB:scsi:..."
                                // this returns "500GB".
                                var size = TextParser.ExtractBetween(diskText, index, "", ":", ":", false, true, out diskInfoIndex);
                                if (diskInfoIndex > 0)
                                {
                                    index = diskInfoIndex;
                                    DriveHardware disk = null;
                                    // Only disks that fdisk already reported are enriched, and a
                                    // parted disk with no matching fdisk name is skipped. If
                                    // several drives share a name, the last one in the list is
                                    // used.
                                    foreach (var item in drives)
                                    {
                                        if (item.Name == diskInfo)
                                        {
                                            // found disk
                                            disk = item;
                                        }
                                    }
                                    if (disk == null)
                                    {
                                        continue;
                                    }

                                    disk.Size = size;

                                    // The third field becomes InterfaceType ("scsi" in the example
                                    // above); the three fields after it are read only to move past
                                    // them.
                                    var interfaceType = TextParser.ExtractBetween(diskText, index, "", ":", ":", false, true, out diskInfoIndex);
                                    if (diskInfoIndex > 0)
                                    {
                                        index = diskInfoIndex;
                                        disk.InterfaceType = interfaceType;

                                        TextParser.ExtractBetween(diskText, index, "", ":", ":", false, true, out diskInfoIndex);
                                        if (diskInfoIndex > 0)
                                        {
                                            index = diskInfoIndex;

                                            TextParser.ExtractBetween(diskText, index, "", ":", ":", false, true, out diskInfoIndex);
                                            if (diskInfoIndex > 0)
                                            {
                                                index = diskInfoIndex;

                                                TextParser.ExtractBetween(diskText, index, "", ":", ":", false, true, out diskInfoIndex);
                                                if (diskInfoIndex > 0)
                                                {
                                                    index = diskInfoIndex;

                                                    // The description starts after the next colon and
                                                    // ends at the first semicolon rather than the next
                                                    // colon, so colons inside it stay in the value;
                                                    // readToEnd lets it run to the end of the block when
                                                    // no semicolon follows.
                                                    var description = TextParser.ExtractBetween(diskText, index, "", ":", ";", true, true, out diskInfoIndex);
                                                    if (diskInfoIndex > 0)
                                                    {
                                                        disk.Description = description;
                                                        index = diskInfoIndex;

                                                        // The semicolon that ended the disk line is stepped
                                                        // over and the first partition field is read up to
                                                        // its colon; trimming drops the newline, so a row
                                                        // "1:1049kB:..." yields "1". An empty value means no
                                                        // partition rows follow and the loop below does not
                                                        // run.
                                                        var partitionPath = TextParser.ExtractBetween(diskText, index, "", ";", ":", true, true, out diskInfoIndex);
                                                        if (diskInfoIndex > 0)
                                                        {
                                                            index = diskInfoIndex;

                                                            while (!string.IsNullOrEmpty(partitionPath))
                                                            {
                                                                // Make sure partition exists.
                                                                var finalPartitionPath = diskInfo + (char.IsDigit(diskInfo[diskInfo.Length - 1]) ? "p" : "") + partitionPath;
                                                                // parted -m prints only the partition number, so the
                                                                // full name is built by appending it to the disk
                                                                // path; "/dev/sda" plus "1" gives "/dev/sda1", and a
                                                                // disk name ending in a digit takes a "p" separator
                                                                // ("/dev/nvme0n1p1", "/dev/loop0p1"), as the kernel names them.
                                                                var partition = disk.Partitions.FirstOrDefault(x => x.Name == finalPartitionPath);
                                                                // A partition fdisk already listed is updated in
                                                                // place, and one that only parted reports is added
                                                                // so the disk still lists it.
                                                                if (partition == null)
                                                                {
                                                                    partition = new DrivePartition()
                                                                    {
                                                                        Name = finalPartitionPath
                                                                    };
                                                                    disk.Partitions.Add(partition);
                                                                }

                                                                // Geometry
                                                                TextParser.ExtractBetween(diskText, index, "", ":", ":", true, true, out diskInfoIndex);
                                                                // Any field that cannot be found ends the partition
                                                                // loop; values already stored for this and earlier
                                                                // partitions are kept.
                                                                if (diskInfoIndex <= 0)
                                                                {
                                                                    break;
                                                                }
                                                                index = diskInfoIndex;

                                                                // Get Partition
                                                                TextParser.ExtractBetween(diskText, index, "", ":", ":", true, true, out diskInfoIndex);
                                                                if (diskInfoIndex <= 0)
                                                                {
                                                                    break;
                                                                }
                                                                index = diskInfoIndex;

                                                                // Get filesize/usage
                                                                var filesize = TextParser.ExtractBetween(diskText, index, "", ":", ":", true, true, out diskInfoIndex);
                                                                if (diskInfoIndex <= 0)
                                                                {
                                                                    break;
                                                                }
                                                                index = diskInfoIndex;
                                                                // The fourth field of a partition row is stored as
                                                                // Size; the two fields before it were read only to
                                                                // advance the position.
                                                                partition.Size = filesize;


                                                                // Get filesystem type
                                                                var filesystem = TextParser.ExtractBetween(diskText, index, "", ":", ":", true, true, out diskInfoIndex);
                                                                if (diskInfoIndex <= 0)
                                                                {
                                                                    break;
                                                                }
                                                                index = diskInfoIndex;

                                                                partition.Filesystem = filesystem;
                                                                if (partition.Filesystem != null)
                                                                {
                                                                    // Filesystem text containing "swap" in any case,
                                                                    // such as "linux-swap(v1)", is reduced to "swap";
                                                                    // FormatDrive's exact lowercase comparison depends
                                                                    // on this to leave swap partitions alone.
                                                                    if (partition.Filesystem.ToLowerInvariant().Contains("swap"))
                                                                    {
                                                                        partition.Filesystem = "swap";
                                                                    }
                                                                }

                                                                // Get flags (in this area is were we know if it is a boot/root/legacy partition/disk)
                                                                TextParser.ExtractBetween(diskText, index, "", ":", ":", true, true, out diskInfoIndex);
                                                                if (diskInfoIndex <= 0)
                                                                {
                                                                    break;
                                                                }
                                                                index = diskInfoIndex;

                                                                // HasBootFlag is given the text from the current
                                                                // position onward, and any flag word found there
                                                                // marks this partition as boot.
                                                                if (HasBootFlag(diskText.Substring(diskInfoIndex)))
                                                                {
                                                                    partition.IsBoot = true;
                                                                }

                                                                // Get next partition path (if any)
                                                                partitionPath = TextParser.ExtractBetween(diskText, index, "", ";", ":", true, true, out diskInfoIndex);
                                                                // The next partition number is read after stepping
                                                                // over the semicolon that ends this row. When no row
                                                                // follows, the value is empty or the semicolon is
                                                                // missing, and either way the loop ends.
                                                                if (diskInfoIndex <= 0)
                                                                {
                                                                    break;
                                                                }
                                                                index = diskInfoIndex;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Log.f9y57Vlv7Ml(ex, "nvr896593");
                    }
                }
                // Try to get UUIDs
                Gardalor.Util.ProcessHelper.LaunchProgrammSilentlyAndReadOutput("blkid", "", 120000, out output);

                Log.VeK570Na9GU(string.Format("blkid {0} {1}", System.Environment.NewLine, output));
                // blkid output is read line by line, and each line naming a "/dev/" device gives
                // its UUID to the partition with exactly that name. Empty output skips this stage,
                // so no UUIDs are set.
                if (!string.IsNullOrEmpty(output))
                {
                    var blkIdOutputLines = output.Split('\n');

                    if (blkIdOutputLines != null)
                    {
                        foreach (var line in blkIdOutputLines)
                        {
                            try
                            {
                                // First we need to get the partition name.
                                var partitionIndex = 0;
                                var endIndex = line.IndexOf("/dev/", partitionIndex);
                                if (endIndex < 0)
                                {
                                    continue;
                                }

                                partitionIndex = endIndex;

                                // The device name runs from "/dev/" to the nearest colon or space,
                                // whichever comes first, so "/dev/sda1: UUID=..." yields
                                // "/dev/sda1"; readToEnd keeps a bare name that has neither.
                                var partitionName = TextParser.ExtractBetweenAny(line, partitionIndex, "", "", new string[] { ":", " " }, true, true, out endIndex);
                                if (endIndex <= 0 && !string.IsNullOrEmpty(partitionName))
                                {
                                    break;
                                }

                                partitionIndex = endIndex;

                                // If we find the partition. Lets get the uuid from this line.
                                // Search all disks to find partition that matches.
                                foreach (var d in drives)
                                {
                                    foreach (var b in d.Partitions)
                                    {
                                        if (b.Name == partitionName)
                                        {
                                            // The UUID is the text between the quotes that follow
                                            // the first "UUID" after the device name; a line with
                                            // no such value leaves the partition's Uuid unchanged.
                                            var uuid = TextParser.ExtractBetween(line, partitionIndex, "UUID", "\"", "\"", true, true, out endIndex);
                                            if (endIndex <= 0 || string.IsNullOrEmpty(uuid))
                                            {
                                                break;
                                            }
                                            b.Uuid = uuid;
                                            // This break leaves only the current drive's partition
                                            // loop; the outer loop still checks the remaining
                                            // drives.
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Log.f9y57Vlv7Ml(ex);
                            }
                        }
                    }
                }

                // Get Mount information
                Gardalor.Util.ProcessHelper.LaunchProgrammSilentlyAndReadOutput("df", "-k -P", 120000, out output);

                Log.VeK570Na9GU(string.Format("df -k -P", new object[0]));
                // df -k -P prints one line per filesystem; for a line whose device matches a known
                // partition, the last space-separated field becomes that partition's mount point.
                if (!string.IsNullOrEmpty(output))
                {
                    var dfOutputLines = output.Split('\n');

                    if (dfOutputLines != null)
                    {
                        foreach (var line in dfOutputLines)
                        {
                            try
                            {
                                // First we need to get the partition name.
                                var partitionIndex = 0;
                                var endIndex = line.IndexOf("/dev/", partitionIndex);
                                if (endIndex < 0)
                                {
                                    continue;
                                }

                                partitionIndex = endIndex;

                                // Unlike the blkid stage, only a space ends the device name here.
                                var partitionName = TextParser.ExtractBetween(line, partitionIndex, "", "", " ", true, true, out endIndex);
                                if (endIndex <= 0 && !string.IsNullOrEmpty(partitionName))
                                {
                                    break;
                                }

                                // If we find the partition. Lets get the mount point from this line.
                                // Search all disks to find partition that matches.
                                foreach (var d in drives)
                                {
                                    foreach (var b in d.Partitions)
                                    {
                                        if (b.Name == partitionName)
                                        {
                                            // Trailing spaces, tabs and newlines are removed first
                                            // so that the last space found sits before the final
                                            // field; "/dev/sda1 1000 200 800 20% /mnt/data" gives
                                            // "/mnt/data".
                                            var tmpStr = line.TrimEnd(new char[] { ' ', '\t', '\n' });
                                            var mountIndex = tmpStr.LastIndexOf(" ");

                                            if (mountIndex < 0)
                                            {
                                                break;
                                            }

                                            tmpStr = tmpStr.Substring(mountIndex + 1);

                                            // The first mount point recorded for a partition is
                                            // kept, so a device mounted in several places reports
                                            // only the one from the earliest df line.
                                            if (!string.IsNullOrEmpty(b.Mountpoint))
                                            {
                                                break;
                                            }
                                            b.Mountpoint = tmpStr;
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (System.Exception ex)
                            {
                                Log.f9y57Vlv7Ml(ex);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions outside the per-disk and per-line handlers land here, so GetDrives
                // does not throw and returns the drives gathered so far.
                Log.f9y57Vlv7Ml(ex, "nvr8657845");
            }
            return drives;
        }

        /// <summary>
        /// Format a drive.
        /// </summary>
        /// <param name="name">Name of drive to format.</param>
        public void FormatDrive(string name, CancellationToken cancellationToken)
        {
            // Takes a fresh inventory and refuses a missing or bootable disk. It then writes ext4
            // onto the disk's partitions, first creating one partition when there are none, mounts
            // data partitions and re-reads the inventory to confirm each non-swap partition of the
            // disk is mounted. Each failure surfaces as HardwareDiskDriveFormatException: those
            // raised here are rethrown unchanged, and any other exception is wrapped.
            try
            {
                Log.VeK570Na9GU("Disc Formatting: Beginning Disc Formatting");


                var storageDevices = GetDrives();

                Log.VeK570Na9GU("Disc formatting: Received disks info");

                bool isBootable = false;
                bool exists = false;
                // A single boot partition on any drive entry with this name marks the disk as
                // bootable; IsBoot comes from the parted flags read in GetDrives.
                foreach (var item in storageDevices)
                {
                    if (item.Name == name)
                    {
                        exists = true;
                        foreach (var partition in item.Partitions)
                        {
                            if (partition.IsBoot)
                            {
                                isBootable = true;
                            }
                        }
                    }
                }

                // GetDrives returns an empty list when its commands fail, so an attached disk can
                // still be reported here as non-existent.
                if (!exists)
                {
                    Log.VeK570Na9GU("Disk formatting: You can not format a non-existent disk " + name);
                    throw new Gardalor.PlatformDependent.HardwareDiskDrive.Exceptions.HardwareDiskDriveFormatException(string.Format("You can not format a non-existent disc: {0}", name));
                }

                if (isBootable)
                {
                    Log.VeK570Na9GU("Disc formatting: You can not format a disk that is bootable " + name);
                    throw new Gardalor.PlatformDependent.HardwareDiskDrive.Exceptions.HardwareDiskDriveFormatException(string.Format("You can not format a disk that is bootable: {0}", name));
                }

                // The name must match the fdisk name exactly. With no partitions, "/dev/sdb" gets
                // its new partition formatted as "/dev/sdb1" and "/dev/nvme0n1" as
                // "/dev/nvme0n1p1".
                foreach (var item in storageDevices)
                {
                    // find the item matching the passed in disc name
                    if (item.Name != name)
                    {
                        continue;
                    }

                    // An empty disk gets a new label and a single partition covering it. The new
                    // partition is assumed to be named disk plus "1", with a "p" before it when the
                    // disk name ends in a digit.
                    if (item.Partitions.Count == 0)
                    {
                        // Create a partition table. Choose its type depending on disk size.
                        CreatePartitionTable(item.Size, item.Name);

                        // Format the new partition
                        CreateFilesystem(string.Format("{0}{1}1", item.Name, char.IsDigit(item.Name[item.Name.Length - 1]) ? "p" : ""));
                    }
                    else
                    {
                        // Each partition that is not swap is unmounted if df reported a mount
                        // point and is then formatted as ext4 in place; the existing partition
                        // table is left unchanged.
                        foreach (var partition in item.Partitions)
                        {
                            // Leave swap partitions alone.
                            if (partition.Filesystem != null && partition.Filesystem.ToLower() == "swap")
                            {
                                continue;
                            }

                            if (!string.IsNullOrEmpty(partition.Mountpoint) && !string.IsNullOrEmpty(partition.Name))
                            {
                                // We need to remove any existing mounts.
                                Unmount(partition);
                            }

                            // Format each partition
                            CreateFilesystem(partition.Name);
                        }
                    }
                }

                // MountDataPartitions reads its own inventory, so the new UUIDs written by mkfs
                // are picked up through blkid; it mounts eligible partitions on every disk without
                // a boot partition, not only this one.
                MountDataPartitions();
                Log.VeK570Na9GU("Disk formatting: all discs mounted");

                var updatedDevices = GetDrives();
                Log.VeK570Na9GU("Disk formatting: received info on updated disks");

                // Every non-swap partition of the formatted disk must now have both a name and a
                // mount point; one without them fails the whole call, although the formatting has
                // already been done.
                foreach (var item in updatedDevices)
                {
                    if (item.Name == name)
                    {
                        foreach (var part in item.Partitions)
                        {
                            if (part.Filesystem != null && part.Filesystem.ToLowerInvariant().Contains("swap"))
                            {
                                continue;
                            }
                            if (string.IsNullOrEmpty(part.Mountpoint) || string.IsNullOrEmpty(part.Name))
                            {
                                Log.VeK570Na9GU("Disk formatting: failed to successfully mount the disk");

                                throw new Gardalor.PlatformDependent.HardwareDiskDrive.Exceptions.HardwareDiskDriveFormatException("Disk formatting: failed to successfully mount the disk");
                            }
                        }
                    }
                }
                Log.VeK570Na9GU("Disk formatting: managed to successfully mount the disk");
            }
            catch (Gardalor.PlatformDependent.HardwareDiskDrive.Exceptions.HardwareDiskDriveFormatException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                // The original exception is kept as the inner exception, and callers need to catch
                // only one exception type.
                throw new Gardalor.PlatformDependent.HardwareDiskDrive.Exceptions.HardwareDiskDriveFormatException("Failed to format the hard drive", ex);
            }
        }
        /// <summary>
        /// Writes an ext4 filesystem with "-m 0", which reserves no blocks for the root user; the
        /// success flag from the tool is only logged, never acted on here.
        /// </summary>
        private static void CreateFilesystem(string partitionName)
        {
            bool formatted = ProcessHelper.LaunchProgrammSilently("mkfs", string.Format("-t ext4 -m 0 {0}", partitionName), true, 600000);
            Log.VeK570Na9GU("Disc formatting: MKFS Status = " + formatted.ToString());
        }
        /// <summary>
        /// Writes a new disk label, then one primary partition spanning the disk. The label type
        /// follows the parsed size: "500GB" parses to 500 and gets msdos, "3TB" parses to 3072 and
        /// gets gpt, and an unparsable size such as "1000.2GB" yields -1 and also gets gpt.
        /// </summary>
        private static void CreatePartitionTable(string sizeWithUnit, string diskName)
        {
            long size;
            try
            {
                size = ParseSizeInGigabytes(sizeWithUnit);
            }
            catch (System.Exception ex)
            {
                Log.f9y57Vlv7Ml(ex, "fdsfddfodfo");
                size = -1;
            }

            Log.VeK570Na9GU("Disc formatting: Disc size (GB) " + size.ToString());

            // MBR is limited to 2 TB, use GPT above that
            bool result;
            // A size of -1 from a failed parse gets a gpt label, as the real size is unknown.
            // With a decimal "GB" figure, 2048 stays under the MBR limit.
            if (size >= 0 && size <= 2048) // Gb != GiB thusly size is always a bit smaller.
            {
                result = ProcessHelper.LaunchProgrammSilently("parted", string.Format("{0} --script -- mklabel msdos", diskName), true, 120000);
            }
            else
            {
                result = ProcessHelper.LaunchProgrammSilently("parted", string.Format("{0} --script -- mklabel gpt", diskName), true, 120000);
            }
            Log.VeK570Na9GU("Disc Formatting: MKLabel Status = " + result.ToString());

            // mkpart runs whatever status mklabel returned; "0% 100%" spans the whole disk, "-a
            // none" turns off parted's alignment and "-s" keeps parted from prompting.
            result = ProcessHelper.LaunchProgrammSilently("parted", string.Format("-s -a none {0} -- mkpart primary ext4 0% 100%", diskName), true, 600000);
            Log.VeK570Na9GU("Disc formatting: MKPart Status = " + result.ToString());
        }
        /// <summary>
        /// Turns a size string into whole gigabytes, accepting only integers with a GB or TB suffix
        /// in any case and counting 1 TB as 1024 GB. "  2tb " becomes 2048, while "1.5TB", "512MB",
        /// "GB" alone, and null or blank input all give -1.
        /// </summary>
        private static long ParseSizeInGigabytes(string sizeWithUnit)
        {
            // Unit: GB
            long size = -1;

            if (!string.IsNullOrEmpty(sizeWithUnit) && !string.IsNullOrEmpty(sizeWithUnit.Trim()))
            {
                sizeWithUnit = sizeWithUnit.ToUpperInvariant().Trim();

                // Only support G and T units
                if (sizeWithUnit.Length > 2 && sizeWithUnit[sizeWithUnit.Length - 1] == 'B')
                {
                    if (sizeWithUnit[sizeWithUnit.Length - 2] == 'G')
                    {
                        if (!long.TryParse(sizeWithUnit.Substring(0, sizeWithUnit.Length - 2), out size))
                        {
                            size = -1;
                        }
                    }
                    else if (sizeWithUnit[sizeWithUnit.Length - 2] == 'T')
                    {
                        if (!long.TryParse(sizeWithUnit.Substring(0, sizeWithUnit.Length - 2), out size))
                        {
                            size = -1;
                        }
                        else
                        {
                            size = size * 1024;
                        }
                    }
                }
            }

            return size;
        }
        /// <summary>
        /// Unmounts with -l, which detaches even a busy filesystem, and -f to force it; the result
        /// is logged but not checked.
        /// </summary>
        private static void Unmount(DrivePartition partition)
        {
            bool result = ProcessHelper.LaunchProgrammSilently("umount", string.Format("-l -f {0}", partition.Name), true, 120000);

            Log.VeK570Na9GU("Disk formatting: Unmounted logical disk " + partition.Name + " | status = " + result.ToString());
        }

        public DriveHardwareSmartInfo GetSmartInfo(string driveName)
        {
            return null;
        }

        /// <summary>
        /// Mount the data partitions of all disks without boot partitions.
        /// </summary>
        public void MountDataPartitions()
        {
            // Mounts each qualifying ext4 partition at "/mnt/" plus its UUID, creating the folder
            // first, and skips entirely any disk that has a boot partition. Exceptions are logged
            // and swallowed and mount's result is ignored, so a caller learns the outcome only by
            // reading the inventory again, as FormatDrive does.
            try
            {
                // Get all disks
                var disks = GetDrives();

                foreach (DriveHardware item in disks)
                {
                    if (!item.Partitions.Any((partition) => { return partition.IsBoot; }))
                    {
                        foreach (DrivePartition item2 in item.Partitions)
                        {
                            // The UUID goes into both a folder path and the mount arguments, so it
                            // must be non-empty and consist only of hex digits and hyphens;
                            // Filesystem must equal "ext4" exactly, case included.
                            if (!item2.IsBoot && !string.IsNullOrEmpty(item2.Uuid) && IsPlainUuid(item2.Uuid) && item2.Filesystem == "ext4")
                            {
                                // Create Mount Folder.
                                string mountpoint = "/mnt/" + item2.Uuid;
                                Log.VeK570Na9GU(string.Format("Mounted section: {0}", mountpoint));
                                if (!System.IO.Directory.Exists(mountpoint))
                                {
                                    System.IO.Directory.CreateDirectory(mountpoint);
                                }

                                // Mount the drive.
                                string mountArgs = string.Format("{0} /mnt/{1} -t ext4 -o noatime", item2.Name, item2.Uuid);

                                ProcessHelper.LaunchProgrammSilently("mount", mountArgs, true, 120000);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Log.f9y57Vlv7Ml(ex, "nvr9769238");
            }
        }

        /// <summary>
        /// True when every character is a hex digit in either case or a hyphen, as in a standard
        /// 8-4-4-4-12 UUID; an empty string also passes, which is why the caller checks for empty
        /// first.
        /// </summary>
        private static bool IsPlainUuid(string uuid)
        {
            return uuid.All(c => Uri.IsHexDigit(c) || c == '-');
        }

        /// <summary>
        /// Case-insensitive substring search of the given text for each BootFlags word; it returns
        /// true at the first word found and false when none occurs.
        /// </summary>
        private static bool HasBootFlag(string text)
        {
            foreach (var item in BootFlags)
            {
                if (text.Contains(item, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }

    #region Helper Namespace


    /// <summary>
    /// Helper class for quickly parsing ASCII strings and marins.
    /// </summary>
    [Obsolete("Need to refuse Regex")]
    internal static class TextParser
    {
        /// <summary>
        /// Get properly parsed string based on passed on sets of string.
        /// </summary>
        /// <param name="parentString">The string to parse.</param> 
        /// <param name="startingIndex">Starting seach index.</param>
        /// <param name="stringAfter">cdefines where the parsed string should be after.</param>
        /// <param name="stringBefore">cdefines where the parsed string should be before.</param>
        /// <param name="searchStrings">The strings to parse up to; the nearest one ends the value.</param>
        /// <param name="readToEnd">If true and no end string is found, the value runs to the end of the string.</param>
        /// <param name="trim">If true will remove leading and trailing white space.</param>
        /// <param name="nextStartIndex">The return value, where the next index will be.</param>
        /// <returns>ParsedString</returns>
        public static string ExtractBetweenAny(string parentString, int startingIndex, string stringAfter, string stringBefore, string[] searchStrings, bool readToEnd, bool trim, out int nextStartIndex)
        {
            // Scanning runs in three steps from startingIndex: find stringAfter and move past it,
            // find stringBefore and move past it, then take the text up to the nearest search
            // string. nextStartIndex is set to the terminator itself, not past it, so callers
            // continue by passing the same terminator as the next stringBefore; it stays -1 when
            // nothing usable is found.
            nextStartIndex = -1;
            try
            {
                int searchStartIndex = startingIndex;

                int sIndex = startingIndex;


                // find the starting keyword if any
                if (!string.IsNullOrEmpty(stringAfter))
                {
                    sIndex = parentString.IndexOf(stringAfter, searchStartIndex);
                }

                if (sIndex < 0)
                { // No value after
                    return string.Empty;
                }
                // An empty stringAfter has length zero, so scanning simply continues from
                // startingIndex; a null stringAfter throws here and the catch below returns an
                // empty string.
                searchStartIndex = sIndex + stringAfter.Length;

                // This is the string before the value if any
                if (!string.IsNullOrEmpty(stringBefore))
                {
                    sIndex = parentString.IndexOf(stringBefore, searchStartIndex);

                    if (sIndex < 0)
                    { // No value after
                        return string.Empty;
                    }
                    searchStartIndex = sIndex + stringBefore.Length;
                }

                // find the end of the string
                int? endIndex = null;


                // search for all strings
                foreach (var item in searchStrings)
                {
                    // Each search string is looked up separately and the smallest index wins; with
                    // ":" and " " on "/dev/sda1: UUID", the colon at index 9 ends the value ahead
                    // of the space at index 10.
                    int itemIndex = parentString.IndexOf(item, searchStartIndex);
                    if (itemIndex >= 0)
                    {
                        if (!endIndex.HasValue || endIndex.Value > itemIndex)
                        {
                            endIndex = itemIndex;
                        }
                    }
                }

                // need to ge the size
                string parsedString = string.Empty;
                // With no terminator, readToEnd decides: true returns the rest of the string and
                // points nextStartIndex at its last character, while false returns an empty string
                // and leaves nextStartIndex at -1.
                if (!endIndex.HasValue)
                {
                    if (readToEnd == true)
                    {
                        parsedString = parentString.Substring(searchStartIndex);
                        nextStartIndex = parentString.Length - 1;
                    }
                    else
                    {
                        parsedString = string.Empty;
                    }
                }
                else
                {
                    parsedString = parentString.Substring(searchStartIndex, endIndex.Value - searchStartIndex);

                    nextStartIndex = endIndex.Value;
                }

                if (trim == true)
                {
                    parsedString = parsedString.TrimStart().TrimEnd();
                }
                return parsedString;
            }
            catch (System.Exception ex)
            {
                // Any exception, such as an out-of-range startingIndex or a null argument, is
                // logged and becomes an empty string with nextStartIndex at -1.
                m7PtxAxH3O98Jrwsbct.AppLog.ExmRWlpQOA(ex, "Error in parcation values in the string.");
            }
            return string.Empty;
        }

        /// <summary>
        /// Get properly parsed string based on passed on sets of string.
        /// </summary>
        /// <param name="parentString">The string to parse.</param> 
        /// <param name="startingIndex">Starting seach index.</param>
        /// <param name="stringAfter">cdefines where the parsed string should be after.</param>
        /// <param name="stringBefore">cdefines where the parsed string should be before.</param>
        /// <param name="searchString">The string to parse up to.</param>
        /// <param name="readToEnd">If true and the end string is not found, the value runs to the end of the string.</param>
        /// <param name="trim">If true will remove leading and trailing white space.</param>
        /// <param name="nextStartIndex">The return value, where the next index will be.</param>
        /// <returns>ParsedString</returns>
        public static string ExtractBetween(string parentString, int startingIndex, string stringAfter, string stringBefore, string searchString, bool readToEnd, bool trim, out int nextStartIndex)
        {
            // Wraps searchString in a one-element array so that both forms share the same scanning
            // and index rules.
            return ExtractBetweenAny(parentString, startingIndex, stringAfter, stringBefore, new string[] { searchString }, readToEnd, trim, out nextStartIndex);
        }
    }

    /// <summary>
    /// Immutable name/value pair.
    /// </summary>
    public class NameValuePair
    {
        /// <summary>
        /// Both fields are set once in the constructor and exposed only through the Name and Value
        /// methods, so an instance does not change after construction.
        /// </summary>
        private readonly string name;
        private readonly string value;

        public NameValuePair(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name()
        {
            return name;
        }
        public string Value()
        {
            return value;
        }
    }
    /// <summary>
    /// Mutable holder for one volume's device numbers, sector range, path, name and identifier;
    /// each field has a getter and setter method pair, and the constructor assigns every field
    /// through the setters.
    /// </summary>
    class VolumeRecord
    {
        private int majorNumber;
        private int minorNumber;
        private int startSector;
        private int endSector;
        private string devicePath;
        private string deviceName;
        private System.Guid uniqueId;

        public VolumeRecord(int majorNumber, int minorNumber, int startSector, int endSector, string devicePath, string deviceName, System.Guid uniqueId)
        {
            SetMajorNumber(majorNumber);
            SetMinorNumber(minorNumber);
            SetStartSector(startSector);
            SetEndSector(endSector);
            SetDevicePath(devicePath);
            SetDeviceName(deviceName);
            SetUniqueId(uniqueId);
        }

        public int MajorNumber()
        {
            return majorNumber;
        }
        public void SetMajorNumber(int value)
        {
            majorNumber = value;
        }

        public int MinorNumber()
        {
            return minorNumber;
        }
        public void SetMinorNumber(int value)
        {
            minorNumber = value;
        }

        public int StartSector()
        {
            return startSector;
        }
        public void SetStartSector(int value)
        {
            startSector = value;
        }

        public int EndSector()
        {
            return endSector;
        }
        public void SetEndSector(int value)
        {
            endSector = value;
        }

        public string DevicePath()
        {
            return devicePath;
        }
        public void SetDevicePath(string value)
        {
            devicePath = value;
        }

        public string DeviceName()
        {
            return deviceName;
        }
        public void SetDeviceName(string value)
        {
            deviceName = value;
        }

        public System.Guid UniqueId()
        {
            return uniqueId;
        }
        public void SetUniqueId(System.Guid value)
        {
            uniqueId = value;
        }
        /// <summary>
        /// Complete means neither DevicePath nor DeviceName equals the empty string; the device
        /// numbers and sector range play no part.
        /// </summary>
        public bool IsComplete()
        {
            return DevicePath() != string.Empty && DeviceName() != string.Empty;
        }
        /// <summary>
        /// True for any identifier other than Guid.Empty.
        /// </summary>
        public bool HasUniqueId()
        {
            return UniqueId() != System.Guid.Empty;
        }
    }
    #endregion
}
