/*
 * Keeps two callbacks over a router and a server record: one fixed at construction, one
 * replaceable.
 */
using System.Runtime.CompilerServices;
using System;

namespace Telemetry
{
	public class ActionRouter
	{
		private System.Action<ActionRouter?, ServerRecord?>? _handler;
		private Action<ActionRouter?, ServerRecord?>? _changeHandler;

		public ActionRouter(Action<ActionRouter?, ServerRecord?>? Handler)
		{
			_handler = Handler;
		}

		/// <summary>
		/// Reassignable at any time, including to null.
		/// </summary>
		public Action<ActionRouter?, ServerRecord?>? ChangeHandler
		{
			get => _changeHandler;
			set => _changeHandler = value;
		}
	}
}
