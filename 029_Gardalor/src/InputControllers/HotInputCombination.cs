/*
 * Serializable input binding made of up to two button codes and an optional axis with a value
 * sign. Each part is nullable and stays null when unset.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.InputControllers
{
	[SerializationMarker]
	[Serializable]
	public class HotInputCombination
	{
		[OptionalField]
		public int? PrimaryButton;

		[OptionalField]
		public int? SecondaryButton;

		[OptionalField]
		public InputControllerAxis? Axis;

		[OptionalField]
		public AxisValueSign? AxisValueSign;

		/// <summary>
		/// Compares all four fields; nullable == is true when both sides are null, so two empty
		/// combinations are equal.
		/// </summary>
		protected bool Equals(HotInputCombination other)
		{
			return PrimaryButton == other.PrimaryButton && SecondaryButton == other.SecondaryButton && Axis == other.Axis && AxisValueSign == other.AxisValueSign;
		}

		/// <summary>
		/// Returning a constant keeps the hash codes of equal instances equal, whichever fields are
		/// set.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		public HotInputCombination()
		{
		}

		public HotInputCombination(InputControllerAxis axis, AxisValueSign axisValueSign)
		{
			Axis = axis;
			AxisValueSign = axisValueSign;
		}

		public HotInputCombination(int buttonCode)
		{
			PrimaryButton = buttonCode;
		}

		public HotInputCombination(int primaryButtonCode, int secondaryButtonCode)
		{
			PrimaryButton = primaryButtonCode;
			SecondaryButton = secondaryButtonCode;
		}

		/// <summary>
		/// True only when neither button nor the axis is set. AxisValueSign is not checked, so a
		/// sign left without an axis still counts as empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (!PrimaryButton.HasValue && !SecondaryButton.HasValue)
				{
					return !Axis.HasValue;
				}
				return false;
			}
		}

		public void Clear()
		{
			Axis = null;
			AxisValueSign = null;
			PrimaryButton = null;
			SecondaryButton = null;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (this == obj)
			{
				return true;
			}
			// Exact runtime type match is required, so a subclass instance never equals a base
			// instance, even with the same fields.
			if (obj.GetType() != GetType())
			{
				return false;
			}
			return Equals((HotInputCombination)obj);
		}
	}
}
