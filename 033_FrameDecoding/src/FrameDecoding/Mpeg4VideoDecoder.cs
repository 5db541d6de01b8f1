/*
 * Drives a native MPEG-4 decoder through six opaque handles held in fields and guarded by
 * syncRoot. Init stores the spec data, frees any earlier native state, creates new handles, and
 * derives the frame and plane sizes from the header. DecodeWithPrimary then decodes one packet
 * against the last good frame and converts the result to BGR into the request. FreeUnmanaged frees
 * the handles and clears initialized. Release runs it once, from either Dispose or the finalizer,
 * and reports errors instead of throwing. When useFallbackDecoder is set, decoding is redirected
 * to DecodeMain.
 */
namespace FrameDecoding
{

using Gardalor.Decoders.Decoders.Video.Common;

 
using System;
using Gardalor;
 

    
    internal partial class Mpeg4VideoDecoder: VideoDecoderBase3,  IDisposable
    {

       /// <summary>
       /// specInitData holds the last array given to Init and is returned by GetSpecInitData even
       /// when that Init failed.
       /// </summary>
       private byte[] extraData,
       specInitData;
   
      /// <summary>
      /// lumaSize is the Y plane at aligned size and chromaSize a quarter of it; for example,
      /// 320x240 gives 76800 and 19200 bytes.
      /// </summary>
      private int
         lumaSize,
         chromaSize;
   
      private bool initialized;
      /// <summary>
      /// Volatile because DecodeWithPrimary reads it before taking syncRoot.
      /// </summary>
      private volatile bool useFallbackDecoder;
   private bool disposed;
      /// <summary>
      /// Output of the last successful decode; it is the reference for the next decode and the
      /// conversion source when a decode fails.
      /// </summary>
      private byte[] lastFrame;

      private byte frameFlags;
      
      public override byte[] GetSpecInitData()
      {
          return specInitData;
      }
      
      
      public override bool IsInitialized()
      {
          return initialized;
      }
      
       /// <summary>
       /// Serialises Init, decoding and FreeUnmanaged so the handles cannot be swapped or freed in
       /// the middle of a call.
       /// </summary>
       readonly object syncRoot = new object();
       nint
decoderHandle = IntPtr.Zero,
headerHandle = IntPtr.Zero,
stateHandle = IntPtr.Zero,
renderHandle = IntPtr.Zero,
frameHandle = IntPtr.Zero,
auxHandle = IntPtr.Zero;
       
       
       public Mpeg4VideoDecoder()
       { 
pixelFormat = McPixelFormats.YUV420P;
}
       
       /// <summary>
       /// The finalizer passes false, but Release ignores the flag and frees native state either
       /// way.
       /// </summary>
       ~Mpeg4VideoDecoder()
       {
           
Release(false);
}
       
       public void Dispose()
       {
           Release(true);
           // Native state is already freed here, so the finalizer would have nothing left to do.
           GC.SuppressFinalize(this);
       }
       
       public override unsafe int Init(byte[] specData)
       {
           lock (syncRoot)
           {
specInitData = specData;
// FreeUnmanaged takes syncRoot again, which a Monitor permits on the same thread, and does nothing
// if not initialized.
FreeUnmanaged( );

nint decoder = IntPtr.Zero;
nint header = IntPtr.Zero;
nint state = IntPtr.Zero;
nint render = IntPtr.Zero;
nint frame = IntPtr.Zero;
nint aux = IntPtr.Zero;
int result;

fixed(byte* data = specData) 
{
// specData.Length is read, so a null specData throws here.
result = Mpeg4Native.InitializeMpeg4Decoder(data, (uint)specData.Length, &decoder, &header, &state, &render, &frame, &aux);
}

// On failure no handles are stored, and initialized stays false because FreeUnmanaged has cleared
// it.
if(result != 0)
{
return result;
}

// blockCountX/Y take the header dimensions, and the frame sizes round up to a multiple of 8; for
// example, 350 becomes 352.
blockCountX = Mpeg4Native.GetFrameWidth(&header);
blockCountY = Mpeg4Native.GetFrameHeight(&header);

frameWidth = ImageMath.ImageMath.AlignUp(blockCountX, 8);
frameHeight = ImageMath.ImageMath.AlignUp(blockCountY, 8);

Mpeg4Native.GetRenderBytesPerPixel(&render);

lumaSize = frameWidth * frameHeight;
chromaSize = lumaSize >> 2;

decoderHandle = decoder;
headerHandle = header;
stateHandle = state;
renderHandle = render;
frameHandle = frame;
auxHandle = aux;

initialized = true;

return result;


}

        }

        
        public override DecodeStatus Decode_B(EncodedVideoFrame rawUndecodedVideoData, VideoDecodingParams videoDataDecodingParams, ref VideoConversionRequest decodedVideoData)
        {
            throw new NotImplementedException("Decode_B");
        }

        public override unsafe DecodeStatus DecodeWithPrimary(EncodedVideoFrame frame, VideoDecodingParams parameters, ref VideoConversionRequest request)
        {

if(useFallbackDecoder)
{
 return DecodeMain(frame, parameters, ref request);
}


lock (syncRoot)
{
if(!initialized)
{
return DecodeStatus.Fail;
}

nint decoder = decoderHandle,
header = headerHandle,
state = stateHandle,
frameState = frameHandle,
aux = auxHandle;

 short[] blockInfo = new short[8];

// chromaSize*6 equals one luma plane plus two quarter-size chroma planes; for example, 19200*6 =
// 115200 bytes for 320x240.
byte[] outputBuffer = new byte[chromaSize * 6];

byte[] previousFrame = lastFrame;

// Before any successful decode, a zero-filled frame of the same 4:2:0 size serves as the
// reference.
if(previousFrame == null)
{
previousFrame = new byte[(frameWidth * frameHeight * 3) / 2];
}

int result;

fixed(byte* flag = new byte[1])
{
 var packet = frame.Packet;

fixed(byte* source = &packet.GetArray( )[packet.GetOffset( )], output = outputBuffer, previous = &previousFrame[0])            
{
fixed( short* info = blockInfo)
{
 
 byte* resultData;
         
         uint resultLength;
             
 
 result = Mpeg4Native.DecodeMpeg4Frame(source, (uint)packet.Length, &decoder, &header, &state, &frameState, &aux, &resultData, &resultLength, 2, info, output, previous, flag);
 
 }
}
}


// Only a successful decode replaces lastFrame, so a failure leaves the previous picture in place.
if(result == 0)
{
 lastFrame = outputBuffer;
}

// Conversion runs before the result check, so on failure the request still receives the previous
// good frame.
FrameConverter.ConvertYCbCr420ToBgr(lastFrame, frameWidth, frameHeight, ref request);

// Marks the request as carrying video data in addition to the types the caller asked for.
request.RequiredTypes = parameters.RequiredTypes | VideoRequiredTypes.VST_VIDEO_DATA;


if(result != 0)
{
return DecodeStatus.Fail;
}

return DecodeStatus.Success;
}

        }
        
        
       public override unsafe void FreeUnmanaged()
       {
           lock (syncRoot)
           {	
// Returns early when not initialized, so a second call frees nothing twice.
if(!initialized)
{
 return;
}

nint decoder = decoderHandle,
header = headerHandle,
state = stateHandle,
render = renderHandle,
frame = frameHandle,
aux = auxHandle;

// The free call takes the handles by pointer; the values it leaves behind are written back to the
// fields.
Mpeg4Native.FreeMpeg4Decoder(&decoder, &header, &state, &render, &frame, &aux);

decoderHandle = decoder;
headerHandle = header;
stateHandle = state;
renderHandle = render;
frameHandle = frame;
auxHandle = aux;

initialized = false;



           
           }
}


       void Release(bool disposing)
       {
           
// The disposed flag makes this run once. Any exception from FreeUnmanaged is reported rather than
// rethrown, and disposed is set either way.
if(!disposed)
{
 try
    {

      FreeUnmanaged( );

	         
    }
    catch(Exception e)
    {
      Contracts.ErrorReporter.Report(e, "Error cleaning MPEG4 Decoder resources.Try to use an alternative decoder for this stream.");  
   }
   disposed = true;
}
}
    }
}
