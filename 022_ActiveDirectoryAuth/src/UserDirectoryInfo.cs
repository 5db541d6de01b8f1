/*
 * Holds a directory user and their distinguished name as a mutable pair. The constructor goes
 * through the setters, and either part can be replaced later, as LoadUserInfo does once its search
 * finds the user.
 */
namespace ActiveDirectoryAuth
{
	using Gardalor.ActiveDirectory;
	using LdapForNet;

	internal class UserDirectoryInfo
	{
		private ActiveDirectoryUser user;
		private string distinguishedName;

		public UserDirectoryInfo(ActiveDirectoryUser user, string distinguishedName)
		{
			SetUser(user);
			SetDistinguishedName(distinguishedName);
		}

		public ActiveDirectoryUser GetUser()
		{
			return user;
		}

		public void SetUser(ActiveDirectoryUser value)
		{
			user = value;
		}

		public string GetDistinguishedName()
		{
			return distinguishedName;
		}

		public void SetDistinguishedName(string value)
		{
			distinguishedName = value;
		}
	}
}
