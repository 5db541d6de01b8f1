/*
 * Shared base for video request processors. It parses common query parameters into protected
 * fields and checks memory and permissions. Each check reports failure by calling SendError and
 * returning false. The parse methods set IsArchive, PlaybackSpeed, StartTime, IsForward and the
 * local and sound flags for later steps to read. CheckGroupForLocalRequest branches on IsArchive,
 * so ParseArchiveMode has to run before it for archive requests.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.Config;
using Imaging;
using ServerCore;

namespace CameraStreamsStatistics
{
   
    [RawRequestProcessorRegInfo(RequestName = "test", NeedAuth = true, NeedLicense = false, RequestProcessorType = typeof(VideoRequestProcessorBase))]
    internal abstract partial class VideoRequestProcessorBase : RequestProcessorBase
    {
        private readonly CameraSource _macroscopSdkFactory;
        /// <summary>
        /// A new id is generated for every processor instance.
        /// </summary>
        protected readonly Guid requestId = Guid.NewGuid();
        
        public VideoRequestProcessorBase(
            RequestContext context,
            IAuthorizator authorizator, 
            IChannelsConfigReader channelsConfigReader, 
            CameraSource macroscopSdkFactory) : 
            base(
                context, 
                authorizator, 
                channelsConfigReader)
        {
            _macroscopSdkFactory = macroscopSdkFactory;
        }

        protected int ChannelNumber;
        protected int FrameMaxCount;
        protected int QualityLevel;
        protected RotationModes Rotation;
        protected bool IsArchive;
        protected DateTime StartTime;
        protected double PlaybackSpeed;
        protected bool NoStreamClosing;
        protected bool IsForward;
        private bool _soundRequired;
        protected bool IsLocalRequest;

        /// <summary>
        /// Sound is allowed only when the request asked for it, sound is on globally and the user's
        /// group may receive sound.
        /// </summary>
        protected bool CanPlaySound() => _soundRequired && SoundManager.IsSoundOn && GetUser().Group.CanReceiveSound;


        private int BytesToMB(long i) {
            // Integer division truncates: 1610612736 bytes gives 1536, and anything under 1 MB
            // gives 0.
            return (int)(i / 1024 / 1024);
        }
        
        protected bool CheckMemResources()
        {
            var maxExportTasksCountInObs = GatewayHelpers.DefaultBufferSize;
            IMacroscopSdk mSdk = _macroscopSdkFactory.CreateSdk();
            ServerResourceInfo memoryStatus = mSdk.MemoryManager.GetMemoryStatus();
            int totalRam = BytesToMB(memoryStatus.TotalPhYs);
            int availRam = BytesToMB(memoryStatus.AvailPhYs);
            int requiredRam = SystemInfoProvider.CreateRamManager(mSdk.MemoryManager).MacroscopRam; 
            // A negative available or required value, or a total of zero or less, skips the check
            // and the request is allowed.
            if (availRam >= 0 && totalRam > 0 && requiredRam >= 0)
            {
                // Rejects when available RAM is under 5% of total in integer percent. For example,
                // 300 of 8192 MB gives 30000 / 8192 = 3. When the buffer size is not -1, it also
                // rejects when required RAM is over 85% of it. The message then shows the buffer
                // size and required RAM instead of total and available.
                if (availRam * 100 / totalRam < 5 || (maxExportTasksCountInObs != -1 && requiredRam * 100 / maxExportTasksCountInObs > 85))
                {
                    SendError(
                        $@"There is not enough memory (total RAM - {(maxExportTasksCountInObs != -1 ? maxExportTasksCountInObs : totalRam)} mb, available RAM - {(maxExportTasksCountInObs != -1 ? requiredRam : availRam)} mb)."); 
                    Log.WriteInfo($@"Reject query {GetRequest().RawUrl}becauseNot enough RAM");
                    return false;
                }
            }
          
            return true;
        }
        
        
        
        
        protected void ParseArchiveMode()
        {
            // Only mode=archive, compared case-insensitively, sets IsArchive. Nothing here resets
            // it to false.
            if (RequestParameters.ContainsKey("mode") && string.Compare(RequestParameters["mode"], "archive", StringComparison.OrdinalIgnoreCase) == 0 )
            {
                IsArchive = true;
            }
        }

        protected void CheckSoundParam()
        {
            bool play = false;
            if (RequestParameters.ContainsKey("sound"))
            {
                play = string.Compare(RequestParameters["sound"], "on", StringComparison.OrdinalIgnoreCase) == 0;       
            }

            if (play)
            {
                _soundRequired = true;
            }
        }
        
        /// <summary>
        /// Speed defaults to 1 and is parsed with en-US culture, so a dot is the decimal separator.
        /// It is then clamped to 0.1..20, so 50 becomes 20 and 0.05 becomes 0.1. starttime is
        /// required.
        /// </summary>
        protected bool ParseSpeedAndTime()
        {
            PlaybackSpeed = 1;
            if (RequestParameters.ContainsKey("speed"))
            {
                try
                {
                    PlaybackSpeed = double.Parse(RequestParameters["speed"],System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                }
                catch
                {
                    SendError("Parsing \"Speed\" parameter is failed");
                    return false;
                }
            }

            if (PlaybackSpeed > 20)
            {
                PlaybackSpeed = 20;
            }
            else if (PlaybackSpeed < 0.1)
            {
                PlaybackSpeed = 0.1;
            }

            if (!GetRequiredDateTimeValue("starttime", ref StartTime))
            {
                return false;
            }

            IsForward = true;
            // An absent isforward leaves IsForward true. A present but unparsable value fails the
            // request.
            if (RequestParameters.ContainsKey("isforward") && !bool.TryParse(RequestParameters["isforward"], out IsForward))
            {
                SendError("Parsing \"IsForward\" parameter is failed");
                return false;
            }

            // Conversion to UTC happens only after every parameter has parsed.
            StartTime = StartTime.ToUniversalTime();

            return true;
        }
        
        protected bool CheckGroupForLocalRequest()
        {
            // An unlimited license skips both the group flag and the archive or realtime
            // permission check.
            if (LicenseChecker.IsUnlimited())
            {
                return true;
            }

            if (!GetUser().Group.CanGetTranscodedVideoFromMobileServer)
            {
                SendError("Access to SymeZo denied for this usergroup");
                return false;
            }

            return IsArchive ? CheckArchivePermission() : CheckRealtimePermission();
        }
        
        protected void ParseLocalRequest()
        {
            // Only the exact lowercase text true marks a local request, unlike the
            // case-insensitive comparisons used for the other parameters.
            if (RequestParameters.ContainsKey("localrequest") && RequestParameters["localrequest"] == "true") {
                IsLocalRequest = true;
            }
        }
    }
}
