namespace NeuralInference
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    // The batch calls of the TensorRT contexts: frames (or vectors) in, one result per input out.

    internal abstract partial class DetectorBase
    {
        public unsafe List<IReadOnlyList<Detection>> DetectBatch(List<ScaledImageInput> inputs)
        {
            var pins = new GCHandle[inputs.Count];
            var patches = new PatchOffset[inputs.Count];
            try
            {
                for (var i = 0; i < inputs.Count; i++)
                {
                    var image = inputs[i].Image;
                    pins[i] = GCHandle.Alloc(image.GetPixelData(), GCHandleType.Pinned);
                    patches[i].Input = new PackedHeader
                    {
                        Width = image.GetWidth(),
                        Height = image.GetHeight(),
                        Data = (byte*)pins[i].AddrOfPinnedObject(),
                        Length = image.GetBitsPerPixel() / 8
                    };
                    patches[i].ScaleX = inputs[i].ScaleX;
                    patches[i].ScaleY = inputs[i].ScaleY;
                }

                fixed (PatchOffset* patchPtr = patches)
                {
                    BatchBoxResult* result = NativeTrtMethods.TRTDetect(this.NativeHandle, new DetectionInput { Count = inputs.Count, Inputs = patchPtr });
                    var detections = new List<IReadOnlyList<Detection>>(result->Count);
                    for (var i = 0; i < result->Count; i++)
                    {
                        detections.Add(this.ConvertBoxes(result->Items[i]));
                    }

                    NativeTrtMethods.DisposeBatchBoxDetectionResult(result);
                    return detections;
                }
            }
            finally
            {
                foreach (var pin in pins)
                {
                    if (pin.IsAllocated)
                    {
                        pin.Free();
                    }
                }
            }
        }
    }

    internal abstract partial class ChunkedOutputModel
    {
        public unsafe List<float[]> EmbedImages(List<Gardalor.Common.FrameData> images)
        {
            var pins = new GCHandle[images.Count];
            var headers = new PackedHeader[images.Count];
            try
            {
                for (var i = 0; i < images.Count; i++)
                {
                    pins[i] = GCHandle.Alloc(images[i].GetPixelData(), GCHandleType.Pinned);
                    headers[i] = new PackedHeader
                    {
                        Width = images[i].GetWidth(),
                        Height = images[i].GetHeight(),
                        Data = (byte*)pins[i].AddrOfPinnedObject(),
                        Length = images[i].GetBitsPerPixel() / 8
                    };
                }

                fixed (PackedHeader* headerPtr = headers)
                {
                    FloatVectorResult* result = NativeTrtMethods.TRTPredict(this.NativeHandle, new PredictionRequest { Count = images.Count, Inputs = headerPtr });
                    List<float[]> chunks = this.SplitOutput(result, images.Count);
                    NativeTrtMethods.DisposeFloatVector(result);
                    return chunks;
                }
            }
            finally
            {
                foreach (var pin in pins)
                {
                    if (pin.IsAllocated)
                    {
                        pin.Free();
                    }
                }
            }
        }
    }

    internal abstract partial class SplitOutputModel
    {
        public unsafe List<float[]> TransformVectors(List<float[]> vectors)
        {
            var pins = new GCHandle[vectors.Count];
            var inputs = new FloatVectorResult[vectors.Count];
            try
            {
                for (var i = 0; i < vectors.Count; i++)
                {
                    pins[i] = GCHandle.Alloc(vectors[i], GCHandleType.Pinned);
                    inputs[i] = new FloatVectorResult { Length = vectors[i].Length, Values = (float*)pins[i].AddrOfPinnedObject() };
                }

                fixed (FloatVectorResult* inputPtr = inputs)
                {
                    FloatVectorResult* result = NativeTrtMethods.TRTPredict4Vector(this.NativeHandle, new VectorBatchInput { Count = vectors.Count, Vectors = inputPtr });
                    List<float[]> chunks = SplitOutput(result, vectors.Count);
                    NativeTrtMethods.DisposeFloatVector(result);
                    return chunks;
                }
            }
            finally
            {
                foreach (var pin in pins)
                {
                    if (pin.IsAllocated)
                    {
                        pin.Free();
                    }
                }
            }
        }
    }
}
