using System;

namespace Mp4Boxes
{
	[Obsolete("Устарело от 01.10.2014. Следует использовать RangeNormalization")]
	public static class ValueScaler
	{
		/// <summary>
		/// Приводит число из одного диапазона в другой
		/// </summary>
		/// <param name="orig">Анализируемое число</param>
		/// <param name="origLeft">Левая граница диапазона</param>
		/// <param name="origRight">Правая граница диапазона</param>
		/// <param name="resultLeft">Левая граница нового диапазона</param>
		/// <param name="resultRight">Правая граница нового диапазона</param>
		/// <param name="rememberSign">Не учитывать знак</param>
		/// <returns>
		/// Возвращает значение orig, приведённое из диапазона [origLeft, origRight] в диапазон [resultLeft, resultRight]
		/// rememberSign - возвращает значение с тем же знаком, что у исходного
		/// </returns>
		public static int ScaleValue(int orig, int origLeft, int origRight, int resultLeft, int resultRight, bool rememberSign = false)
		{
			int num = orig;
			if (rememberSign)
			{
				num = Math.Abs(num);
			}
			// Linear map, for example 5 in [0,10] maps to [0,100] as 50. Math.Round uses banker's
			// rounding, so 2.5 becomes 2. The product is computed in int and can overflow before
			// the conversion to double.
			int num2 = (int)Math.Round((double)((num - origLeft) * (resultRight - resultLeft)) / (double)(origRight - origLeft) + (double)resultLeft);
			// With rememberSign, the absolute value is mapped and then the sign is put back, so -5
			// maps to -50. A zero input stays zero.
			if (rememberSign)
			{
				num2 *= Math.Sign(orig);
			}
			return num2;
		}
	}
}
