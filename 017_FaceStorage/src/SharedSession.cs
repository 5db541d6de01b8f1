/*
 * Holds a named session and its DatabaseHandle owner with a reference count: Acquire raises it,
 * Release lowers it, and IsInUse reports whether it is above zero.
 */
namespace FaceStorage
{
	using System;

	class SharedSession
	{
		readonly string _name;
		readonly Guid _id;
		readonly DatabaseHandle _owner;

		int _referenceCount;

		public SharedSession(string name, Guid id, DatabaseHandle owner)
		{
			_name = name;
			_id = id;
			_owner = owner;
			_referenceCount = 0;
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
		public bool IsInUse()
		{
			return _referenceCount > 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public DatabaseHandle GetOwner()
		{
			return _owner;
		}

		public void Acquire()
		{
			_referenceCount++;
		}

		/// <summary>
		/// Each Release should pair with an earlier Acquire; IsInUse turns false once every
		/// acquisition has been released.
		/// </summary>
		public void Release()
		{
			_referenceCount--;
		}
	}
}
