/*
 * Class with no members; it holds no constants or state.
 */
namespace Gardalor.GUI
{
	public class VideoViewerConstants
	{
	}
}
