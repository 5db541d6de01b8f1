 using System;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// Класс описания по умолчанию для операции, которая будет происходить по типу события.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public abstract class EventActionByDefault : Attribute
	{
	}

	/// <summary>
	/// Класс описания по умолчанию использования запси в журнал посещений у типа события.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class EventAddToDoorphoneLogByDefault : EventActionByDefault
	{
	}

	/// <summary>
	/// Класс описания по умолчанию использования отключения записи предварительной записи у типа события.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class EventDisableRecordingByDefault : EventActionByDefault
	{
	}

	/// <summary>
	/// Класс описания по умолчанию использования включения записи предварительной записи у типа события.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class EventEnableRecordingByDefault : EventActionByDefault
	{
	}
}
