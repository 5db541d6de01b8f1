/*
 * Saves new plan images to a folder and deletes those no longer matching the given plans.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using DeviceTypes;

namespace App.Archiving;

public interface IPlanImageStore : IArchiveServerLocator
{
	void SaveNewPlanImages(List<Plan> plans, Guid plansFolderGuid, string folderPath, AuthInfo authInfo);

	void DeleteOrphanedPlanImages(List<Plan> plans, Guid plansFolderGuid);
}
