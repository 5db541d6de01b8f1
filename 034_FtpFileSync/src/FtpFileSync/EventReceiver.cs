/*
 * Polls an FTP server in the background. The constructor starts a loop that connects with retry,
 * then repeatedly downloads files, raises one event per file parsed from UTF-8 JSON, deletes old
 * files and waits the polling interval. Any failure other than cancellation is logged and the loop
 * reconnects. Dispose cancels the token, which ends the loop, and the loop then disposes the token
 * source.
 */
using System;
using PluginContracts;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommonTools;
using Lanviza.Lanviza.Jsons;
using Newtonsoft.Json;

namespace FtpFileSync
{
	public class EventReceiver : IDisposable
	{
		readonly int pollingInterval;
		readonly FtpConnector connector;
		event EventHandler<LanvizaEventDto> eventReceived;
		readonly CancellationTokenSource cancellation = new CancellationTokenSource();
		readonly EventDeserializer deserializer = new EventDeserializer();
		readonly FtpFileDownloader downloader = new FtpFileDownloader();
		readonly FileCleaner cleaner = new FileCleaner();
		public EventReceiver(int interval, FtpConnector ftpConnector)
		{
			pollingInterval = interval;
			connector = ftpConnector;
			// The loop starts at construction, so handlers added later only receive files raised
			// after they subscribe.
			Task.Run(ReceiveLoop, cancellation.Token);
		}
		public void AddEventReceived(EventHandler<LanvizaEventDto> handler)
		{
			eventReceived += handler;
		}
		public void RemoveEventReceived(EventHandler<LanvizaEventDto> handler)
		{
			eventReceived -= handler;
		}
		public void Dispose()
		{
			LanvizaPlugin.GetLogger().VeK570Na9GU("Lanviza. Finishing receiving events.");
			cancellation.Cancel();
		}
		async void ReceiveLoop()
		{
			while (!cancellation.IsCancellationRequested)
			{
				try
				{
					var token = cancellation.Token;
					using var client = await connector.ConnectWithRetryAsync(token); // we wrap in 'using' to close this connection even if exception was thrown
					// An exception leaves this inner loop and disposes the client, and the outer
					// loop then opens a new connection.
					while (!token.IsCancellationRequested)
					{

						RaiseEvents(await downloader.DownloadFilesAsync(client, token));
						await cleaner.DeleteOldFilesAsync(client, token);
						// Cancelling during the delay throws OperationCanceledException, which is
						// caught below and ends both loops.
						await Task.Delay(pollingInterval, token);
					}
				}
				catch (OperationCanceledException)
				{
					LanvizaPlugin.GetLogger().VeK570Na9GU("Lanviza. Events receiving canceled.");
				}
				catch (Exception e)
				{
					LanvizaPlugin.GetLogger().f9y57Vlv7Ml(e, "Lanviza. Error receiving events.");
				}
			}
			// The source is disposed here rather than in Dispose because the loop still reads its
			// token after Cancel.
			cancellation.Dispose();
		}
		void RaiseEvents(IEnumerable<byte[]> files)
		{
			// Each file has its own try, so one bad file does not stop later files from being
			// raised.
			foreach (var file in files)
			{
				try
				{
					var dto = deserializer.Deserialize(file);
					eventReceived?.Invoke(this, dto);
				}
				catch (Exception e)
				{
					LanvizaPlugin.GetLogger().f9y57Vlv7Ml(e, "Lanviza. Error receiving events.");
				}
			}
		}
	}
	class EventDeserializer
	{
		public LanvizaEventDto Deserialize(byte[] data)
		{
			// The whole byte array is decoded as UTF-8 and then parsed as JSON.
			return JsonConvert.DeserializeObject<LanvizaEventDto>(Encoding.UTF8.GetString(data));
		}
	}
}

namespace Lanviza
{
	public enum LanvizaRawEventType
	{
		[System.ComponentModel.Description("Plugins.Integration.Lanviza.EventTypes.DeviceMessage")]
		DeviceMessage = 0x01,
		[System.ComponentModel.Description("Plugins.Integration.Lanviza.EventTypes.OperatorCommand")]
		OperatorCommand = 0x02,
		[System.ComponentModel.Description("Plugins.Integration.Lanviza.EventTypes.AlarmMessage")]
		AlarmMessage = 0x04,
		[System.ComponentModel.Description("Plugins.Integration.Lanviza.EventTypes.ErrorMessage")]
		ErrorMessage = 0x08
	}
}
