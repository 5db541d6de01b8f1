using System;

namespace AppServices
{
	/// <summary>
	/// A message about the server's start, for whoever watches the process.
	/// </summary>
	public class StartupMessage
	{
		public StartupMessage(string text)
		{
			Text = text;
		}

		public string Text { get; }
	}

	public class StartupMessageKind
	{
		private readonly string _text;

		public StartupMessageKind(string text)
		{
			_text = text;
		}

		public StartupMessage Create()
		{
			return new StartupMessage(_text);
		}
	}

	public static class StartupMessages
	{
		/// <summary>The server has started and takes clients.</summary>
		public static readonly StartupMessageKind Ready = new StartupMessageKind("Ready");
	}

	/// <summary>
	/// Tells the start messages: logs them and raises Notified.
	/// </summary>
	public static class StartupNotifier
	{
		public static event Action<StartupMessage> Notified;

		public static void Notify(StartupMessage message)
		{
			Logger.Info("Startup: " + message.Text);
			Notified?.Invoke(message);
		}
	}
}
