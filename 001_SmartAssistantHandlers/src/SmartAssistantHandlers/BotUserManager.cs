/*
 * Keeps an in-memory list of bot users fetched from the messenger bot API and mirrors successful
 * add and remove calls into it. Every remote call reads the company account and system token from
 * common config at the time of the call. The list loads lazily: EnsureCacheAsync fetches only
 * while it is null, ClearCache sets it back to null, and ReloadCacheAsync always fetches. Lists
 * handed to callers are filtered to configured user groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Config;
using Gardalor.MessengerBotIntegration.Responses;
using Gardalor.MessengerBotIntegrationDTO;
using EventAttachments;
using MessengerBotCommon;

namespace SmartAssistantHandlers
{
	public class BotUserManager : UserServiceBase, IBotComponent
	{
		private readonly IMessengerBotApi _communicationClient;

		private readonly ICommonConfigReader _commonConfigReader;
		
		/// <summary>
		/// Null means not loaded. Only a successful fetch sets it, and it always holds the full,
		/// unfiltered user list.
		/// </summary>
		private ICollection<BotUser> allBotUsers;

		public BotUserManager(IMessengerBotApi communicationClient, ICommonConfigReader commonConfigReader)
		{
			_communicationClient = communicationClient;
			_commonConfigReader = commonConfigReader;
		}

		public async Task<OperationResult2<ICollection<BotUser>>> LoadUsersAsync()
		{
			var loginResult = await EnsureCacheAsync();
			if (loginResult.Status != ResultStatus.Ok)
			{
				return new OperationResult2<ICollection<BotUser>>(loginResult.Status, null);
			}
			
			// The cache is non-null here, because EnsureCacheAsync returns Ok only after a list
			// exists or was just fetched.
			return new OperationResult2<ICollection<BotUser>>(loginResult.Status, GetAllowedBotUsers(allBotUsers));
		}

		public ICollection<BotUser> GetCachedUsers()
		{
			// This never fetches, so before any load it returns an empty list rather than failing.
			if (allBotUsers == null)
			{
				return new List<BotUser>();
			}

			return GetAllowedBotUsers(allBotUsers);
		}

		public async Task<OperationResult> AddUserAsync(BotUser newUser)
		{
			var loginResult = await EnsureCacheAsync();
			if (loginResult.Status != ResultStatus.Ok)
			{
				return loginResult;
			}

			BotServiceSettings settings = _commonConfigReader.GetCommonConfig().BotServiceSettings;
			var companyAccount = settings.CompanyAccount;
			var systemToken = settings.SystemToken;
			var addUserResult = await _communicationClient.AddUserToSystem(companyAccount, systemToken, newUser);
			// The cache changes only when the remote add succeeds. A failed add leaves both sides
			// unchanged.
			if (addUserResult.Status == ResultStatus.Ok)
			{
				allBotUsers.Add(newUser);
			}
			return addUserResult;
		}

		public async Task<OperationResult> ValidateUserAsync(BotUser newUser)
		{
			BotServiceSettings settings = _commonConfigReader.GetCommonConfig().BotServiceSettings;
			var companyAccount = settings.CompanyAccount;
			var systemToken = settings.SystemToken;
			// The cache is not touched here, so a cached entry can differ from the remote one
			// until ReloadCacheAsync runs.
			return await _communicationClient.UpdateSystemUser(companyAccount, systemToken, newUser);
		}

		public async Task<OperationResult> RemoveUserAsync(BotUser user)
		{
			BotServiceSettings settings = _commonConfigReader.GetCommonConfig().BotServiceSettings;
			var companyAccount = settings.CompanyAccount;
			var systemToken = settings.SystemToken;
			var deleteUserResult = await _communicationClient.RemoveSystemUser(companyAccount, systemToken, user.Token);
			if (deleteUserResult.Status == ResultStatus.Ok)
			{
				// The null check is needed because this method does not load the cache first. The
				// remote call matches by Token, but the local removal uses the collection's
				// equality for BotUser.
				allBotUsers?.Remove(user);
			}
			return deleteUserResult;
		}

		public void ClearCache()
		{
			allBotUsers = null;
		}

		public async Task<OperationResult> ReloadCacheAsync()
		{
			return await GetAllBotUsers();
		}

		public async Task<OperationResult2<BotUser>> FindUserByEmailAsync(string email)
		{
			var loginResult = await EnsureCacheAsync();
			if (loginResult.Status != ResultStatus.Ok)
			{
				return new OperationResult2<BotUser>(loginResult.Status, null);
			}

			// This searches the unfiltered list, so it can return users outside the allowed
			// groups. An unknown email still yields Ok, with a null value.
			var botUser = allBotUsers.FirstOrDefault(user => user.Email == email);
			
			return new OperationResult2<BotUser>(ResultStatus.Ok, botUser);
		}

		private async Task<OperationResult> EnsureCacheAsync()
		{
			if (allBotUsers != null)
			{
				return new OperationResult(ResultStatus.Ok);
			}
			
			return await GetAllBotUsers();
		}

		private async Task<OperationResult> GetAllBotUsers()
		{
			BotServiceSettings settings = _commonConfigReader.GetCommonConfig().BotServiceSettings;
			var companyAccount = settings.CompanyAccount;
			var systemToken = settings.SystemToken;
			OperationResult2<IEnumerable<BotUser>> getAllBotUsersResult = await _communicationClient.GetSystemUsers(companyAccount, systemToken);
			// On failure the previous cache, or null, stays in place.
			if (getAllBotUsersResult.Status == ResultStatus.Ok)
			{
				allBotUsers = getAllBotUsersResult.Value.ToList();
			}
			return getAllBotUsersResult;
		}
		
		private ICollection<BotUser> GetAllowedBotUsers(ICollection<BotUser> allBotUsers)
		{
			var config = _commonConfigReader.GetCommonConfig();
			var allowedUserGroups = config.UserGroups;
			// For configured groups with Ids A and B, users with GroupToken A and C give a list
			// holding only the A user.
			return allBotUsers.Where(botUser => allowedUserGroups.Any(@group => @group.Id == botUser.GroupToken)).ToList();
		}
	}
}
