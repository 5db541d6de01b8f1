/*
 * Holds six strings describing a person in readonly fields that only the constructor sets, and
 * returns them through plain getter methods. Nothing is validated, so any value may be null or
 * empty, and callers must check before use.
 */
using System.Diagnostics;
namespace Gardalor.Common
{
	/// <summary>
	/// The debugger summary lists first name, second name and external id, in that order.
	/// </summary>
	[DebuggerDisplay("{FirstName} {SecondName} {ExternalId}")]
	public class PersonInfo
	{
		private readonly string _firstName;

		private readonly string _secondName;

		private readonly string _externalId;

		private readonly string _nickname;

		private readonly string _department;

		private readonly string _position;

		/// <summary>
		/// Stores each argument as given, without checking or copying it.
		/// </summary>
		public PersonInfo(string firstName, string secondName, string externalId, string nickname, string department, string position)
		{
			this._firstName = firstName;
			this._secondName = secondName;
			this._externalId = externalId;
			this._nickname = nickname;
			this._department = department;
			this._position = position;
		}

		public string GetFirstName()
		{
			return this._firstName;
		}

		public string GetSecondName()
		{
			return this._secondName;
		}

		public string GetExternalId()
		{
			return this._externalId;
		}

		public string GetNickname()
		{
			return this._nickname;
		}

		public string GetDepartment()
		{
			return this._department;
		}

		public string GetPosition()
		{
			return this._position;
		}
	}
}
