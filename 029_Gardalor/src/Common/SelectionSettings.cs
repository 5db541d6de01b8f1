/*
 * Settable bundle of enabled and visible flags plus two GUID sequences, one allowed and one
 * denied; this class applies neither list itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gardalor.Common
{
	public class SelectionSettings
	{
		public bool IsEnabled { get; set; }

		public bool IsVisible { get; set; }

		public IEnumerable<Guid> AllowedGuids { get; set; }

		public IEnumerable<Guid> DeniedGuids { get; set; }
	}
}
