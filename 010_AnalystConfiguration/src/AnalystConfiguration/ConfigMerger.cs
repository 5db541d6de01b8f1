/*
 * Merges a source configuration into a target configuration in place, keeping the target's entry
 * whenever both hold an item with the same Id or key. The only exception is a channel binding
 * whose key is already present, which aborts the merge with a ConfigStorageException. MergeConfigs
 * adds the servers and then the channels, and the other public methods each merge one kind of
 * item. MergeChannels also changes the source, because it deletes the source's security objects
 * that have no channels before copying. The small nested classes hold the values that the lambdas
 * in these methods compare against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
	internal static class ConfigMerger
	{
		/// <summary>
		/// Runs every source server through MergeServer first and only then merges the channel
		/// configuration and bindings, so a failure on a duplicate channel comes after the servers
		/// have already been added to the target.
		/// </summary>
		public static void MergeConfigs(CommonConfig target, CommonConfig source, User user)
		{
			foreach (SecServer server in source.Servers)
			{
				ConfigMerger.MergeServer(target, server, user);
			}
			ConfigMerger.MergeChannels(target, source);
		}

		/// <summary>
		/// When the target has no plans, every source plan is copied as is. Otherwise the first
		/// source plan, index 0, is treated as the source root and never copied.
		/// </summary>
		public static void MergePlans(CommonConfig target, CommonConfig source)
		{
			if (target.Plans.Count == 0)
			{
				foreach (Plan plan in source.Plans)
				{
					target.Plans.Add(plan);
				}
				return;
			}
			// Example: the source holds [R, A (parent R), B (parent A)] and the target holds [T].
			// A gets T as its parent and is added to T's Children, while B is added with its
			// parent unchanged. A plan whose Id is already in the target is skipped.
			for (int i = 1; i < source.Plans.Count; i++)
			{
				ConfigMerger.PlanMatchContext planMatchContext = new ConfigMerger.PlanMatchContext();
				planMatchContext.Plan = source.Plans[i];
				if (!target.Plans.Any((Plan plan) => plan.Id.Equals(planMatchContext.Plan.Id)))
				{
					if (planMatchContext.Plan.Parent == source.Plans[0].Id)
					{
						// The plan object taken from the source list has its Parent overwritten
						// here, so it now points at the target root instead of the source root.
						planMatchContext.Plan.Parent = target.Plans[0].Id;
						target.Plans[0].Children.Add(planMatchContext.Plan.Id);
					}
					target.Plans.Add(planMatchContext.Plan);
				}
			}
		}

		/// <summary>
		/// Both category collections are cast to List at runtime, so they must actually be List
		/// instances or the cast throws. A category is appended only when no target category has
		/// the same Id.
		/// </summary>
		public static void MergeArchiveMarkCategories(CommonConfig target, CommonConfig source)
		{
			using (List<ArchiveMarkCategory>.Enumerator enumerator = ((List<ArchiveMarkCategory>)source.ArchiveMarkCategories).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ConfigMerger.ArchiveMarkCategoryMatchContext categoryMatchContext = new ConfigMerger.ArchiveMarkCategoryMatchContext();
					categoryMatchContext.Category = enumerator.Current;
					if (!target.ArchiveMarkCategories.Any((ArchiveMarkCategory mark) => mark.Id == categoryMatchContext.Category.Id))
					{
						((List<ArchiveMarkCategory>)target.ArchiveMarkCategories).Add(categoryMatchContext.Category);
					}
				}
			}
		}

		/// <summary>
		/// The target keeps its own value for any Guid key that is already present. For a new key,
		/// the reference to the source's byte array is stored, not a copy of it.
		/// </summary>
		public static void MergePluginSettings(CommonConfig target, CommonConfig source)
		{
			using (Dictionary<Guid, byte[]>.Enumerator enumerator = source.PluginSettings.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<Guid, byte[]> keyValuePair = enumerator.Current;
					if (!target.PluginSettings.ContainsKey(keyValuePair.Key))
					{
						target.PluginSettings.Add(keyValuePair.Key, keyValuePair.Value);
					}
				}
			}
		}

		/// <summary>
		/// A source map whose Id is not yet in the target is added through AddMap rather than
		/// inserted into the collection directly.
		/// </summary>
		public static void MergeSecMaps(CommonConfig target, CommonConfig source)
		{
			using (IEnumerator<SecMap> enumerator = source.SecMaps.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ConfigMerger.SecMapMatchContext secMapMatchContext = new ConfigMerger.SecMapMatchContext();
					secMapMatchContext.Map = enumerator.Current;
					if (!target.SecMaps.Any((SecMap secMap) => secMap.Id == secMapMatchContext.Map.Id))
					{
						target.AddMap(secMapMatchContext.Map);
					}
				}
			}
		}

		/// <summary>
		/// Adds each switcher whose Id is not already in the target, using AddMapSwitcher.
		/// </summary>
		public static void MergeSecMapsSwitchers(CommonConfig target, CommonConfig source)
		{
			using (IEnumerator<SecMapsSwitcher> enumerator = source.SecMapsSwitchers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ConfigMerger.SecMapsSwitcherMatchContext switcherMatchContext = new ConfigMerger.SecMapsSwitcherMatchContext();
					switcherMatchContext.Switcher = enumerator.Current;
					if (!target.SecMapsSwitchers.Any((SecMapsSwitcher secMapSwitcher) => secMapSwitcher.Id == switcherMatchContext.Switcher.Id))
					{
						target.AddMapSwitcher(switcherMatchContext.Switcher);
					}
				}
			}
		}

		/// <summary>
		/// Empties the source of security objects with no channels, attaches the rest under the
		/// target's root security object, and then copies the channel bindings over. Each incoming
		/// binding ends up forbidden to every target user group that cannot configure.
		/// </summary>
		private static void MergeChannels(this CommonConfig target, CommonConfig source)
		{
			ConfigMerger.ForbiddenGroupsContext forbiddenGroupsContext = new ConfigMerger.ForbiddenGroupsContext();
			// The Ids are gathered into a list first so that RemoveSecObject does not change
			// SecObjects while the query is still enumerating it.
			List<Guid> list = (from secObject in source.ChannelsConfig.SecObjects
			where secObject.ChannelsCount == 0
			select secObject.Id).ToList<Guid>();
			foreach (Guid secObjId in list)
			{
				source.ChannelsConfig.RemoveSecObject(secObjId);
			}
			target.ChannelsConfig.AddChannelsConfig(target.ChannelsConfig.RootSecObject, source.ChannelsConfig, null);
			// This snapshot of the target's groups is taken before the binding loop and is what
			// the ForbiddenGroupsContext filters check against.
			forbiddenGroupsContext.UserGroups = target.UserGroups.ToList<UserGroup>();
			using (Dictionary<Guid, ChannelBindings>.Enumerator enumerator = source.ChannelsBindings.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ConfigMerger.ChannelBindingMatchContext channelBindingMatchContext = new ConfigMerger.ChannelBindingMatchContext();
					channelBindingMatchContext.ChannelBinding = enumerator.Current;
					// Duplicate channel keys are not merged: the first one found is logged and
					// throws, and bindings added before it remain in the target.
					if (!target.ChannelsBindings.ContainsKey(channelBindingMatchContext.ChannelBinding.Key))
					{
						target.ChannelsBindings.Add(channelBindingMatchContext.ChannelBinding.Key, channelBindingMatchContext.ChannelBinding.Value);
					}
					else
					{
						string message = string.Format("Fail merge two configs: configuration already has channel; Id: {0}", channelBindingMatchContext.ChannelBinding.Key);
						StorageLoggers.MainLogger().Information(message);
						throw new ConfigStorageException(message);
					}
					// Selects the target groups that have CanConfigure false. Each of the next
					// three lists keeps only those groups that the binding does not already forbid
					// for that kind of access, so the AddRange calls add no group twice to any
					// list.
					List<UserGroup> source1 = (from g in target.UserGroups
					where !g.CanConfigure
					select g).ToList<UserGroup>();
					List<UserGroup> source2 = (from g in source1
					where channelBindingMatchContext.ChannelBinding.Value.ForbiddenGroupsArchive.All((UserGroup a) => a.Id != g.Id)
					select g).ToList<UserGroup>();
					List<UserGroup> source3 = (from g in source1
					where channelBindingMatchContext.ChannelBinding.Value.ForbiddenGroupsRT.All((UserGroup a) => a.Id != g.Id)
					select g).ToList<UserGroup>();
					List<UserGroup> source4 = (from g in source1
					where channelBindingMatchContext.ChannelBinding.Value.ForbiddenGroupsConfigure.All((UserGroup a) => a.Id != g.Id)
					select g).ToList<UserGroup>();
					target.ChannelsBindings[channelBindingMatchContext.ChannelBinding.Key].ForbiddenGroupsArchive.AddRange(source2);
					target.ChannelsBindings[channelBindingMatchContext.ChannelBinding.Key].ForbiddenGroupsRT.AddRange(source3);
					target.ChannelsBindings[channelBindingMatchContext.ChannelBinding.Key].ForbiddenGroupsConfigure.AddRange(source4);
				}
			}
			// Walks every target binding, including the ones added above, and gathers the
			// forbidden group Ids from all three access kinds that match no group in the snapshot.
			foreach (KeyValuePair<Guid, ChannelBindings> keyValuePair in target.ChannelsBindings)
			{
				List<Guid> source5 = keyValuePair.Value.GetAllForbiddenArchiveGroups().Where(forbiddenGroupsContext.IsNotInArchiveGroups).ToList<Guid>();
				source5.AddRange(keyValuePair.Value.GetAllForbiddenRealTimeGroups().Where(forbiddenGroupsContext.IsNotInRealTimeGroups));
				source5.AddRange(keyValuePair.Value.GetAllForbiddenConfigureGroups().Where(forbiddenGroupsContext.IsNotInConfigureGroups));
				using (List<Guid>.Enumerator enumerator3 = source5.GetEnumerator())
				{
					while (enumerator3.MoveNext())
					{
						ConfigMerger.GroupIdMatcher groupIdMatcher = new ConfigMerger.GroupIdMatcher();
						groupIdMatcher.GroupId = enumerator3.Current;
						UserGroup userGroup = forbiddenGroupsContext.UserGroups.FirstOrDefault((UserGroup a) => a.Id == groupIdMatcher.GroupId);
						if (userGroup != null)
						{
							keyValuePair.Value.AllowRealTimeForGroup(userGroup);
							keyValuePair.Value.AllowArchiveForGroup(userGroup);
							keyValuePair.Value.AllowConfigureForGroup(userGroup);
						}
					}
				}
			}
		}

		/// <summary>
		/// A server whose Id is already in the target is ignored. Otherwise it is added with the Id
		/// of the merging user's group, and it is put into monitoring only when monitoring of new
		/// servers is turned on.
		/// </summary>
		private static void MergeServer(this CommonConfig target, SecServer server, User user)
		{
			ConfigMerger.ServerIdMatcher serverIdMatcher = new ConfigMerger.ServerIdMatcher();
			serverIdMatcher.ServerId = server.Id;
			if (target.Servers.Any((SecServer secServer2) => secServer2.Id == serverIdMatcher.ServerId))
			{
				return;
			}
			target.AddServerAndForbidForOtherJuniorAdmins(user.Group.Id, server);
			if (target.MonitoringInfo.MonitoringNewServerEnabled)
			{
				target.MonitoringInfo.ServerForMonitoring.Add(serverIdMatcher.ServerId);
			}
		}

		/// <summary>
		/// Holds the source plan that the Id comparison lambda in MergePlans matches against.
		/// </summary>
		private sealed class PlanMatchContext
		{
			internal bool MatchesPlanId(Plan plan)
			{
				return plan.Id.Equals(this.Plan.Id);
			}

			public Plan Plan;
		}

		/// <summary>
		/// Holds the source category that MergeArchiveMarkCategories checks for in the target.
		/// </summary>
		private sealed class ArchiveMarkCategoryMatchContext
		{
			internal bool MatchesCategoryId(ArchiveMarkCategory mark)
			{
				return mark.Id == this.Category.Id;
			}

			public ArchiveMarkCategory Category;
		}

		/// <summary>
		/// Holds the source map that MergeSecMaps looks for by Id.
		/// </summary>
		private sealed class SecMapMatchContext
		{
			internal bool MatchesMapId(SecMap secMap)
			{
				return secMap.Id == this.Map.Id;
			}

			public SecMap Map;
		}

		/// <summary>
		/// Holds the source switcher that MergeSecMapsSwitchers looks for by Id.
		/// </summary>
		private sealed class SecMapsSwitcherMatchContext
		{
			internal bool MatchesSwitcherId(SecMapsSwitcher secMapSwitcher)
			{
				return secMapSwitcher.Id == this.Switcher.Id;
			}

			public SecMapsSwitcher Switcher;
		}

		/// <summary>
		/// Holds the snapshot of target user groups. Each filter method returns true when a group
		/// Id matches none of the groups in that snapshot.
		/// </summary>
		private sealed class ForbiddenGroupsContext
		{
			internal bool IsNotInArchiveGroups(Guid gr)
			{
				ConfigMerger.ArchiveGuidFilter archiveGuidFilter = new ConfigMerger.ArchiveGuidFilter();
				archiveGuidFilter.Id = gr;
				return this.UserGroups.All((UserGroup g) => g.Id != archiveGuidFilter.Id);
			}

			internal bool IsNotInRealTimeGroups(Guid gr)
			{
				ConfigMerger.RealTimeGuidFilter realTimeGuidFilter = new ConfigMerger.RealTimeGuidFilter();
				realTimeGuidFilter.Id = gr;
				return this.UserGroups.All((UserGroup g) => g.Id != realTimeGuidFilter.Id);
			}

			internal bool IsNotInConfigureGroups(Guid gr)
			{
				ConfigMerger.ConfigureGuidFilter configureGuidFilter = new ConfigMerger.ConfigureGuidFilter();
				configureGuidFilter.Id = gr;
				return this.UserGroups.All((UserGroup g) => g.Id != configureGuidFilter.Id);
			}

			/// <summary>
			/// Set once in MergeChannels before the binding loop, and read by the three filters and
			/// by the group lookup.
			/// </summary>
			public List<UserGroup> UserGroups;
		}

		/// <summary>
		/// Holds the binding currently being copied in MergeChannels, so that its forbidden lists
		/// can be checked per group.
		/// </summary>
		private sealed class ChannelBindingMatchContext
		{
			internal bool IsNotForbiddenArchive(UserGroup g)
			{
				return this.ChannelBinding.Value.ForbiddenGroupsArchive.All((UserGroup a) => a.Id != g.Id);
			}

			internal bool IsNotForbiddenRealTime(UserGroup g)
			{
				return this.ChannelBinding.Value.ForbiddenGroupsRT.All((UserGroup a) => a.Id != g.Id);
			}

			internal bool IsNotForbiddenConfigure(UserGroup g)
			{
				return this.ChannelBinding.Value.ForbiddenGroupsConfigure.All((UserGroup a) => a.Id != g.Id);
			}

			public KeyValuePair<Guid, ChannelBindings> ChannelBinding;
		}

		private sealed class ArchiveGroupFilter
		{
			internal bool HasOtherArchiveGroupId(UserGroup a)
			{
				return a.Id != this.Group.Id;
			}

			public UserGroup Group;
		}

		private sealed class RealTimeGroupFilter
		{
			internal bool HasOtherRealTimeGroupId(UserGroup a)
			{
				return a.Id != this.Group.Id;
			}

			public UserGroup Group;
		}

		private sealed class ConfigureGroupFilter
		{
			internal bool HasOtherConfigureGroupId(UserGroup a)
			{
				return a.Id != this.Group.Id;
			}

			public UserGroup Group;
		}

		/// <summary>
		/// Holds the group Id that IsNotInArchiveGroups compares against.
		/// </summary>
		private sealed class ArchiveGuidFilter
		{
			internal bool HasOtherArchiveId(UserGroup a)
			{
				return a.Id != this.Id;
			}

			public Guid Id;
		}

		/// <summary>
		/// Holds the group Id that IsNotInRealTimeGroups compares against.
		/// </summary>
		private sealed class RealTimeGuidFilter
		{
			internal bool HasOtherRealTimeId(UserGroup a)
			{
				return a.Id != this.Id;
			}

			public Guid Id;
		}

		/// <summary>
		/// Holds the group Id that IsNotInConfigureGroups compares against.
		/// </summary>
		private sealed class ConfigureGuidFilter
		{
			internal bool HasOtherConfigureId(UserGroup a)
			{
				return a.Id != this.Id;
			}

			public Guid Id;
		}

		/// <summary>
		/// Holds the forbidden group Id that MergeChannels looks up in the snapshot of target
		/// groups.
		/// </summary>
		private sealed class GroupIdMatcher
		{
			internal bool MatchesGroupId(UserGroup a)
			{
				return a.Id == this.GroupId;
			}

			public Guid GroupId;
		}

		/// <summary>
		/// Holds the Id of the incoming server, checked against the target's servers in
		/// MergeServer.
		/// </summary>
		private sealed class ServerIdMatcher
		{
			internal bool HasServerId(SecServer secServer2)
			{
				return secServer2.Id == this.ServerId;
			}

			public Guid ServerId;
		}
	}
}
