/*
 * Decodes a JPEG held in an UndecodedData slice through JpegConverter, either into a full image
 * plus component planes or into a planar buffer only. Both paths read the header first to get
 * size, channel count and sampling, then reject JPEG_NONE. They size the planar buffer with
 * GetBufferSize from 8-aligned dimensions and accept Decode return codes 0 and -666. When the
 * one-byte flag that Decode writes comes back 0, the full path rescales the image to aligned size
 * and re-slices it as 3-channel 4:4:4. The scaledFrame field is reused across calls and dropped by
 * FreeUnmanaged.
 */
namespace FrameDecoding
{
using System;
 
using Gardalor;

	
	
	public class JpegFrameDecoder : SimpleVideoDecoderBase
   {

	   /// <summary>
	   /// Scratch target for the rescale path; it is kept between calls and reallocated only when
	   /// the aligned 24-bit size changes.
	   /// </summary>
	   byte[] scaledFrame;
	   
	 

	       public override bool NeedLock => true;
	        
	       
	       
	       public override void FreeUnmanaged()
	           
	       {
	           
scaledFrame = null;
}
	       
	       /// <summary>
	       /// Returns false on null data, a header error, JPEG_NONE, unsupported sampling, a decode
	       /// code other than 0 or -666, or any exception (which is logged). image and planes are
	       /// reused when their length already matches and replaced otherwise.
	       /// </summary>
	       public virtual unsafe bool TryDecodeFullFrame(BufferContracts.UndecodedData data, ref byte[] image, ref byte[] planes, ref Gardalor.Ipp_JPEG_SAMPLING sampling, ref int channels, ref int alignedWidth, ref int alignedHeight, ref int width, ref int height, ref int stride)
	       {

double quality = 0d;

if(data == null)
{
return false;
}
	           
	           try
	           {

var array = data.GetArray( );

fixed(byte* source = &array[data.GetOffset( )])
{
int jpegHeight = 0;
int jpegWidth = 0;
Gardalor.Ipp_JPEG_SAMPLING jpegSampling;
int padding;

 int jpegChannels;

 Gardalor.Ipp_JPEG_COLOR color;
 Gardalor.Ipp_JPEG_MODE 
jpegMode;


int result = Contracts.JpegConverter.ReadHeader(source, data.Length, &jpegWidth, &jpegHeight, &jpegChannels, &color, &jpegSampling, &jpegMode, &padding);

if(result != 0)
{
return false;
}


 if(jpegSampling == Gardalor.Ipp_JPEG_SAMPLING.JPEG_NONE)
{
 return false;
}


sampling = jpegSampling;

channels = jpegChannels;

width = jpegWidth;
height = jpegHeight;

// Stride covers width pixels at channels*8 bits. The aligned sizes round up to a multiple of 8;
// for example, a width of 641 becomes 648.
stride = ImageMath.ImageMath.GetStride(width, channels * 8);
alignedWidth = ImageMath.ImageMath.AlignUp(width, 8);
alignedHeight = ImageMath.ImageMath.AlignUp(height, 8);

byte[] buffer;

 // The caller's image array is reused only if its length equals height*stride exactly.
 if(image != null && image.Length == (height * stride) )
{
 buffer = image;	 
}

else
{
   
buffer = new byte[height * stride];
}

// For example, 4:4:4 with 3 channels at 648x480 gives 648*480*3 = 933120 bytes. For 4:2:0 or any
// unlisted sampling the result is -1 and the method returns false.
int planesSize = GetBufferSize(sampling, alignedWidth, alignedHeight, channels);

if(planesSize < 0)
{
return false;
}

if((planes == null) || planes.Length != planesSize)
{
 planes = new byte[planesSize];
}



// One-byte flag that Decode writes; a value of 0 selects the rescale path below.
byte[] h264 = new byte[1];


fixed(byte* imagePtr = buffer, planesPtr = planes, flagsPtr = h264)
{
byte* imageTarget = imagePtr;

byte* planesTarget = planesPtr;

int targetStride = stride;

// Mode 1 is passed with both an image and a planes target. TryDecodeCoefficients passes mode 2
// with a null image target instead.
result = Contracts.JpegConverter.Decode(source, data.Length, 1, &imageTarget, &jpegWidth, &jpegHeight, &targetStride, &planesTarget, flagsPtr, &quality);
}

if((result != 0) && (result != -666))
{
return false;
}


	   // The ref output now points at the decoded buffer even when a new array was allocated
	   // above.
	   image = buffer;

// On this path the outputs are overwritten to report 3 channels and 4:4:4 sampling, so they
// describe the rescaled planes rather than the source header.
if(image != null  && h264[0] == 0 )
{
  
    Contracts.ErrorReporter.GetLogger("ErrorDecoder").Warn("Old flag.JPEG 6.1 is not correctly projected"); 
  
     // Destination stride for alignedWidth at 24 bits; the buffer holds alignedHeight such rows.
     int NbpLineS = ImageMath.ImageMath.GetStride(alignedWidth, 24);
        int size = NbpLineS * alignedHeight;
        
         if(scaledFrame == null || scaledFrame.Length != size)
         {
            scaledFrame = new byte[size];
         }
      
     
            
            // The source is read as width x height at 3 bytes per pixel and scaled up to the
            // aligned size with medium quality.
            BitmapScaler.Scale(image, scaledFrame, 0, width, height, 3, ImageMath.ImageMath.GetStride(width, 24)
            
            , alignedWidth, alignedHeight, NbpLineS, IppScaleQuality.ippMedium);
    
    channels = 3;
    
    sampling = Gardalor.Ipp_JPEG_SAMPLING.JPEG_444;            
    
    
    // planes is passed by ref, so Slice may replace the array sized earlier from the header's
    // sampling.
    Contracts.ArraySlicer.Slice(scaledFrame, alignedWidth, alignedHeight, ref planes);
    
   
    
    }
	           }
		}
		catch(Exception e)
		{
Contracts.ErrorReporter.GetLogger("ErrorDecoder").Error(e,"Error with full decoding frame JPEG");
return false;
		   
		}
	           
	           return true;
	           
       }
	   
/// <summary>
/// Always allocates a fresh coefficients array and never reuses the caller's. It produces no image
/// and returns only the aligned dimensions, not the exact width and height.
/// </summary>
public virtual unsafe bool TryDecodeCoefficients(BufferContracts.UndecodedData data, ref 
byte[] coefficients, ref Gardalor.Ipp_JPEG_SAMPLING sampling, ref int channels, ref int alignedWidth, ref int alignedHeight)
	       {

double quality = 0d;

if(data == null)
{
return false;
}
	           
	           try
	           {

var array = data.GetArray( );

fixed(byte* source = &array[data.GetOffset( )])
{
int jpegHeight = 0;

int jpegWidth = 0;

Gardalor.Ipp_JPEG_SAMPLING jpegSampling;

int padding;

int jpegChannels;

 Gardalor.Ipp_JPEG_COLOR color;
Gardalor.Ipp_JPEG_MODE 
jpegMode;

byte 
decodeMode =2;

int result = Contracts.JpegConverter.ReadHeader(source, data.Length, &jpegWidth, &jpegHeight, &jpegChannels, &color, &jpegSampling, &jpegMode, &padding);

if(result != 0)
{
return false;
}

if(jpegSampling == Gardalor.Ipp_JPEG_SAMPLING.JPEG_NONE)
{
 return false;
}

sampling = jpegSampling;

channels = jpegChannels;

// The stride is only passed to Decode by pointer; it is not returned to the caller.
int stride = ImageMath.ImageMath.GetStride(jpegWidth, channels * 8);

alignedWidth = ImageMath.ImageMath.AlignUp(jpegWidth, 8);
alignedHeight = ImageMath.ImageMath.AlignUp(jpegHeight, 8);

int size = GetBufferSize(sampling, alignedWidth, alignedHeight, channels);

if(size < 0)
{
return false;
}

byte[] buffer = new byte[size];

byte[] h264 = new byte[1];

fixed(byte* bufferPtr = buffer, flagsPtr = h264)
{
byte* target = bufferPtr;

byte* imageTarget = null;

// Passing a null image target with mode 2 asks Decode for planar output only.
result = Contracts.JpegConverter.Decode(source, data.Length, decodeMode,  &imageTarget, &jpegWidth, &jpegHeight, &stride, &target, flagsPtr, &quality);
}

if((result != 0) && (result != -666))
{
return false;
}
	
	    // Unlike the full path, a zero flag is only logged here, and the buffer is still returned
	    // as a success.
	    if(h264[0] == 0)
	    {
  
  
    Contracts.ErrorReporter.GetLogger("ErrorDecoder").Warn("Old flag.JPEG 6.1 is not correctly projected"); 	        
	    }
	           coefficients = buffer;



                
}	
	           }
	           catch(Exception e)
	           {
Contracts.ErrorReporter.GetLogger("ErrorDecoder").Error(e, "Error JPEG CD");	               
		 return false;
	           }
	           
	           return true;
	           
	       }

/// <summary>
/// 4:4:4 and 4:2:2 both give width*height*channels, and 4:1:1 gives half of width*height*3 rounded
/// up, with channels ignored. Any other sampling yields -1, which both callers treat as failure.
/// </summary>
private static int GetBufferSize(Gardalor.Ipp_JPEG_SAMPLING sampling, int width, int height, int channels)
{

int size;

switch(sampling)
{
case Gardalor.Ipp_JPEG_SAMPLING.JPEG_444:

size = width * height * channels;

break;

case Gardalor.Ipp_JPEG_SAMPLING.JPEG_422:

	           size = width * height * channels;
	           
	           break;
	               
	       
	       case Gardalor.Ipp_JPEG_SAMPLING.JPEG_411:

// For example, 8x8 gives 192/2 + 0 = 96 bytes; the remainder term adds 1 only when width*height*3
// is odd.
size =(width * height * 3) / 2 + (width * height * 3) % 2;

	           break;
	               
	       case Gardalor.Ipp_JPEG_SAMPLING.JPEG_420:

	           size = -1;
	           break;

default:
 
 size = -1;
 
 break;	
}


	       
return size;

}
}
}
