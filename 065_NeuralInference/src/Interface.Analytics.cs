/*
 * Defines two plain data holders: ClassifiedBox, an immutable pairing of a rectangle, a class and
 * an integer index, and ScaleSettings, a set of public mutable scale bounds with a style and a
 * quality.
 */
namespace NeuralInference
{
    public class ClassifiedBox
    {
        [System.Runtime.CompilerServices.SpecialName]
        public System.Windows.Rect GetBox()
        {
            return _box;
        }

        private readonly System.Windows.Rect _box;

        [System.Runtime.CompilerServices.SpecialName]
        public Gardalor.Analysis.PossibleClasses GetClassification()
        {
            return _classification;
        }

        private readonly Gardalor.Analysis.PossibleClasses _classification;

        [System.Runtime.CompilerServices.SpecialName]
        public int GetIndex()
        {
            return _index;
        }

        private readonly int _index;

        public ClassifiedBox(System.Windows.Rect box, Gardalor.Analysis.PossibleClasses classification, int index)
        {
            _box = box;
            _classification = classification;
            _index = index;
        }
    }

    public class ScaleSettings
    {
        public float MinScaleX;

        public float MaxScaleX;

        public float MinScaleY;

        public float MaxScaleY;

        public ImageHelpers.OverlayStyle Style;

        public Gardalor.Services.ScaleQuality Quality;

        /// <summary>
        /// By default, scales from 0.01 to 1 are allowed on both axes, with no style and Normal
        /// quality.
        /// </summary>
        public ScaleSettings()
        {
            MinScaleX = 0.01f;
            MaxScaleX = 1f;
            MinScaleY = 0.01f;
            MaxScaleY = 1f;
            Style = null;
            Quality = Gardalor.Services.ScaleQuality.Normal;
        }

       /// <summary>
       /// Runs the default constructor first, then copies the four bounds and Style from the
       /// config. Quality is not taken from the config and stays Normal.
       /// </summary>
       public ScaleSettings(ImageHelpers.DetectorConfig o) : this()
        {
            MinScaleY = o.MinScaleY;
            MaxScaleY = o.MaxScaleY;
            MinScaleX = o.MinScaleX;
            MaxScaleX = o.MaxScaleX;
            Style =
                o.Style;
        }
    }
}
