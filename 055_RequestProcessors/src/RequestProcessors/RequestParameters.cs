/*
 * Turns a request URL into channel and playback settings, starting from the defaults set in the
 * private constructor. Parse splits the URL into key/value pairs and runs ParseMainParams and then
 * ParseArchiveParams on one shared instance. Each helper changes only the fields whose keys are
 * present. Afterwards, auth info can supply the credentials. Fields are readable through getters,
 * but most setters are private, so values are fixed once Parse returns. Any failure is reported as
 * RtspParsingParamsException.
 */
using Gardalor;
using Logging;
using ServerCore;
using System;
using System.Runtime.Serialization;

namespace RequestProcessors
{
	class RequestParameters
	{
		private string _login;
		private string _password;
		private int? _channelNumber;
		private bool _isSoundOn;
		private Gardalor.StreamTypes _streamType;
		private bool _isArchive;
		private DateTime? _startTime;
		private double _speed;
		private bool _isForward;

		/// <summary>
		/// Missing keys keep these defaults: empty password, Main stream, speed 1 and forward
		/// playback. Login, channel number and start time stay null, sound and archive mode stay
		/// off.
		/// </summary>
		private RequestParameters() 
		{
			SetPassword(string.Empty);
			SetStreamType(Gardalor.StreamTypes.Main);
			SetSpeed(1);
			SetIsForward(true);
		}

		public string GetLogin() => _login;
		public void SetLogin(string value) => _login = value;

		public string GetPassword() => _password;
		public void SetPassword(string value) => _password = value;

		/// <summary>
		/// This is set only from a valid channelid key. Without one it stays Guid.Empty, and
		/// ChannelResolver passes that to the registry unless a channel number was given.
		/// </summary>
		public Guid ChannelId { get; private set; }

		public int? GetChannelNumber() => _channelNumber;
		private void SetChannelNumber(int? value) => _channelNumber = value;

		public bool GetIsSoundOn() => _isSoundOn;
		private void SetIsSoundOn(bool value) => _isSoundOn = value;

		public Gardalor.StreamTypes GetStreamType() => _streamType;
		private void SetStreamType(Gardalor.StreamTypes value) => _streamType = value;

		public bool GetIsArchive() => _isArchive;
		private void SetIsArchive(bool value) => _isArchive = value;

		public DateTime? GetStartTime() => _startTime;
		public void SetStartTime(DateTime? value) => _startTime = value;

		public double GetSpeed() => _speed;
		private void SetSpeed(double value) => _speed = value;

		public bool GetIsForward() => _isForward;
		private void SetIsForward(bool value) => _isForward = value;

		public static RequestParameters Parse(string url, AuthInfo authInfo)
		{
			// Splitting runs outside the try, so exceptions it throws reach the caller unwrapped.
			var parameters = url.SplitToDictonary();
			var rtspChannelUrl = new RequestParameters();
			try
			{
				ParseMainParams(parameters, rtspChannelUrl);
				ParseArchiveParams(parameters, rtspChannelUrl);
				// Auth info fills in credentials only when the URL carried no login. A login in
				// the URL wins, and its password is used as given, without decryption.
				if (string.IsNullOrEmpty(rtspChannelUrl.GetLogin()) && authInfo != null)
				{
					rtspChannelUrl.SetLogin(authInfo.UserName);
					rtspChannelUrl.SetPassword(CredentialCodec.Decrypt(authInfo.Password));
				}
			}
			catch (Exception e)
			{
				// Every failure in the try is wrapped again, including the specific exceptions
				// thrown by the helpers. Callers therefore see the generic message and must read
				// InnerException to learn which parameter failed.
				throw new RtspParsingParamsException("Unknown error in parsing parameters.", e);
			}
			return rtspChannelUrl;
		}

		private static void ParseMainParams(System.Collections.Generic.Dictionary<string, string> parameters, RequestParameters rtspChannelUrl)
		{
			if (parameters.TryGetValue("login", out var login)) rtspChannelUrl.SetLogin(login);
			if (parameters.TryGetValue("password", out var password)) rtspChannelUrl.SetPassword(password);
			if (parameters.TryGetValue("channelid", out var channelIdParam))
			{
				// Guid.Empty is rejected along with malformed text, so a stored id is never empty.
				if (!Guid.TryParse(channelIdParam, out var guid) || guid == Guid.Empty)
				{
					throw new RtspParsingParamsException(string.Format("Failed to parse parameter: {0}", "channelid"));
				}
				rtspChannelUrl.ChannelId = guid;
			}
			if (parameters.TryGetValue("channelnum", out var channelNumParam))
			{
				// Negative numbers are rejected; zero is accepted.
				if (!int.TryParse(channelNumParam, out var id) || id < 0)
				{
					throw new RtspParsingParamsException(string.Format("Failed to parse parameter: {0}", "channelnum"));
				}
				rtspChannelUrl.SetChannelNumber(id);
			}
			if (parameters.TryGetValue("sound", out var soundParam))
			{
				// Any value other than on, in any letter case, turns sound off instead of failing.
				rtspChannelUrl.SetIsSoundOn(string.Compare(soundParam, "on", StringComparison.InvariantCultureIgnoreCase) == 0);
			}
			// Matching ignores case. An unrecognized value raises no error and leaves the stream
			// type unchanged, Main by default.
			if (parameters.TryGetValue("streamtype", out var streamTypeParam))
			{
				if (string.Compare(streamTypeParam, "main", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					rtspChannelUrl.SetStreamType(Gardalor.StreamTypes.Main);
				}
				if (string.Compare(streamTypeParam, "alternative", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					rtspChannelUrl.SetStreamType(Gardalor.StreamTypes.Alternative);
				}
				if (string.Compare(streamTypeParam, "secondalternative", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					rtspChannelUrl.SetStreamType(Gardalor.StreamTypes.Alternative);
				}
				if (string.Compare(streamTypeParam, "thirdalternative", StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					rtspChannelUrl.SetStreamType(Gardalor.StreamTypes.SecondAlternative);
				}
			}
		}

		private static void ParseArchiveParams(System.Collections.Generic.IDictionary<string, string> parameters, RequestParameters rtspChannelUrl)
		{
			if (parameters.TryGetValue("mode", out var param))
			{
				// Any mode other than archive selects live playback.
				rtspChannelUrl.SetIsArchive(string.Compare(param, "archive", StringComparison.InvariantCultureIgnoreCase) == 0);
			}
			if (parameters.TryGetValue("speed", out param))
			{
				try
				{
					// The en-US culture makes the dot the decimal separator whatever the server
					// culture is, so 0.5 parses as one half.
					rtspChannelUrl.SetSpeed(double.Parse(param, System.Globalization.CultureInfo.GetCultureInfo("en-US")));
				}
				catch
				{
					throw new RtspParsingParamsException(string.Format("Failed to parse parameter: {0}", "speed"));
				}
				// The speed is clamped to the range 0.1 to 32. For example, a request of 64 plays
				// at 32 and 0.05 plays at 0.1.
				if (rtspChannelUrl.GetSpeed() > 32) rtspChannelUrl.SetSpeed(32);
				else if (rtspChannelUrl.GetSpeed() < 0.1) rtspChannelUrl.SetSpeed(0.1);
			}
			if (parameters.TryGetValue("starttime", out var ticks))
			{
				// The form with milliseconds is tried first, then the form without them. Both read
				// the text as UTC and keep the result in UTC.
				if (!DateTime.TryParseExact(ticks, "dd.MM.yyyy H:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var startTime))
				{
					if (!DateTime.TryParseExact(ticks, "dd.MM.yyyy H:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out startTime)) throw new RtspParsingParamsException(string.Format("Failed to parse parameter: {0}", "starttime"));
				}
				rtspChannelUrl.SetStartTime(startTime);
			}
			if (parameters.TryGetValue("isforward", out param))
			{
				// bool.TryParse accepts only true or false, ignoring case, so values such as 1 or
				// yes fail.
				if (!bool.TryParse(param, out var isForward))
				{
					throw new RtspParsingParamsException(string.Format("Failed to parse parameter: {0}", "isforward"));
				}
				rtspChannelUrl.SetIsForward(isForward);
			}
		}

		/// <summary>
		/// Raised for a malformed parameter. The protected constructor provides the deserialization
		/// path that the Serializable attribute relies on.
		/// </summary>
		[Serializable]
		[ClientData]
		public class RtspParsingParamsException : Exception
		{
			public RtspParsingParamsException()
				: base()
			{ }

			public RtspParsingParamsException(string message)
				: base(message)
			{ }

			public RtspParsingParamsException(string message, Exception inner)
				: base(message, inner)
			{ }

			protected RtspParsingParamsException(SerializationInfo info, StreamingContext context) : base(info, context)
			{ }
		}
	}
}
