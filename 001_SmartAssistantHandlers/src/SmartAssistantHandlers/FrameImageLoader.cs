/*
 * Fetches a single archived frame for a channel at a given moment from the archive server over
 * authorized HTTP and returns the image bytes with the response's leading header block removed.
 * GetFrameData builds the request URL and calls FetchFrameBytesAsync, which strips everything up
 * to the first blank line. The first frame seen for each channel is decoded by NeedsRefetch, and
 * when the image is 240 wide or 180 high the same URL is requested once more. The set of
 * already-checked channels lives for the lifetime of the instance and is shared by concurrent
 * calls.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Util;

namespace SmartAssistantHandlers
{
	internal class FrameImageLoader : IFrameDataProvider, EventAttachments.IBotComponent
	{
		private readonly MessengerBotCommon.ArchiveSettings _archiveSettings;

		/// <summary>
		/// Only the keys matter; a channel is added the first time it is checked and is never
		/// removed, so each channel is inspected at most once per instance.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, bool> _checkedChannels = new ConcurrentDictionary<Guid, bool>();

		public FrameImageLoader(MessengerBotCommon.ArchiveSettings archiveSettings)
		{
			this._archiveSettings = archiveSettings;
		}

		public async Task<byte[]> GetFrameData(AuthInfo authInfo, Guid channelId, DateTime time)
		{
			string srv = this._archiveSettings.GetConnectionSettings().GetServerUrl("127.0.0.1");
			var photoUri = string.Format("{0}/mobile?oneframeonly=true&channelid={1}",
				srv, channelId);
			photoUri += "&resolutionX=1920&resolutionY=1280&mode=archive";
			// The time is written as day.month.year hour:minute:second.millisecond, for example
			// 05.03.2024 14:07:09.250.
			photoUri += string.Format("&starttime={0:dd.MM.yyyy HH:mm:ss.fff}", time);
			photoUri += "&withcontenttype=true";
			var photo = await this.FetchFrameBytesAsync(photoUri, authInfo);
			var cachedImage = this.NeedsRefetch(channelId, photo);
			if (!cachedImage)
			{
				return photo;
			}
			return await this.FetchFrameBytesAsync(photoUri, authInfo);
		}

		private bool NeedsRefetch(Guid channelId, byte[] frame)
		{
			// TryAdd returns false for a channel that is already recorded, so only the very first
			// frame for each channel is decoded; the check is atomic when calls overlap.
			if (!this._checkedChannels.TryAdd(channelId, true))
			{
				return false;
			}
			using (MemoryStream memoryStream = new MemoryStream(frame))
			{
				using (Bitmap bitmap = new Bitmap(memoryStream))
				{
					if (bitmap.Width == 240 || bitmap.Height == 180)
					{
						return true;
					}
					return false;
				}
			}
		}

		private async Task<byte[]> FetchFrameBytesAsync(string url, AuthInfo authInfo)
		{
			MessengerBotCommon.AuthorizedHttpClient httpClient = new MessengerBotCommon.AuthorizedHttpClient();
			MessengerBotCommon.HttpRequestSender.ApplyAuthorization(httpClient, authInfo);
			using (HttpResponseMessage httpResponseMessage = await httpClient.SendGetAsync(url))
			{
				byte[] array = await httpResponseMessage.Content.ReadAsByteArrayAsync();
				byte[] array2 = Encoding.UTF8.GetBytes("\r\n\r\n");
				// The payload starts just past the separator: if "\r\n\r\n" is found at offset 40,
				// copying starts at 44 and the result is 4 bytes plus the header shorter than the
				// response.
				int num = BinaryHelper.FindArray(array, array2, 0, 256) + array2.Length;
				byte[] array3 = new byte[array.Length - num];
				Buffer.BlockCopy(array, num, array3, 0, array3.Length);
				return array3;
			}
		}
	}
}
