/*
 * Provides digital-output control for a camera channel. It takes a device contract from the
 * channel's IResultProvider stream and forwards every contract call to it unchanged. The base
 * class decides when ApplyController, StartController and ReleaseController run.
 */
using Gardalor.IpDevices;
using Gardalor.IpDevices.IO;
using System.Collections.Generic;

namespace Mp4Boxes
{
    internal class DigitalOutputController : CameraControllerBase<IResultProvider>, ArchiveReadContext.CameraDeviceContract
    {
        /// <summary>
        /// Assigned only by ApplyController during the base class's initialization, so it is null
        /// until then.
        /// </summary>
        private ArchiveReadContext.CameraDeviceContract controller;

        public DigitalOutputController(StreamingChannel channel) : base(channel)
        {
        }

        protected override void ApplyController(IResultProvider provider)
        {
            controller = provider.GetFrameBuffer();
        }

        protected override void StartController()
        {
            controller.Initialize();
        }

        public override void ReleaseController()
        {
            controller.ReleaseController();
        }

        public DigitalOutputsCapabilities GetCapabilities()
        {
            return controller.GetCapabilities();
        }

        public void SetOutput(int output, int state)
        {
            controller.SetOutput(output, state);
        }

        public void SetOutputStates(int output, ArchiveReadContext.DigitalOutputCommand[] commands)
        {
            controller.SetOutputStates(output, commands);
        }

        public List<ArchiveReadContext.ChannelStatus> GetOutputs()
        {
            return controller.GetOutputs();
        }
    }
}
