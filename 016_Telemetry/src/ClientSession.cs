/*
 * Stores request settings fixed at construction, plus a display name and an address assigned
 * later.
 */
namespace Telemetry
{
	public class ClientSession
	{
		public string DisplayName;
		private int _code;
		private string _method;
		private string _parametersPattern;
		private bool _strictOneOf;
		private object? _responsePattern;
		private string _address;

		public string Address
		{
			get => _address;
			set => _address = value;
		}

		/// <summary>
		/// Leaves DisplayName and Address unset, so both stay null until a caller assigns them.
		/// </summary>
		public ClientSession(int Code, string Method, string ParametersPattern, bool StrictOneOf, object? ResponsePattern)
		{
			_code = Code;
			_method = Method;
			_parametersPattern = ParametersPattern;
			_strictOneOf = StrictOneOf;
			_responsePattern = ResponsePattern;
		}
	}
}
