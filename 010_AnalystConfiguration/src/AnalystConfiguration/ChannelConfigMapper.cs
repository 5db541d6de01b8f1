/*
 * Converts between the security-object tree kept in `config.ChannelsConfig` and its REST form,
 * `RestSecObject`, and changes that tree in place. `BuildSecObject` walks the tree by recursion
 * and turns each node and its channels into a nested REST object. `ApplySecObject` creates the
 * object or updates it. It then moves each channel and child object named in the request under
 * that object. Every method works on the `CommonConfig` passed in, so all changes land in that
 * instance.
 */
using System;
using System.Linq;
using Gardalor.Config;
using ConfigStorage.Rest.Configure.Objects.Channels;

namespace AnalystConfiguration
{
    class ChannelConfigMapper
    {
        /// <summary>
        /// Used only to build the brief channel entries that `BuildSecObject` attaches to each
        /// node.
        /// </summary>
        private readonly ChannelRestController channelController;

        public ChannelConfigMapper(ChannelRestController controller)
        {
            channelController = controller;
        }

        /// <summary>
        /// Throws not-found for an unknown id. Example: for root R → A → B, building A gives
        /// ParentId = R.Id and ChildObjects = [B with ParentId = A.Id and no children].
        /// </summary>
        public RestSecObject BuildSecObject(CommonConfig config, Guid secObjectId)
        {
            var restObject = new RestSecObject() { Id = secObjectId };

            var secObject = config.ChannelsConfig.GetSecObject(secObjectId);
            if (secObject == null)
            {
                throw new Gardalor.Rest.Exceptions.RestNotFoundException();
            }

            // The root has no parent, so `Guid.Empty` marks it; `ApplySecObject` reads
            // `Guid.Empty` back as "root" on create and "keep current parent" on update.
            restObject.ParentId = secObjectId == config.ChannelsConfig.RootSecObject.Id ? Guid.Empty : config.ChannelsConfig.GetParentSecObject(secObjectId).Id;
            restObject.Name = secObject.Name;
            // Each child is looked up again by id, so recursion depth equals tree depth.
            var childObjects = secObject.childObjects.Select(childSecObject => BuildSecObject(config, childSecObject.Id)).ToList();
            restObject.ChildObjects = childObjects;
            var childChannels = secObject.channels.Select(childSecChannel => channelController.GetChannelBrief(config, childSecChannel.Id)).ToList();
            restObject.ChildChannels = childChannels;
            return restObject;
        }

        /// <summary>
        /// Acts as an upsert. The child lists in the request only add: entries already under this
        /// object and unknown ids are skipped, and children missing from the request are not
        /// removed.
        /// </summary>
        public void ApplySecObject(CommonConfig config, RestSecObject restObject)
        {
            SecObject secObject = config.ChannelsConfig.GetSecObject(restObject.Id);
            if (secObject == null)
            {
                SecObject parent = restObject.ParentId != Guid.Empty ? config.ChannelsConfig.GetSecObject(restObject.ParentId) :
                    config.ChannelsConfig.RootSecObject;

                if (parent == null)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("value of ParentId is not found in config");
                }

                secObject = CreateSecObject(config, parent, restObject);
            }
            else
            {
                // With an empty ParentId this yields the current parent, so `UpdateSecObject`
                // finds the object already there and does not move it.
                SecObject parent = restObject.ParentId != Guid.Empty ? config.ChannelsConfig.GetSecObject(restObject.ParentId) :
                    config.ChannelsConfig.GetParentSecObject(secObject.Id);

                if (parent == null)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException("value of ParentId is not found in config");
                }

                UpdateSecObject(config, secObject, parent, restObject);
            }

            // Runs after create or update so that `secObject` is the instance now held in the
            // config.
            MoveChildChannels(config, secObject, restObject);
            MoveChildObjects(config, secObject, restObject);
        }


        private SecObject CreateSecObject(CommonConfig config, SecObject parent, RestSecObject restObject)
        {
            var secObject = new SecObject
            {
                Id = restObject.Id,
                Name = restObject.Name,
            };

            config.ChannelsConfig.AddSecObject(parent, secObject);
            // Re-reads by id so the caller gets whatever reference ChannelsConfig holds after the
            // add.
            secObject = config.ChannelsConfig.GetSecObject(secObject.Id);

            return secObject;
        }

        private void UpdateSecObject(CommonConfig config, SecObject target, SecObject parent, RestSecObject restObject)
        {
            SecObject secObject = target;
            // Checked before the rename, so a rejected request leaves even the name unchanged.
            if (secObject.Id == config.ChannelsConfig.RootSecObject.Id)
            {
                throw new Gardalor.Rest.Exceptions.RestParsingException(
                    "value of Id is incorrect, because impossible to modify root object");
            }

            // A null or empty Name keeps the existing name.
            if (!string.IsNullOrEmpty(restObject.Name))
            {
                secObject.Name = restObject.Name;
            }

            // A move happens only when the object is not already a direct child of the requested
            // parent.
            if (parent.childObjects.All(child => child.Id != secObject.Id))
            {
                // Blocks cycles. Example: with A → B, asking for A's parent to be B makes
                // `ContainsSecObject(A, B.Id)` true, and the call throws.
                if (ContainsSecObject(secObject, parent.Id))
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException(
                        "value of ParentId is incorrect, because object cannot be moved under itself");
                }

                // Removing from the old parent before adding keeps the object in exactly one
                // childObjects list.
                config.ChannelsConfig.GetParentSecObject(secObject.Id).childObjects.Remove(secObject);
                parent.childObjects.Add(secObject);
            }
        }

        /// <summary>
        /// Depth-first search that also matches the starting node itself.
        /// </summary>
        private static bool ContainsSecObject(SecObject root, Guid id)
        {
            return root.Id == id || root.childObjects.Any(child => ContainsSecObject(child, id));
        }

        private void MoveChildChannels(CommonConfig config, SecObject parentObject, RestSecObject restObject)
        {
            // A null list means no change. Each listed channel that exists is removed from
            // wherever it sits and re-added under this object.
            restObject.ChildChannels?.ForEach(childChannel =>
            {
                if (parentObject.channels.Any(channel => channel.Id == childChannel.Id))
                {
                    return;
                }

                var secChannel = config.ChannelsConfig.GetChannel(childChannel.Id);
                if (secChannel != null)
                {
                    config.ChannelsConfig.RemoveSecChannel(secChannel.Id);
                    config.ChannelsConfig.AddChannel(parentObject, secChannel);
                }
            });
        }

        private void MoveChildObjects(CommonConfig config, SecObject parentObject, RestSecObject restObject)
        {
            // Same pattern as channels, plus root and cycle checks; an exception for a later entry
            // leaves the moves of earlier entries in place.
            restObject.ChildObjects?.ForEach(childSecObject =>
            {
                if (parentObject.childObjects.Any(obj => obj.Id == childSecObject.Id))
                {
                    return;
                }

                var secObject = config.ChannelsConfig.GetSecObject(childSecObject.Id);
                if (secObject == null)
                {
                    return;
                }

                if (secObject.Id == config.ChannelsConfig.RootSecObject.Id)
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException(
                        "value of ChildObjects is incorrect, because impossible to modify root object");
                }

                if (ContainsSecObject(secObject, parentObject.Id))
                {
                    throw new Gardalor.Rest.Exceptions.RestParsingException(
                        "value of ChildObjects is incorrect, because object cannot be moved under itself");
                }

                config.ChannelsConfig.GetParentSecObject(secObject.Id).childObjects.Remove(secObject);
                parentObject.childObjects.Add(secObject);
            });
        }
    }
}
