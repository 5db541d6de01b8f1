/*
 * Holds a login, password, token and nullable enabled flag in readonly fields set once by the
 * constructor and returned unchanged by getter methods.
 */
namespace Gardalor.Common
{
	public class ConnectionCredentials
	{
		private readonly string _token;

		private readonly string _login;

		private readonly string _password;

		/// <summary>
		/// Nullable, so GetIsEnabled can return true, false or null exactly as passed in.
		/// </summary>
		private readonly bool? _isEnabled;

		public ConnectionCredentials(string login, string password, bool? isEnabled, string token)
		{
			this._login = login;
			this._password = password;
			this._isEnabled = isEnabled;
			this._token = token;
		}

		public string GetToken()
		{
			return this._token;
		}

		public string GetLogin()
		{
			return this._login;
		}

		public string GetPassword()
		{
			return this._password;
		}

		public bool? GetIsEnabled()
		{
			return this._isEnabled;
		}
	}
}
