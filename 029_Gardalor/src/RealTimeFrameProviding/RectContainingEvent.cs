 using System;
using System.Windows;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// Базовый класс реального события, содержащий прямоугольник.
	/// Позволяет после добавления события передать его на отрисовку всем клиентам, чтобы они отобразили его.
	/// </summary>
	[Serializable]
	[SerializationMarker]
	public abstract class RectContainingEvent : RawEvent
	{
		/// <summary>
		/// X-координата верхнего левого угла прямоугольника.
		/// </summary>
		[EventFieldIsUsedInHttpApi("Left"), EventFieldSaveableOrScenariesUsable(0, false)]
		public double X;

		/// <summary>
		/// У-координата верхнего левого угла прямоугольника.
		/// </summary>
		[EventFieldSaveableOrScenariesUsable(1, false), EventFieldIsUsedInHttpApi("Top")]
		public double Y;

		/// <summary>
		/// Ширина.
		/// </summary>
		[EventFieldIsUsedInHttpApi, EventFieldSaveableOrScenariesUsable(2, false)]
		public double Width;

		/// <summary>
		/// Высота.
		/// </summary>
		[EventFieldSaveableOrScenariesUsable(3, false), EventFieldIsUsedInHttpApi]
		public double Height;

		/// <summary>
		/// Получить или установить прямоугольник.
		/// </summary>
		public Rect Rect
		{
			// A new Rect is built on each read. A negative width or height makes the Rect
			// constructor throw.
			get
			{
                return new Rect(X, Y, Width, Height);
			}
			// Copies the four components back into the fields that are saved and exposed over
			// HTTP.
			set
			{
				X = value.X;
				Y = value.Y;
				Width = value.Width;
				Height = value.Height;
			}
		}
	}
}
