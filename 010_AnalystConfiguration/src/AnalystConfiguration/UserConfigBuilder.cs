/*
 * Produces the config to apply for one user from a deep copy of the config that user sent, pulling
 * in server-owned parts: revision fields, server names, monitoring and archive settings, channel
 * bindings and archive mark categories. Channels, GIS objects, maps and map switchers are
 * reconciled against the server config using the user's group rights and restricted view. Build
 * runs these steps in a fixed order. MergeChannels trims the received config in place, and later
 * steps read that trimmed object.
 */
using Gardalor.Config;
using Gardalor.Gis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalystConfiguration
{
	internal class UserConfigBuilder
	{
		public UserConfigBuilder(User user, CommonConfig receivedAppliedConfig, CommonConfig serverConfig)
		{
			if (user == null)
			{
				throw new ArgumentNullException("applyingConfigUser");
			}
			if (receivedAppliedConfig == null)
			{
				throw new ArgumentNullException("fullConfig");
			}
			if (serverConfig == null)
			{
				throw new ArgumentNullException("usersConfig");
			}
			this.user = user;
			this.receivedAppliedConfig = receivedAppliedConfig;
			this.serverConfig = serverConfig;
		}

		public CommonConfig Build()
		{
			// The merge steps write to this copy, but MergeChannels still alters
			// receivedAppliedConfig itself.
			CommonConfig tmpConfigToApply = this.receivedAppliedConfig.GetDeepCopy();
			// Revision fields and timestamp come from the server, so the result carries the
			// server's current revision rather than the sender's.
			tmpConfigToApply.RevId = this.serverConfig.RevId;
			tmpConfigToApply.RevNum = this.serverConfig.RevNum;
			tmpConfigToApply.PrevRevId = this.serverConfig.PrevRevId;
			tmpConfigToApply.TimeStamp = this.serverConfig.TimeStamp;
			// Servers present in both configs are matched by Id and get the server's name; servers
			// only on the server side are not added, and servers only in the copy keep their
			// names.
			foreach (SecServer serv in this.serverConfig.Servers)
			{
				SecServer secServer = tmpConfigToApply.Servers.FirstOrDefault((SecServer server) => server.Id == serv.Id);
				if (secServer != null)
				{
					secServer.Name = serv.Name;
				}
			}
			// Taken wholesale from the server, replacing what the user sent.
			tmpConfigToApply.MonitoringInfo = this.serverConfig.MonitoringInfo;
			tmpConfigToApply.ArchiveServiceSettings = this.serverConfig.ArchiveServiceSettings;
			// Order matters: MergeChannels removes channels from receivedAppliedConfig, and
			// MergeGisObjects then reads the configurable channel list from that trimmed object.
			this.MergeChannels(this.receivedAppliedConfig, this.serverConfig, tmpConfigToApply);
			this.MergeMaps(this.receivedAppliedConfig, this.serverConfig, tmpConfigToApply);
			this.CopyArchiveMarkCategories(this.serverConfig, tmpConfigToApply);
			this.MergeGisObjects(this.receivedAppliedConfig, this.serverConfig, tmpConfigToApply);
			return tmpConfigToApply;
		}

		private void MergeGisObjects(CommonConfig receivedAppliedConfig, CommonConfig serverConfig, CommonConfig tmpConfigToApply)
		{
			// Without GIS access the copy keeps the GIS objects the user sent.
			if (!this.user.Group.CanAccessGis)
			{
				return;
			}
			List<BaseObject> list = new List<BaseObject>();
			// Server objects are kept as they are; only received objects whose Id the server lacks
			// are considered below.
			list.AddRange(serverConfig.GisConfig.GisPlan.Objects);
			// Holds the channels the user may configure, read from the received config after
			// MergeChannels trimmed it.
			List<SecChannel> allowedToReadChannelsForUser = receivedAppliedConfig.GetAllowedToConfigureChannelsForUser(this.user);
			foreach (BaseObject baseObject in receivedAppliedConfig.GisConfig.GisPlan.Objects)
			{
				if (!list.Any((BaseObject obj) => obj.Id == baseObject.Id))
				{
					// A new camera or IO object is kept only when its channel is not one the user
					// may configure; e.g. a new camera on channel X is dropped if X is in that
					// list. New objects of any other type are dropped.
					CameraObject cameraObject = baseObject as CameraObject;
					if (cameraObject != null)
					{
						if (!allowedToReadChannelsForUser.Any((SecChannel channel) => channel.Id == cameraObject.ChannelId))
						{
							list.Add(baseObject);
						}
					}
					else
					{
						IoObject ioObject = baseObject as IoObject;
						if (ioObject != null && !allowedToReadChannelsForUser.Any((SecChannel channel) => channel.Id == ioObject.ChannelId))
						{
							list.Add(baseObject);
						}
					}
				}
			}
			tmpConfigToApply.GisConfig.GisPlan.Objects = list;
		}

		private void MergeChannels(CommonConfig receivedAppliedConfig, CommonConfig serverConfig, CommonConfig tmpConfigToApply)
		{
			// Without channel rights the copy keeps the channels it was built from, and server
			// bindings are not copied.
			if (!this.user.Group.CanConfigureChannels)
			{
				return;
			}
			// Runs on receivedAppliedConfig, not the copy, so BuildChannelsConfig sees the
			// received tree without channels the user could configure but the server lacks.
			this.RemoveChannelsMissingOnServer(receivedAppliedConfig, serverConfig);
			ChannelsConfig channelsToApply = this.BuildChannelsConfig(receivedAppliedConfig, serverConfig);
			tmpConfigToApply.SetChannelsConfig(channelsToApply);
			this.CopyChannelBindings(serverConfig, tmpConfigToApply);
		}

		private void CopyChannelBindings(CommonConfig serverConfig, CommonConfig tmpConfigToApply)
		{
			foreach (KeyValuePair<Guid, ChannelBindings> pair in serverConfig.ChannelsBindings)
			{
				// Server bindings overwrite entries with the same key; keys only in the copy stay.
				tmpConfigToApply.ChannelsBindings[pair.Key] = pair.Value;
			}
		}

		private void RemoveChannelsMissingOnServer(CommonConfig receivedAppliedConfig, CommonConfig serverConfig)
		{
			List<SecChannel> allowedToConfigureChannels = receivedAppliedConfig.GetAllowedToConfigureChannelsForUser(this.user);
			IEnumerable<SecChannel> channelsToRemove = this.GetChannelsMissingOnServer(allowedToConfigureChannels, serverConfig.ChannelsConfig);
			this.RemoveChannels(receivedAppliedConfig, channelsToRemove);
		}

		private ChannelsConfig BuildChannelsConfig(CommonConfig receivedAppliedConfig, CommonConfig serverConfig)
		{
			ChannelsConfig channelsConfig = receivedAppliedConfig.ChannelsConfig;
			ChannelsConfig serverChannelsConfig = serverConfig.ChannelsConfig;
			// The result starts as a deep copy of the server's tree; received objects and channels
			// are only ever added to it.
			ChannelsConfig resultChannelsConfig = serverConfig.ChannelsConfig.GetDeepCopy();
			// Received objects that also exist on the server; each gets its extra received
			// channels added to the matching server object.
			List<SecObject> allowedSecObjectsToConfig = (from secObject in channelsConfig.SecObjects
			where serverChannelsConfig.HasSecObject(secObject.Id)
			select secObject).ToList<SecObject>();
			foreach (SecObject parentObject in allowedSecObjectsToConfig)
			{
				this.AddMissingChannels(resultChannelsConfig, parentObject);
			}
			// The rest are objects new to the server; ordering by TotalChildObjectsCount
			// descending handles those with more descendants first, and the HasSecObject check
			// skips any object the result already holds.
			List<SecObject> allowedToAddChildSecObjects = channelsConfig.SecObjects.Except(allowedSecObjectsToConfig).OrderByDescending((SecObject s) => s.TotalChildObjectsCount).ToList<SecObject>();
			foreach (SecObject serverChildObject in allowedToAddChildSecObjects)
			{
				if (!resultChannelsConfig.HasSecObject(serverChildObject.Id))
				{
					// The object is attached under the result's instance, found by Id, of the
					// parent of its topmost new ancestor.
					SecObject topNewSecObject = this.FindTopNewSecObject(serverChannelsConfig, channelsConfig, serverChildObject);
					SecObject parentInNewChannelsConfig = channelsConfig.GetParentSecObject(topNewSecObject.Id);
					SecObject actualParentSecObject = resultChannelsConfig.GetSecObject(parentInNewChannelsConfig.Id);
					// Channels in this subtree that the server already has are stripped from the
					// received tree first, so the added subtree carries only channels the server
					// lacks.
					this.RemoveServerChannels(serverChannelsConfig, channelsConfig, serverChildObject);
					resultChannelsConfig.AddSecObject(actualParentSecObject, serverChildObject);
				}
			}
			// Every object except the root with a ChannelsCount of zero is dropped, e.g. a
			// received folder whose channels were all stripped above.
			List<Guid> idToRemove = (from s in resultChannelsConfig.SecObjects
			where s.ChannelsCount == 0 && s.Id != resultChannelsConfig.RootSecObject.Id
			select s.Id).ToList<Guid>();
			resultChannelsConfig.RemoveSecObjects(idToRemove);
			return resultChannelsConfig;
		}

		private void RemoveServerChannels(ChannelsConfig serverChannelsConfig, ChannelsConfig newChannelsConfig, SecObject so)
		{
			// Index loop over so.channels from its end, as RemoveSecChannel removes from this same list.
			for (int i = so.channels.Count - 1; i >= 0; i--)
			{
				SecChannel ch = so.channels[i];
				// Only server-known channels are removed, leaving the new ones in the subtree.
				if (serverChannelsConfig.HasSecChannel(ch.Id))
				{
					newChannelsConfig.RemoveSecChannel(ch.Id);
				}
			}
			foreach (SecObject childObject in so.childObjects)
			{
				// Recursion covers every descendant of so.
				this.RemoveServerChannels(serverChannelsConfig, newChannelsConfig, childObject);
			}
		}

		private void AddMissingChannels(ChannelsConfig channelsConfig, SecObject parentObject)
		{
			// The caller passes only objects whose Id the server tree has, so a target is found.
			SecObject targetSecObject = channelsConfig.GetSecObject(parentObject.Id);
			// Where is lazy, so each HasSecChannel test sees channels added earlier in this loop;
			// a channel Id repeated in parentObject is added once.
			foreach (SecChannel channel in parentObject.channels.Where((SecChannel ch) => !channelsConfig.HasSecChannel(ch.Id)))
			{
				channelsConfig.AddChannel(targetSecObject, channel);
			}
		}

		private SecObject FindTopNewSecObject(ChannelsConfig serverChannelsConfig, ChannelsConfig currentChannelsConfig, SecObject child)
		{
			// E.g. received tree Root > A > B with only Root on the server: called with B, parent
			// A is missing, so recurse with A, whose parent Root exists, and A is returned.
			SecObject parent = currentChannelsConfig.GetParentSecObject(child.Id);
			if (serverChannelsConfig.HasSecObject(parent.Id))
			{
				return child;
			}
			return this.FindTopNewSecObject(serverChannelsConfig, currentChannelsConfig, parent);
		}

		private void RemoveChannels(CommonConfig receivedAppliedConfig, IEnumerable<SecChannel> channelsToRemove)
		{
			foreach (SecChannel channelToRemove in channelsToRemove)
			{
				receivedAppliedConfig.ChannelsConfig.RemoveSecChannel(channelToRemove.Id);
			}
		}

		private IEnumerable<SecChannel> GetChannelsMissingOnServer(List<SecChannel> allowedToConfigureChannels, ChannelsConfig serverChannelsConfig)
		{
			List<SecChannel> list = serverChannelsConfig.SecChannels.ToList<SecChannel>();
			List<SecChannel> list2 = new List<SecChannel>();
			foreach (SecChannel secChannel in allowedToConfigureChannels)
			{
				// Matched by Id against the server's channel list.
				if (!list.Exists((SecChannel ch) => ch.Id == secChannel.Id))
				{
					list2.Add(secChannel);
				}
			}
			return list2;
		}

		private void MergeMaps(CommonConfig receivedAppliedConfig, CommonConfig serverConfig, CommonConfig tmpConfigToApply)
		{
			this.MergeSecMaps(receivedAppliedConfig, serverConfig, tmpConfigToApply);
			this.MergeMapSwitchers(receivedAppliedConfig, serverConfig, tmpConfigToApply);
		}

		private void MergeMapSwitchers(CommonConfig receivedAppliedConfig, CommonConfig serverConfig, CommonConfig tmpConfigToApply)
		{
			// The copy is cleared first, so its switchers come only from the list built below.
			tmpConfigToApply.ClearMapSwitchers();
			List<SecMapsSwitcher> secmapsSwitchers = this.CombineMapSwitchers(receivedAppliedConfig, serverConfig);
			// E.g. server {S1}, received {S1, S2}: combined {S1, S2}; if the user's restricted
			// view shows S2, it is dropped, giving {S1}; if not, S2 stays.
			this.RemoveHiddenMapSwitchers(receivedAppliedConfig, serverConfig, secmapsSwitchers);
			foreach (SecMapsSwitcher secSwitcher in secmapsSwitchers)
			{
				tmpConfigToApply.AddMapSwitcher(secSwitcher);
			}
		}

		private void RemoveHiddenMapSwitchers(CommonConfig receivedAppliedConfig, CommonConfig serverConfig, List<SecMapsSwitcher> secmapsSwitchers)
		{
			IEnumerable<SecMapsSwitcher> secMapsSwitchers = CommonConfigExtensions.ApplyUserRestrictions(receivedAppliedConfig, this.user).SecMapsSwitchers;
			IEnumerable<SecMapsSwitcher> hiddenSecmapsSwitchers = this.GetHiddenMapSwitchers(secMapsSwitchers, serverConfig);
			foreach (SecMapsSwitcher switcher in hiddenSecmapsSwitchers)
			{
				secmapsSwitchers.Remove(switcher);
			}
		}

		private List<SecMapsSwitcher> GetHiddenMapSwitchers(IEnumerable<SecMapsSwitcher> usersSwitchers, CommonConfig serverConfig)
		{
			List<SecMapsSwitcher> res = new List<SecMapsSwitcher>();
			foreach (SecMapsSwitcher switcher in usersSwitchers)
			{
				// Contains uses the switcher type's equality, not an Id match.
				if (!serverConfig.SecMapsSwitchers.Contains(switcher))
				{
					res.Add(switcher);
				}
			}
			return res;
		}

		private List<SecMapsSwitcher> CombineMapSwitchers(CommonConfig receivedAppliedConfig, CommonConfig serverConfig)
		{
			List<SecMapsSwitcher> maps = new List<SecMapsSwitcher>();
			// Server switchers first, then received ones not already present.
			maps.AddRange(serverConfig.SecMapsSwitchers);
			foreach (SecMapsSwitcher secSwitcher in receivedAppliedConfig.SecMapsSwitchers)
			{
				if (!maps.Contains(secSwitcher))
				{
					maps.Add(secSwitcher);
				}
			}
			return maps;
		}

		private void MergeSecMaps(CommonConfig receivedAppliedConfig, CommonConfig serverConfig, CommonConfig tmpConfigToApply)
		{
			// E.g. server {M1, M2}, received {M2, M3}: combined {M1, M2, M3}; if the user's view
			// shows M3 it is removed; maps the received config lacks, here M1, are added.
			List<SecMap> secmaps = this.CombineSecMaps(receivedAppliedConfig, serverConfig);
			this.RemoveHiddenMaps(receivedAppliedConfig, serverConfig, secmaps);
			// Unlike switchers, the copy is not cleared, since it already holds the received maps.
			foreach (SecMap secMap in this.GetMapsToAdd(receivedAppliedConfig, secmaps))
			{
				tmpConfigToApply.AddMap(secMap);
			}
		}

		private List<SecMap> CombineSecMaps(CommonConfig receivedAppliedConfig, CommonConfig serverConfig)
		{
			List<SecMap> maps = new List<SecMap>();
			maps.AddRange(serverConfig.SecMaps);
			foreach (SecMap secGis in receivedAppliedConfig.SecMaps)
			{
				if (!maps.Contains(secGis))
				{
					maps.Add(secGis);
				}
			}
			return maps;
		}

		private List<SecMap> GetMapsToAdd(CommonConfig receivedAppliedConfig, List<SecMap> secmaps)
		{
			List<SecMap> userMaps = receivedAppliedConfig.SecMaps.ToList<SecMap>();
			return secmaps.Where((SecMap secMap) => !userMaps.Contains(secMap)).ToList<SecMap>();
		}

		private void RemoveHiddenMaps(CommonConfig receivedAppliedConfig, CommonConfig serverConfig, List<SecMap> secmaps)
		{
			// Maps the user sees in the received config, after restrictions, but the server lacks
			// are treated as hidden and removed.
			IEnumerable<SecMap> pathMaps = CommonConfigExtensions.ApplyUserRestrictions(receivedAppliedConfig, this.user).SecMaps;
			IEnumerable<SecMap> hiddenMaps = this.GetHiddenMaps(pathMaps, serverConfig);
			foreach (SecMap map in hiddenMaps)
			{
				secmaps.Remove(map);
			}
		}

		private IEnumerable<SecMap> GetHiddenMaps(IEnumerable<SecMap> usersGises, CommonConfig serverConfig)
		{
			List<SecMap> list = new List<SecMap>();
			foreach (SecMap secMap in usersGises)
			{
				if (!serverConfig.SecMaps.Contains(secMap))
				{
					list.Add(secMap);
				}
			}
			return list;
		}

		private void CopyArchiveMarkCategories(CommonConfig serverConfig, CommonConfig tmpConfigToApply)
		{
			// The server's categories replace what the user sent.
			tmpConfigToApply.ArchiveMarkCategories = serverConfig.ArchiveMarkCategories;
		}

		private readonly User user;

		/// <summary>
		/// Trimmed in place by MergeChannels, so the caller's object changes too.
		/// </summary>
		private readonly CommonConfig receivedAppliedConfig;

		private readonly CommonConfig serverConfig;
	}
}
