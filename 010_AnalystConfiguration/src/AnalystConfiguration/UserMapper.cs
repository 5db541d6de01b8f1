/*
 * Translates configuration users to REST user objects and applies REST create and update requests
 * back onto the configuration. Reads derive a user type and a login name from the user's runtime
 * type and flags. Adding runs every check before config.AddUser, so a rejected request adds
 * nothing. Updating changes the found user in place, and both add and update finish with
 * ApplyRestProperties. In that shared step, null request fields mean "leave unchanged".
 */
using System;

using Gardalor.ActiveDirectory;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;

using ConfigStorage.Rest.Configure.Objects.System;

namespace AnalystConfiguration
{
	internal class UserMapper
	{
		public RestUser GetUser( User user )
		{
			var restType = GetRestUserType( user );
			var restUser = new RestUser
			               {
			            	   Id = user.Id,
			            	   GroupId = user.Group.Id,
			            	   Login = GetRestUserLogin( user ),
			            	   Comment = user.Comment,
			            	   UserBlocked = user.IsBlocked,
			            	   UserType = restType
			               };
			return restUser;
		}

		public RestUserDescription GetUserDescription( User user )
		{
			var restType = GetRestUserType( user );
			var restUser = new RestUserDescription
			               {
			            	   Id = user.Id,
			            	   GroupId = user.Group.Id,
			            	   Login = GetRestUserLogin( user ),
			            	   UserType = restType
			               };
			return restUser;
		}

		/// <summary>
		/// Checks run in this order: id not already used, not an Active Directory type, login not
		/// blank, login not taken, group exists. The first failure throws.
		/// </summary>
		public void AddUser( CommonConfig config, RestUser restUser )
		{
			if( config.GetUserById( restUser.Id ) != null )
			{
				throw new RestParsingException( string.Format( "value of {0} ({1}) is duplicated in config", nameof( restUser.Id ), restUser.Id ) );
			}

			if( restUser.UserType == RestUserType.ActiveDirectory )
			{
				throw new RestParsingException( string.Format( "value of {0} ({1}) is incorrect, because it is impossible to add/modify Active Directory user using REST API.", nameof( restUser.UserType ), restUser.UserType ) );
			}

			if( string.IsNullOrWhiteSpace( restUser.Login ) )
			{
				throw new RestParsingException( $"value of Login ({restUser.Login}) is incorrect, because value is empty" );
			}

			if( config.GetUserByName( restUser.Login ) != null )
			{
				throw new RestParsingException( $"value of Login ({restUser.Login}) is duplicated in config" );
			}

			var group = config.GetGroupById( restUser.GroupId );
			if( group == null )
			{
				throw new RestParsingException( string.Format( "value of {0} ({1}) is not found in config", nameof( restUser.GroupId ), restUser.GroupId ) );
			}

			User user;
			// Union users need an AccountName at creation. Every other type is created as a plain
			// configuration User.
			if( restUser.UserType == RestUserType.Union )
			{
				if( restUser.AccountName == null )
				{
					throw new RestParsingException( $"value of AccountName ({restUser.AccountName}) is incorrect, value is empty." );
				}
				user = new UnionUser { Id = restUser.Id, AccountName = restUser.AccountName, Group = group };
			}
			else
				user = new global::Gardalor.Config.User { Id = restUser.Id, Group = group };
			user.Name = restUser.Login;
			// Runs before the user is added, so a password or AccountName rejection here keeps the
			// new user out of the configuration.
			ApplyRestProperties( user, restUser );
			config.AddUser( user );
		}

		public void UpdateUser( CommonConfig config, RestUser restUser )
		{
			// The user is looked up by id and used without a null check, so the id must already
			// exist.
			var user = config.GetUserById( restUser.Id );

			// A GroupId of Guid.Empty, or the current group id, keeps the current group. The group
			// is assigned before the login checks below, so a later rejection leaves the new group
			// set.
			if( user.Group.Id != restUser.GroupId && restUser.GroupId != Guid.Empty )
			{
				var group = config.GetGroupById( restUser.GroupId );
				if( group == null )
				{
					throw new RestParsingException( string.Format( "value of {0} ({1}) is not found in config", nameof( restUser.GroupId ), restUser.GroupId ) );
				}
				user.Group = group;
			}
			if( !string.IsNullOrWhiteSpace( restUser.Login ) )
			{
				var originalUser = config.GetUserByName( restUser.Login );
				// Reference equality lets a request keep the user's own login: the name lookup
				// finds this same user, which is not a duplicate.
				var isDifferentUser = !ReferenceEquals( originalUser, user );
				if( originalUser != null && isDifferentUser )
				{
					throw new RestParsingException( $"value of Login ({restUser.Login}) is duplicated in config" );
				}
				if( user.IsExternal )
				{
					throw new RestParsingException( $"value of Login ({restUser.Login}) is incorrect, because it is impossible to modify login for ActiveDirectory user." );
				}
				user.Name = restUser.Login;
			}
			ApplyRestProperties( user, restUser );
		}

		private void ApplyRestProperties( User user, RestUser restUser )
		{
			// Example: NewPassword "  abc " is trimmed and hashed as "abc". Users flagged as
			// external cannot have a password set.
			if( restUser.NewPassword != null )
			{
				if( user.IsExternal )
				{
					throw new RestParsingException( $"value of Login ({restUser.Login}) is incorrect, because it is impossible to modify login for ActiveDirectory user." );
				}
				var passHash = AccessRules.PasswordHasher.GetApplyPasswordHash( restUser.NewPassword.Trim() );
				user.PassHash = passHash;
			}
			if( restUser.Comment != null )
				user.Comment = restUser.Comment;
			if( restUser.UserBlocked != null )
				user.IsBlocked = (bool) restUser.UserBlocked;
			// AccountName can be set only on users flagged as Union. The cast relies on that flag
			// matching the UnionUser type.
			if( restUser.AccountName != null )
			{
				if( !user.IsUnionUser )
				{
					throw new RestParsingException( $"value of AccountName ({restUser.AccountName}) is incorrect, because it is impossible to modify AccountName for not Union user." );
				}
				(user as UnionUser).AccountName = restUser.AccountName;
			}
		}

		/// <summary>
		/// The external flag is checked first, so a user flagged both external and Union is
		/// reported as ActiveDirectory.
		/// </summary>
		private RestUserType GetRestUserType( User user )
		{
			if( user.IsExternal )
				return RestUserType.ActiveDirectory;
			if( user.IsUnionUser )
				return RestUserType.Union;
			else
				return RestUserType.Standart;
		}

		/// <summary>
		/// Picks the shown login by runtime type: DisplayName for an Active Directory group,
		/// FullUserName for an Active Directory user, otherwise Name.
		/// </summary>
		private static string GetRestUserLogin( User user )
		{
			var group = user as ActiveDirectoryGroup;
			if( group != null )
				return ( (User) group ).DisplayName;
			var domainUser = user as ActiveDirectoryUser;
			if( domainUser != null )
				return domainUser.FullUserName;
			else
				return user.Name;
		}
	}
}
