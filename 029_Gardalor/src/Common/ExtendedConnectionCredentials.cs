namespace Gardalor.Common
{
	public class ExtendedConnectionCredentials : ConnectionCredentials
	{
		private readonly string _accessKey;

		/// <summary>
		/// When no access key is passed, no access key is stored.
		/// </summary>
		public ExtendedConnectionCredentials(string login, string password, bool? isEnabled, string token, string accessKey = null) : base(login, password, isEnabled, token)
		{
			this._accessKey = accessKey;
		}

        public string GetAccessKey()
        {
            return this._accessKey;
        }
	}
}
