/*
 * Produces a JPEG snapshot for an event attachment. It gets the raw frame for the channel and time
 * from the frame data provider and decodes it into a bitmap. The face region from the attachment
 * is drawn onto the bitmap before it is re-encoded. An empty frame and any exception both yield
 * null, and exceptions are logged rather than rethrown.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Action_;

namespace SmartAssistantHandlers
{
	internal class PhotoFetcher
	{
		private readonly IFrameDataProvider _frameDataProvider;

		public PhotoFetcher(IFrameDataProvider frameDataProvider)
		{
			this._frameDataProvider = frameDataProvider;
		}

		public async Task<byte[]> GetPhotoAsync(AuthInfo authInfo, EventAttachments.AttachmentInfo attachment, Guid channelId, DateTime time)
		{
			byte[] result;
			try
			{
				byte[] array = await this._frameDataProvider.GetFrameData(authInfo, channelId, time);
				if (array.Length == 0)
				{
					result = null;
				}
				else
				{
					MemoryStream memoryStream = new MemoryStream();
					try
					{
						MemoryStream memoryStream2 = new MemoryStream(array);
						try
						{
							// GDI+ needs a Bitmap's source stream to stay open while the Bitmap is
							// used, which is why the bitmap is disposed in an inner finally before
							// memoryStream2.
							Bitmap bitmap = new Bitmap(memoryStream2);
							try
							{
								IdentifiedFacesHelper.DrawFaceRegionOnFaceImage(bitmap, attachment);
								bitmap.Save(memoryStream, ImageFormat.Jpeg);
							}
							finally
							{
								bitmap?.Dispose();
							}
						}
						finally
						{
							memoryStream2?.Dispose();
						}
						// The output stream is still open here, because it is disposed only in the
						// outer finally that follows.
						result = memoryStream.ToArray();
					}
					finally
					{
						memoryStream?.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				ServiceNames.Diagnostics2.LogError(ex, "Error during getting photo");
				result = null;
			}
			return result;
		}
	}
}
