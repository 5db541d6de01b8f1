/*
 * Gives each vehicle image a colour by picking the highest-scoring entry of a fixed palette from
 * model output. VehicleAttributeClassifier loads the "vae" model, builds a TensorRT or Tensorflow
 * invoker, and Classify forwards to its InferColors. The Tensorflow invoker embeds frames one by
 * one and reads a colour block and a vehicle type block from each output, mapping the type to a
 * category. The TensorRT invoker first resizes frames to 60 by 60, runs them as one batch and
 * reads only the colour block. Both use the same palette and the same ArgMax rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NeuralInference
{
    internal sealed class TensorflowVehicleAttributes : IObjectColorInvoker, IDisposable
    {
        /// <summary>
        /// Palette indexed by the model's colour scores: the highest score at position i selects
        /// Colors[i]. The order must follow the model's outputs, and the length of 10 sets how many
        /// scores are read.
        /// </summary>
        private static readonly Gardalor.Analysis.ObjectColor[] Colors = new Gardalor.Analysis.ObjectColor[10]
        {
            new Gardalor.Analysis.ObjectColor(0.87058824f, 0.8666667f,  0.8980392f ),
            new Gardalor.Analysis.ObjectColor(0.84313726f, 0.078431375f,  0.0f      ),
            new Gardalor.Analysis.ObjectColor(0.11764706f, 0.11764706f, 0.11764706f),
            new Gardalor.Analysis.ObjectColor(1.0f,         1.0f,         1.0f       ),
            new Gardalor.Analysis.ObjectColor(0.4509804f,  0.47843137f, 0.52156866f),
            new Gardalor.Analysis.ObjectColor(0.19607843f, 0.54901963f, 0.32941177f),
            new Gardalor.Analysis.ObjectColor(0.3137255f,  0.5882353f, 0.76862746f),
            new Gardalor.Analysis.ObjectColor(0.6666667f,  0.50980395f, 0.27450982f),
            new Gardalor.Analysis.ObjectColor(0.9411765f,  0.7294118f,  0.14117648f),
            new Gardalor.Analysis.ObjectColor(0.26666668f, 0.7058824f,  0.7058824f )
        };

        /// <summary>
        /// Entry i matches the i-th score after the colour block. The length of 8 fixes how many
        /// type scores InferAttributes copies.
        /// </summary>
        private static readonly string[] VehicleTypes = new string[8]
        {
            "minivan",
            "sedan",
            "SUV",
            "light passenger vehicle",
            " small-sized truck",
            "business purpose vehicle/MPV",
            "HGV/large truck",
            "large-sized bus",
        };

        /// <summary>
        /// Keys must equal the VehicleTypes strings exactly, including the leading space of the
        /// small truck entry, because InferAttributes looks up the chosen string and a miss throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Gardalor.Analysis.VehicleCategories> VehicleCategoryMap = new Dictionary<string, Gardalor.Analysis.VehicleCategories>
        {
            { "minivan", ClassMapping.GetVehicleCategory("truck") },
            { "sedan", ClassMapping.GetVehicleCategory("car") },
            { "SUV", ClassMapping.GetVehicleCategory("car") },
            { "light passenger vehicle", ClassMapping.GetVehicleCategory("car") },
            { " small-sized truck", ClassMapping.GetVehicleCategory("truck") },
            { "business purpose vehicle/MPV", ClassMapping.GetVehicleCategory("car") },
            { "HGV/large truck", ClassMapping.GetVehicleCategory("truck") },
            { "large-sized bus", ClassMapping.GetVehicleCategory("bus") },
        };

        private readonly SharedModelCache<AttributeModel> m_ModelCache;

        public TensorflowVehicleAttributes(byte[] modelData, string deviceName)
        {
            m_ModelCache = new SharedModelCache<AttributeModel>(modelData, deviceName);
        }

        public List<Gardalor.Analysis.ObjectColor> InferColors(List<Gardalor.Common.FrameData> frames)
        {
            // ToList runs InferColor for each frame at once, in order, giving one colour per
            // frame.
            return frames.Select(InferColor).ToList();
        }

        public ModelInvokers.StatusCodes Status()
        {
            return m_ModelCache.Model.CurrentStatus();
        }

        public void Dispose()
        {
            m_ModelCache?.Dispose();
        }

        private Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories> InferAttributes(Gardalor.Common.FrameData frame)
        {
            // The output must hold at least 18 floats: 10 colour scores followed by 8 type scores.
            var array = m_ModelCache.Model.Embed(frame);

            // Определение цвета
            float[] colorArray = new float[Colors.Length];
            // BlockCopy counts bytes, so 10 floats are 40 bytes. A source array shorter than that
            // makes it throw ArgumentException.
            Buffer.BlockCopy(array, 0, colorArray, 0, colorArray.Length * 4);
            var colorIndex = ArgMax(colorArray);
            Gardalor.Analysis.ObjectColor color = Colors[colorIndex];

            // Определение категории
            float[] categoryArray = new float[VehicleTypes.Length];
            // Type scores start at byte offset 40, which is float index 10, and span 32 bytes for
            // the 8 types.
            Buffer.BlockCopy(array, colorArray.Length * 4, categoryArray, 0, categoryArray.Length * 4);
            var categoryIndex = ArgMax(categoryArray);
            string vehicleType = VehicleTypes[categoryIndex];
            // Example: if the highest type score is at index 1, vehicleType is "sedan" and the
            // category is whatever ClassMapping returns for "car".
            Gardalor.Analysis.VehicleCategories vehicleCategory = VehicleCategoryMap[vehicleType];

            return new Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories>( color, vehicleCategory );
        }

        /// <summary>
        /// Strict greater-than keeps the first of equal maxima, so {0.2, 0.7, 0.7} gives 1. If no
        /// value exceeds float.MinValue, for example with an empty array or all NaN, the result
        /// stays int.MinValue and the caller's array index throws.
        /// </summary>
        private static int ArgMax(float[] values)
        {
            float num = float.MinValue;
            int result = int.MinValue;

            for (int i = 0; i < values.Length; i++)
            {
                float num2 = values[i];
                if (num2 > num)
                {
                    num = num2;
                    result = i;
                }
            }

            return result;
        }

        private Gardalor.Analysis.ObjectColor InferColor(Gardalor.Common.FrameData frame)
        {
            // The colour is Item1, but InferAttributes also parses the type block, so a short
            // output fails this call as well.
            return InferAttributes(frame).Item1;
        }
    }

    internal class AttributeModel : EmbeddingModel
    {
        public AttributeModel(byte[] modelData, string deviceName) : base(20, modelData, deviceName, 60, 60)
        {
        }
    }

    internal class VehicleAttribExtractorModel : ChunkedOutputModel
    {
        public VehicleAttribExtractorModel(IntPtr handle, int width, int height) : base(AnalyseTools.NeuralNetworks.ModelType.VehicleAttribExtractor, handle, width, height)
        {
        }
    }

    internal sealed class TensorRtVehicleAttributes : IObjectColorInvoker, IDisposable
    {
        private static readonly Gardalor.Analysis.ObjectColor[] Colors = new Gardalor.Analysis.ObjectColor[10]
        {
            new Gardalor.Analysis.ObjectColor(0.87058824f, 0.8666667f,  0.8980392f ),
            new Gardalor.Analysis.ObjectColor(0.84313726f, 0.078431375f,  0.0f      ),
            new Gardalor.Analysis.ObjectColor(0.11764706f, 0.11764706f, 0.11764706f),
            new Gardalor.Analysis.ObjectColor(1.0f,         1.0f,         1.0f       ),
            new Gardalor.Analysis.ObjectColor(0.4509804f,  0.47843137f, 0.52156866f),
            new Gardalor.Analysis.ObjectColor(0.19607843f, 0.54901963f, 0.32941177f),
            new Gardalor.Analysis.ObjectColor(0.3137255f,  0.5882353f, 0.76862746f),
            new Gardalor.Analysis.ObjectColor(0.6666667f,  0.50980395f, 0.27450982f),
            new Gardalor.Analysis.ObjectColor(0.9411765f,  0.7294118f,  0.14117648f),
            new Gardalor.Analysis.ObjectColor(0.26666668f, 0.7058824f,  0.7058824f )
        };

        private readonly SequenceEmbedder<VehicleAttribExtractorModel> m_Embedder;
        private readonly Gardalor.Common.IImageScaler m_ImageProcessor;
        private readonly ModelInvokers.StatusCodes m_Status;

        public TensorRtVehicleAttributes(byte[] modelData, ComputeDevice device, Gardalor.Common.IImageScaler imageProcessor)
        {
            try
            {
                m_Embedder = new SequenceEmbedder<VehicleAttribExtractorModel>(modelData, device);
                // Status() reads the unassigned field's zero default, so m_Status becomes just
                // this flag.
                m_Status = Status() | ModelInvokers.StatusCodes.Initialized;
            }
            catch
            {
                m_Status = Status() | ModelInvokers.StatusCodes.InitializeFail;
            }

            // Assigned after the try/catch, so the scaler is set even when building the embedder
            // failed.
            m_ImageProcessor = imageProcessor;
        }

        public ModelInvokers.StatusCodes Status()
        {
            return m_Status;
        }

        public List<Gardalor.Analysis.ObjectColor> InferColors(List<Gardalor.Common.FrameData> frames)
        {
            var result = new List<Gardalor.Analysis.ObjectColor>();

            // Every frame is scaled to 60 by 60 at Good quality first, and the whole list then
            // goes to EmbedBatch as one batch.
            var resized = frames.Select(Resize).ToList();

            foreach (var predicted in m_Embedder.EmbedBatch(resized))
            {
                float[] array = new float[Colors.Length];
                // Only the first 10 floats of each output, the colour block, are copied; any later
                // values are ignored.
                Buffer.BlockCopy(predicted, 0, array, 0, array.Length * 4);
                var index = ArgMax(array);

                result.Add(Colors[index]);
            }

            return result;
        }

        public void Dispose()
        {
            m_Embedder?.Dispose();
        }

        private static int ArgMax(float[] values)
        {
            float num = float.MinValue;
            int result = int.MinValue;

            for (int i = 0; i < values.Length; i++)
            {
                float num2 = values[i];
                if (num2 > num)
                {
                    num = num2;
                    result = i;
                }
            }

            return result;
        }

        private Gardalor.Common.FrameData Resize(Gardalor.Common.FrameData frame)
        {
            return m_ImageProcessor.Resize(frame, new System.Drawing.Size(60, 60), Gardalor.Services.ScaleQuality.Good);
        }
    }

    public class VehicleAttributeClassifier : IDisposable
    {
        private readonly IObjectColorInvoker m_Invoker;
        private readonly bool m_Found;

        public VehicleAttributeClassifier(ComputeDevice device, Gardalor.Common.IImageScaler imageProcessor)
        {
            // With no library path, m_Invoker stays null and Status returns NotFound, so Classify
            // needs a found library.
            var name = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            if (string.IsNullOrEmpty(name))
            {
                m_Found = false;
                return;
            }

            m_Found = true;

            var bytes = ModelFileLoader.LoadModel(name, "vae");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    m_Invoker = new TensorRtVehicleAttributes(bytes, device, imageProcessor);
                    return;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    m_Invoker = new TensorflowVehicleAttributes(bytes, device.Name());
                    return;
                default:
                    throw new ArgumentOutOfRangeException("GetFramework",
                                                          string.Format("Unknown neural network framework: {0}",
                                                                        FrameworkLocator.GetFramework()));
            }
        }

        public ModelInvokers.StatusCodes Status
        {
            get { return m_Found ? m_Invoker.Status() : ModelInvokers.StatusCodes.NotFound; }
        }

        public void Dispose()
        {
            m_Invoker?.Dispose();
        }

        public List<Gardalor.Analysis.ObjectColor> Classify(List<Gardalor.Common.FrameData> frames)
        {
            // Returns colours only, one per input frame.
            return m_Invoker.InferColors(frames);
        }
    }
}
