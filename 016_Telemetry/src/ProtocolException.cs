/*
 * Exception holding a code and a name; the base message stays default.
 */
using System;

namespace Telemetry
{
	public class ProtocolException : Exception
	{
		private int _code;
		private string _name;

		public ProtocolException(int Code, string Name)
		{
			_code = Code;
			_name = Name;
		}
	}
}
