/*
 * Owns a native model handle and a flag-combining status. The constructor pins the model bytes and
 * a zero-terminated hardware string and hands them to a native create call. Initialize must
 * follow: it runs the subclass's OnInitialize and moves status from Initializing to Initialized or
 * InitializeFail. Release frees the native handle.
 */
using System;
using System.Text;
using AnalyseTools.NeuralNetworks;
using ModelInvokers;
using Gardalor.Services;
using ImageHelpers;

namespace NeuralInference
{
    internal abstract class NativeModelBase
    {
        protected IntPtr modelHandle;
        private StatusCodes status;

        protected abstract void OnInitialize();

        /// <summary>
        /// A hardware string without the substring "GPU" adds GpuError while keeping Initializing.
        /// That flag stays through every later status change.
        /// </summary>
        protected unsafe NativeModelBase(int offset, byte[] modelBytes, string hardware)
        {
            status = StatusCodes.Initializing;
            if (!hardware.Contains("GPU"))
            {
                status |= StatusCodes.GpuError;
            }

            // The native side takes a C string, so a terminating zero byte is appended.
            byte[] hardwareBytes = Encoding.ASCII.GetBytes(hardware + "\0");
            try
            {
                // The fixed block pins both arrays so their addresses stay valid for the native
                // calls. They are unpinned when the block ends.
                fixed (byte* hardwarePtr = hardwareBytes, modelPtr = modelBytes)
                {
                    ModelConfig config = new ModelConfig
                    {
                        DeviceIndex = modelBytes.Length,
                        ModelPath = modelPtr,
                        ConfigPath = hardwarePtr
                    };
                    modelHandle = NativeTfMethods.CreateModel(offset, config, out NativeHandlePair info);
                    NativeTfMethods.CheckResult(&info, "NnModel", false);
                    NativeTfMethods.DisposeModelProcessResult(&info);
                }
            }
            catch (Exception)
            {
                // XOR clears Initializing because it is known to be set at this point.
                // InitializeFail is then added and the exception rethrown, so no instance is
                // returned.
                status ^= StatusCodes.Initializing;
                status |= StatusCodes.InitializeFail;

                throw;
            }
        }

        public StatusCodes CurrentStatus()
        {
            return status;
        }

        private void SetStatus(StatusCodes toStatus)
        {
            status = toStatus;
        }

        internal void Release()
        {
            NativeTfMethods.DisposeModel(modelHandle);
        }

        internal void Initialize()
        {
            // Once an Initialize has failed, further calls return without retrying.
            if (CurrentStatus().HasFlag(StatusCodes.InitializeFail))
            {
                return;
            }
            try
            {
                OnInitialize();
                // Call Initialize once: the XOR clears Initializing only because it is still set.
                // A second call after success would turn it back on, leaving Initialized plus
                // Initializing.
                SetStatus(CurrentStatus() ^ StatusCodes.Initializing);
                SetStatus(CurrentStatus() | StatusCodes.Initialized);
            }
            catch (Exception)
            {
                SetStatus(CurrentStatus() ^ StatusCodes.Initializing);
                SetStatus(CurrentStatus() | StatusCodes.InitializeFail);
                throw;
            }
        }
    }
}
