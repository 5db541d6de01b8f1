/*
 * Event arguments carrying one untyped presented element, set only through the constructor.
 */
using System;

namespace Gardalor.GUI
{
	public class VideoViewerPresentedEventArgs : EventArgs
	{
		public object PresentedElement { get; }

		public VideoViewerPresentedEventArgs(object presentedElement)
		{
			PresentedElement = presentedElement;
		}
	}
}
