/*
 * Immutable holder that pairs a name and Guid with a CacheEntry profile; all three are set once in
 * the constructor and are then exposed only through getters.
 */
namespace FaceStorage
{
	using System;

	class EnrollmentRecord
	{
		readonly string _name;
		readonly Guid _id;
		readonly CacheEntry _profile;

		public EnrollmentRecord(string name, Guid id, CacheEntry profile)
		{
			_name = name;
			_id = id;
			_profile = profile;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetName()
		{
			return _name;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Guid GetId()
		{
			return _id;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public CacheEntry GetProfile()
		{
			return _profile;
		}
	}
}
