/*
 * Keeps a local copy of plan images for each group in line with a list of plans. Each image is a
 * file named by its image Guid, stored under the plans directory in a folder named by the group
 * Guid. Saving downloads from the config service only the images that have no local file and that
 * the server reports as existing. Deleting removes files whose Guid matches no plan in the list,
 * and per-image errors are logged so the loop can continue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
    public class PlanImageSynchronizer : IPlanImageStore, IArchiveServerLocator
    {
        private readonly IConfigServiceFactory allConfigProvider;

        public PlanImageSynchronizer(IConfigServiceFactory allConfigProvider)
        {
            this.allConfigProvider = allConfigProvider;
        }

        public void SaveNewPlanImages(List<Plan> plans, Guid groupId, string remoteServerUrl, AuthInfo authInfo)
        {
            try
            {
                if (plans == null)
                {
                    return;
                }

                // Only plans without a local file are requested.
                var remoteImageIds = plans
                    .Where(gm => !ExistsLocalPlanFile(gm, groupId)).Select(gm => gm.ImageId).ToList();
                // The server is never contacted when every plan already has a local file.
                if (!remoteImageIds.Any())
                {
                    return;
                }

                var serverUrls = new ServerUrls(remoteServerUrl);
                var remoteProvider = this.allConfigProvider.GetSingleUserConfigProvider(serverUrls, authInfo);
                // Example: for ids A, B and C, where A is already on disk and the server reports C
                // as absent, only B is downloaded.
                var absentImageIds = remoteProvider.GetNonExistedPlans(remoteImageIds);

                foreach (var id in remoteImageIds.Except(absentImageIds))
                {
                    try
                    {
                        var file = remoteProvider.GetPlan(id);
                        if (file == null)
                        {
                            continue;
                        }

                        FileHelper.WriteAllBytes(GetFilePath(groupId, id), file);
                    }
                    catch (Exception exc)
                    {
                        // A failure on one image is logged, and the remaining images are still
                        // tried.
                        ErrorLogger.LogExc(exc, "Could not consider and save a plan on the client");
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures while building the list or contacting the server are logged and not
                // rethrown.
                ErrorLogger.LogExc(exc, "Error occurred during plans' images loading");
            }
        }

        /// <summary>
        /// Only files directly in the group folder are checked, and a missing folder means there is
        /// nothing to delete; errors from listing the folder itself are not caught here.
        /// </summary>
        public void DeleteOrphanedPlanImages(List<Plan> plans, Guid groupId)
        {
            var groupDirectory = GetDirectoryForGroup(groupId);
            if (!Directory.Exists(groupDirectory))
            {
                return;
            }

            var files = Directory.GetFiles(groupDirectory);
            foreach (var fullPath in files)
            {
                try
                {
                    Guid planImageId;
                    // Names written by GetFilePath parse back as Guids; any other file is kept and
                    // logged as a warning.
                    if (!Guid.TryParse(Path.GetFileName(fullPath), out planImageId))
                    {
                        ErrorLogger.LogWarning("Wrong file in folder with plan images: " + fullPath);
                        continue;
                    }

                    var plansIndex = PlansCommonProcessor.GetPlansIndexByImageId(planImageId, plans);
                    if (plansIndex < 0) //This plan is absent in the exists list of plans
                    {
                        FileHelper.DeleteFile(fullPath);
                    }
                }
                catch (Exception exc)
                {
                    ErrorLogger.LogExc(exc, "Error occurred during deleting plans");
                }
            }
        }

        private string GetDirectoryForGroup(Guid groupId)
        {
            return Path.Combine(AppPaths.GetPlansDirectory(), groupId.ToString());
        }

        private string GetFilePath(Guid groupId, Guid planId)
        {
            return Path.Combine(GetDirectoryForGroup(groupId), planId.ToString());
        }

        private bool ExistsLocalPlanFile(Plan plan, Guid groupId)
        {
            return FileHelper.FileExists(GetFilePath(groupId, plan.ImageId));
        }
    }
}
