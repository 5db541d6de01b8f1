/*
 * Input wrappers for three processors. SafeFireInputData and SafeVoLInputData store one image's
 * Target as Frame, and SafeEmbeddingData pairs two float images as Emb1 and Emb2; they feed
 * CVPixelwiseFireProcessor, CVVoLProcessor and CVCosineSimilarity.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public class SafeFireInputData : SafeData<FireInputData>
    {
        public SafeFireInputData(SafeImage image)
        {
            Target = new FireInputData { Frame = image.Target };
        }
    }

    public class SafeVoLInputData : SafeData<VoLInputData>
    {
        public SafeVoLInputData(SafeImage image)
        {
            Target = new VoLInputData { Frame = image.Target };
        }
    }

    public class SafeEmbeddingData : SafeData<EmbeddingData>
    {
        public SafeEmbeddingData(SafeFloatImage emb1, SafeFloatImage emb2)
        {
            Target = new EmbeddingData 
			{ 
				Emb1 = emb1.Target,
				Emb2 = emb2.Target
			};
        }
    }
}
