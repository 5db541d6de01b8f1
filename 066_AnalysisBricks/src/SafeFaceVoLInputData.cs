/*
 * Builds the input for CVFaceVoLProcessor: the frame's Target plus a face ellipse given as an
 * absolute center point and half-axis size.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeFaceVoLInputData : SafeData<FaceVoLInputData>
    {
        public SafeFaceVoLInputData(SafeImage image, AbsPoint faceEllipseCenter, AbsSize faceEllipseHalfAxisSize)
        {
            Target = new FaceVoLInputData 
			{ 
				Frame = image.Target,
				FaceEllipseCenter = faceEllipseCenter,
				FaceEllipseHalfAxisSize = faceEllipseHalfAxisSize
			};
        }
    }
}
