/*
 * Node of a tree of objects: each node carries its own id, its parent's id, nested child objects
 * and brief descriptions of the channels directly under it.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using ConfigStorage.Rest.Configure.Objects.Channels.Scenarios;

namespace ConfigStorage.Rest.Configure.Objects.Channels
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestSecObject
	{
		public Guid Id;
		public Guid ParentId;
		public string Name;

		public List<RestSecObject> ChildObjects;
		public List<RestChannelBriefDescription> ChildChannels;
	}
}
