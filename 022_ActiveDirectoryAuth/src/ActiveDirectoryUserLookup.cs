/*
 * Signs a domain user in to an Active Directory controller over LDAP and works out which
 * configured group entry applies to them. Construction binds with the user's own credentials,
 * finds the user's directory entry by principal name, and keeps its SID and distinguished name in
 * userInfo. FindMatchingUser later binds again with the stored password, lists the groups that
 * hold that distinguished name and compares them with the candidates. Bind failures become typed
 * Active Directory exceptions, chosen from the LDAP result code in the error message.
 */
namespace ActiveDirectoryAuth
{
	using Gardalor;
	using Gardalor.ActiveDirectory;
	using Gardalor.ActiveDirectory.Exceptions;
	using Gardalor.Config;
	using CommonTools;
	using LdapForNet;
	using LdapForNet.Native;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	using Common.NetCore.Debian.ActiveDirectory;

	internal abstract class ActiveDirectoryUserLookup : m7PtxAxH3O98Jrwsbct.IDirectoryUserLookup
	{
		private readonly UserDirectoryInfo userInfo;

		protected ActiveDirectoryUserLookup(AuthInfo authInfo)
		{
			string password = m7PtxAxH3O98Jrwsbct.Credentials.GetPassword(authInfo);
			ActiveDirectoryUser user = new ActiveDirectoryUser(authInfo.UserName, password);
			userInfo = new UserDirectoryInfo(user, string.Empty);
			// The connection serves only this lookup and is disposed before the constructor
			// returns, so FindMatchingUser opens its own.
			using (LdapConnection connection = OpenConnection(user.Domain, user.Name, password))
			{
				userInfo = LoadUserInfo(connection, user);
			}
		}

		public System.DirectoryServices.DirectoryEntry GetDirectoryEntry()
		{
			throw new PlatformNotSupportedException("Net Core does not have a class implementation DirectoryEntry");
		}

		public ActiveDirectoryUser GetCurrentUser()
		{
			return userInfo.GetUser();
		}

		public User FindMatchingUser(IList<User> users)
		{
			string domain = userInfo.GetUser().Domain;
			string userName = userInfo.GetUser().Name;
			string password = userInfo.GetUser().DomainPassword;
			using (LdapConnection connection = OpenConnection(domain, userName, password))
			{
				string distinguishedName = userInfo.GetDistinguishedName();
				List<ActiveDirectoryGroup> userGroups = GetUserGroups(connection, distinguishedName);
				// Only unblocked ActiveDirectoryGroup entries are considered, in list order, and
				// the first match is returned.
				foreach (ActiveDirectoryGroup group in users.OfType<ActiveDirectoryGroup>().Where(candidate => !candidate.IsBlocked))
				{
					// A SID match, compared ignoring case, wins whatever the domain.
					if (!string.IsNullOrEmpty(group.ObjectSid) && userGroups.Any(userGroup => string.Equals(userGroup.ObjectSid, group.ObjectSid, StringComparison.InvariantCultureIgnoreCase)))
					{
						return group;
					}

					// Without a SID match, the group's domain must equal the user's ignoring case,
					// and its name must equal a found group's name exactly, case included.
					if (string.Equals(domain, group.Domain, StringComparison.InvariantCultureIgnoreCase) &&
						userGroups.Any(userGroup => userGroup.Name == group.GroupName))
					{
						return group;
					}
				}
			}

			// Null means no candidate matched, which includes the case where the group search
			// failed and gave an empty list.
			return null;
		}

		/// <summary>
		/// Returns a connection already bound with the given credentials; the caller owns it and
		/// must dispose it.
		/// </summary>
		private LdapConnection OpenConnection(string domain, string userName, string password)
		{
			try
			{
				// Debug parameters, when present, override the host and the standard LDAP port
				// 389; an empty host or a zero port keeps the default.
				DebugActiveDirectoryParams debugParams = DebugParams.Instance.DebugServerParams.ActiveDirectoryParams;
				string host = domain;
				int port = 389;

				if (debugParams != null)
				{
					if (!string.IsNullOrEmpty(debugParams.Host))
					{
						host = debugParams.Host;
					}

					if (debugParams.Port != 0)
					{
						port = debugParams.Port;
					}
				}

				LdapConnection connection = new LdapConnection();
				try
				{
					connection.Connect(host.ToLowerInvariant(), port, Native.LdapSchema.LDAP, Native.LdapVersion.LDAP_VERSION3);
					LdapCredential credential = new LdapCredential
					{
						UserName = userName,
						Password = password,
					};
					connection.Bind(Native.LdapAuthType.Simple, credential);
					return connection;
				}
				catch
				{
					// Any failure after the connection is created disposes it before rethrowing,
					// so a failed bind never leaves it open.
					connection.Dispose();
					throw;
				}
			}
			catch (LdapException exception)
			{
				// LDAP errors are mapped through the result code in their message; any other
				// exception is reported as an unknown error.
				var errorCode = ParseErrorCode(exception);
				throw CreateBindException(errorCode, exception);
			}
			catch (Exception exception)
			{
				throw new UnknownErrorActiveDirectoryException("Unknow error while bind to AD controller", exception);
			}
		}

		private UserDirectoryInfo LoadUserInfo(LdapConnection connection, ActiveDirectoryUser user)
		{
			UserDirectoryInfo info = new UserDirectoryInfo(user, string.Empty);
			string baseDistinguishedName = GetBaseDistinguishedName(connection);
			string fullUserName = info.GetUser().FullUserName;
			string password = info.GetUser().DomainPassword;
			// The principal name is escaped so that characters such as '*' or ')' cannot change
			// the filter.
			string filter = $@"(&(objectClass=user)(objectCategory=person)(userPrincipalName={EscapeFilterValue(fullUserName)}))";
			SearchRequest request = CreateSearchRequest(baseDistinguishedName, filter);
			// Only the first matching entry is used; if there is none, the user gets no SID and
			// keeps an empty distinguished name.
			DirectoryEntry entry = ((SearchResponse)connection.SendRequest(request)).Entries.FirstOrDefault();
			if (entry == null)
			{
				return info;
			}

			byte[] sidBytes = entry.GetBytes("objectSid");
			string distinguishedName = entry.GetString("distinguishedName");
			string sid = ConvertSidToString(sidBytes);
			info.SetUser(new ActiveDirectoryUser(fullUserName, password, sid));
			info.SetDistinguishedName(distinguishedName);
			return info;
		}

		private List<ActiveDirectoryGroup> GetUserGroups(LdapConnection connection, string distinguishedName)
		{
			string baseDistinguishedName = GetBaseDistinguishedName(connection);
			string escapedName = EscapeFilterValue(distinguishedName);
			// If this query yields no groups, whether because nothing matched or because a search
			// error was logged, the plain member filter runs instead.
			string nestedFilter = $"(&(objectClass=group)(member:1.2.840.113556.1.4.1941:={escapedName}))";
			List<ActiveDirectoryGroup> groups = SearchGroups(baseDistinguishedName, nestedFilter, connection);
			if (groups.Any())
			{
				return groups;
			}

			string directFilter = $"(&(objectClass=group)(member={escapedName}))";
			groups = SearchGroups(baseDistinguishedName, directFilter, connection);
			return groups;
		}

		private List<ActiveDirectoryGroup> SearchGroups(string baseDistinguishedName, string filter, LdapConnection connection)
		{
			List<ActiveDirectoryGroup> groups = new List<ActiveDirectoryGroup>();
			SearchRequest request = CreateSearchRequest(baseDistinguishedName, filter);
			try
			{
				// An LdapException is logged, and the groups collected before it (possibly none)
				// are returned instead of an error.
				foreach (DirectoryEntry entry in ((SearchResponse)connection.SendRequest(request)).Entries)
				{
					string name = entry.GetString("name");
					entry.GetString("dc");
					byte[] sidBytes = entry.GetBytes("objectSid");
					string sid = ConvertSidToString(sidBytes);
					// Groups built here carry no domain, so FindMatchingUser takes the domain from
					// the candidate instead.
					groups.Add(new ActiveDirectoryGroup(name, string.Empty, sid));
				}
			}
			catch (LdapException exception)
			{
				m7PtxAxH3O98Jrwsbct.AppLog.ExmRWlpQOA(exception, "Error while request user's groups");
			}

			return groups;
		}

		private SearchRequest CreateSearchRequest(string baseDistinguishedName, string filter)
		{
			TimeSpan timeLimit = TimeSpan.FromMilliseconds(60000);
			// Searches the whole subtree below the base with an empty attribute list, which in
			// LDAP asks for all user attributes, so name, objectSid and distinguishedName all come
			// back.
			SearchRequest request = new SearchRequest(baseDistinguishedName, filter, Native.LdapSearchScope.LDAP_SCOPE_SUBTREE, new string[0])
			{
				AttributesOnly = false,
				TimeLimit = timeLimit
			};
			// Results are paged 500 at a time; the control is critical, so a server that cannot
			// page must reject the search rather than ignore the control.
			request.Controls.Add(new PageResultRequestControl(500)
			{
				IsCritical = true
			});
			return request;
		}

		private string GetBaseDistinguishedName(LdapConnection connection)
		{
			var debugParams = DebugParams.Instance.DebugServerParams.ActiveDirectoryParams;
			if (debugParams != null && !string.IsNullOrEmpty(debugParams.DomainDistinguishedName))
			{
				return debugParams.DomainDistinguishedName;
			}

			// Unless debug parameters name a domain, the base is read from the RootDSE's
			// defaultNamingContext on every call.
			return connection.GetRootDse().ToDirectoryEntry().GetAttribute("defaultNamingContext").GetValue<string>();
		}

		/// <summary>
		/// Escapes the five characters that are special in LDAP filter values as a backslash and
		/// two hex digits, so a*b(c) becomes a\2ab\28c\29; null or empty input is returned
		/// unchanged.
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}

			StringBuilder builder = new StringBuilder();
			foreach (char character in value)
			{
				switch (character)
				{
					case '\\':
						builder.Append(@"\5c");
						break;
					case '*':
						builder.Append(@"\2a");
						break;
					case '(':
						builder.Append(@"\28");
						break;
					case ')':
						builder.Append(@"\29");
						break;
					case '\0':
						builder.Append(@"\00");
						break;
					default:
						builder.Append(character);
						break;
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Reads a binary SID: byte 0 is the revision, byte 1 the sub-authority count, bytes 2 to 7
		/// a big-endian authority written in hexadecimal, then one 4-byte little-endian
		/// sub-authority per count. For example, 01 02 00 00 00 00 00 05 20 00 00 00 20 02 00 00
		/// gives S-1-5-32-544.
		/// </summary>
		private string ConvertSidToString(byte[] sidBytes)
		{
			StringBuilder builder = new StringBuilder("S-");
			int revision = sidBytes[0];
			builder.Append(revision.ToString());
			int subAuthorityCount = sidBytes[1];
			subAuthorityCount = subAuthorityCount & 0xFF;
			long authority = 0;
			for (int index = 2; index <= 7; index++)
			{
				// Byte 2 is shifted left by 40 bits and byte 7 not at all.
				authority = authority | (long)((long)sidBytes[index]) << 8 * (5 - (index - 2));
			}

			builder.Append("-");
			builder.Append(authority.ToString("X"));
			int offset = 8;
			int size = 4;
			for (int i = 0; i < subAuthorityCount; i++)
			{
				long subAuthority = 0;
				for (int byteIndex = 0; byteIndex < size; byteIndex++)
				{
					// The first byte is the lowest, so 20 02 00 00 reads as 0x220, which is 544.
					subAuthority = subAuthority | (long)((long)sidBytes[offset + byteIndex] & 0xFF) << 8 * byteIndex;
				}

				builder.Append("-");
				builder.Append(subAuthority);
				offset += size;
			}

			return builder.ToString();
		}

		/// <summary>
		/// Takes the first "Result: N" in the message. No match, a number that cannot be parsed, or
		/// a code missing from LdapErrorCode all give UnknowError, so "Result: 49" gives
		/// WrongCredentials but "Result: 32" gives UnknowError.
		/// </summary>
		private LdapErrorCode ParseErrorCode(LdapException exception)
		{
			Regex regex = new Regex(@"Result: (?<errorCode>\d+)", RegexOptions.IgnoreCase);
			MatchCollection matches = regex.Matches(exception.Message);
			if (!matches.Cast<Match>().Any())
			{
				return LdapErrorCode.UnknowError;
			}

			if (!int.TryParse(matches.Cast<Match>().First().Groups["errorCode"].Value, out int code))
			{
				return LdapErrorCode.UnknowError;
			}

			if (!Enum.IsDefined(typeof(LdapErrorCode), code))
			{
				return LdapErrorCode.UnknowError;
			}

			return (LdapErrorCode)code;
		}

		/// <summary>
		/// Wraps the original exception in the typed exception for the code; any code other than
		/// the two known failures becomes an unknown error.
		/// </summary>
		private Exception CreateBindException(LdapErrorCode errorCode, Exception innerException)
		{
			switch (errorCode)
			{
				case LdapErrorCode.WrongCredentials:
				{
					return new WrongCredentialsActiveDirectoryException("Wrong AD credentials", innerException);
				}

				case LdapErrorCode.DomainUnavaliable:
				{
					return new DomainUnavailableActiveDirectoryException("AD controller is unavailable", innerException);
				}

				case LdapErrorCode.UnknowError:
				default:
				{
					return new UnknownErrorActiveDirectoryException("Unknow error while bind to AD controller", innerException);
				}
			}
		}
	}
}
