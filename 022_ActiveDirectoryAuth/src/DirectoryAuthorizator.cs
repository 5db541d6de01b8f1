using Gardalor;
using Gardalor.ActiveDirectory.Exceptions;
using Gardalor.Config;

namespace ActiveDirectoryAuth
{
	/// <summary>
	/// The server's sign-in against the common config, where a directory user (AuthInfo.IsExternalUser) signs in
	/// through the directory: bound with their credentials, they get the config's directory group they belong to.
	/// </summary>
	internal class DirectoryAuthorizator : ConfigAuthorizator
	{
		private readonly ICommonConfigReader _configReader;

		public DirectoryAuthorizator(ICommonConfigReader configReader) : base(configReader)
		{
			_configReader = configReader;
		}

		public override User TryGetAuthenticatedUser(AuthInfo authInfo)
		{
			if (authInfo == null || !authInfo.IsExternalUser)
				return base.TryGetAuthenticatedUser(authInfo);
			var config = _configReader.GetCommonConfig();
			if (config == null || string.IsNullOrEmpty(authInfo.UserName))
				return null;
			try
			{
				return new AuthenticatedSession(authInfo).FindMatchingUser(config.Users);
			}
			catch (ActiveDirectoryException exception)
			{
				m7PtxAxH3O98Jrwsbct.AppLog.ExmRWlpQOA(exception, "Directory sign-in of " + authInfo.UserName + " failed");
				return null;
			}
		}
	}
}
