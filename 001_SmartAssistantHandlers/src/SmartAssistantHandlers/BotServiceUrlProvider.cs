/*
 * Supplies two service URLs, each worked out on first read and cached in a field. The bot URL
 * comes from a file in the application directory, falling back to a built-in default. The
 * assistant URL comes from a debug parameter when one is set, else from a default, and is logged
 * once it is worked out.
 */
using System;
using System.IO;
using Gardalor;
using EventAttachments;
using MessengerBotCommon;

namespace SmartAssistantHandlers
{
	class BotServiceUrlProvider : BotUrlProvider, IBotComponent
	{
		#region BotServiceUrlProvider
		private string? botUrl;
		private string? webServiceUrl;
		/// <summary>
		/// URL для доступа к веб-сервису бота.
		/// </summary>
		public override string BotUrl
		{
			get {
				// An empty cached value counts as unset, so an empty file or an empty assigned
				// value makes the next read consult the file again.
				if (!string.IsNullOrEmpty(botUrl)) {
					return botUrl;
				}

				botUrl = ReadText("BotUrl", "https://bot.service.example/", ErrorReporter.CreateWithDefaultContext("MessengerBotService"));
				return botUrl;
			}
			set { botUrl = value; }
		}

		/// <summary>
		/// URL основного веб-сервиса.
		/// </summary>
		public override string SmartAssistantUrl
		{
			get
			{
				if (!string.IsNullOrEmpty(webServiceUrl))
				{
					return webServiceUrl;
				}

				string webServiceAddress = DebugParams.Instance.DebugSmartAssistantParams.WebServiceAddress;
				// A non-empty debug address replaces the default, e.g. a local test service.
				webServiceUrl = !string.IsNullOrEmpty(webServiceAddress) ? webServiceAddress : "https://assistant.service.example/";

				ServiceNames.Diagnostics2?.Debug("SmartAssistantServiceUrl: " + webServiceUrl);
				return webServiceUrl;
			}
		}

		/// <summary>
		/// Returns the whole file text unchanged, including any trailing newline. If the file is
		/// missing, or a read error is logged, it returns the default.
		/// </summary>
		private static string ReadText(string fileName, string defaultText, ErrorLogger log)
		{
			if (File.Exists(Path.Combine(AppServices.AppInfo.GetAppDirectory(), fileName)))
			{
				try
				{
					return File.ReadAllText(Path.Combine(AppServices.AppInfo.GetAppDirectory(), fileName));
				}
				catch (Exception ex)
				{
					log.Error(ex, "Could not read service url from file " + fileName + ". Use " + defaultText);
				}
			}
			else
				return defaultText;

			return defaultText;
		}
		#endregion
	}
}
