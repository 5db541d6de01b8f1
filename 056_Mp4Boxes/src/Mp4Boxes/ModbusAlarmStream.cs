/*
 * Alarm substream that polls a Modbus I/O module's discrete inputs and reports them as
 * digital-input alarms. Connect reads the Modbus settings from the stream parameters, then opens a
 * ModbusClient. Receiving frames wires a decoder to primary frame publishing before handing
 * control to the base receive routine. Each poll returns the discrete input states and, when
 * Timeouts.CheckTimeout allows it, first pushes a digital-input state-changed chunk through that
 * decoder. GetFrameBuffer hands out a ModbusAlarmSource that shares the same client and
 * configuration, so both depend on connect having run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Alarm;
using Basic.Exceptions;

namespace Mp4Boxes
{
    public class ModbusAlarmStream : AlarmSubStreamBase<List<ChannelStatus>, DetectionArea>,
        IResultProvider
    {
        private ModbusClient modbusMaster;
        #region Instance variables
        private VideoDecoder videoFrameInfoProvider;
        private ModbusParameters ActiveVestaAlarmInputSubstreamConfiguration;
        private readonly MjpegSettings alarmControlState = new MjpegSettings();
        private int? currentDigitalInputsCall;
        #endregion
        public ModbusAlarmStream(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters) : base(connectionParameters, subStreamParameters)
        {
            // The helper turns each polled channel-status list into per-input change notifications
            // through NotifyInputChanged.
            IOHelper = new ModbusDigitalInputsHelper(NotifyInputChanged);
        }
        #region Connect/Disconnect routines
        protected override bool _ConnectRoutine(CancellationToken token)
        {
            try
            {
                // Settings are read on every connect, so parameter changes take effect on
                // reconnect.
                ActiveVestaAlarmInputSubstreamConfiguration = ReadModbusParameters();
                modbusMaster = new ModbusClient(Connection, ActiveVestaAlarmInputSubstreamConfiguration, ClientFactory, FramePool);
                modbusMaster.Connect();
                return true;
            }
            catch (ConnectionException e)
            {
                // Only ConnectionException is turned into a logged false result; any other
                // exception from construction or Connect propagates.
                LogHelper.LogError("Failed to connect to the remote I / O module.", e.Message);
                return false;
            }
        }

        protected virtual ModbusParameters ReadModbusParameters()
        {
            try
            {
                // Each cast truncates without a check; e.g. slaveid 300 becomes byte 44, and a
                // negative count wraps to a large ushort.
                var slaveId = (byte) GetIntParam("slaveid", 1);
                var inputsCount = (ushort) GetIntParam("inputscount", 16);
                var inputAddress = (ushort) GetIntParam("inputaddress", 0);
                var outputsCount = (ushort) GetIntParam("outputscount", 16);
                var outputsAddress = (ushort) GetIntParam("outputaddress", 0);
                var result = new ModbusParameters(slaveId, inputsCount, inputAddress, outputsCount, outputsAddress);
                LogHelper.LogWarning($"Modbus parameter from user input:" +
                    $"SlaveId = {result.SlaveId}{Environment.NewLine}" +
                    $"InputsCount = {result.InputsCount}{Environment.NewLine}" +
                    $"InputAddress = {result.InputAddress}{Environment.NewLine}" +
                    $"OutputsCount = {result.OutputsCount}{Environment.NewLine}" +
                    $"OutputAddress = {result.OutputAddress}{Environment.NewLine}");
                return result;
            }
            catch (Exception)
            {
                // Any failure while reading parameters falls back to slave 1 with 16 inputs and 16
                // outputs at address 0.
                return new ModbusParameters();
            }
        }

        protected override void _DisconnectAndFreeRoutine()
        {
            modbusMaster.Dispose();
        }

        protected override void _ReceiveFrames(CancellationToken token)
        {
            videoFrameInfoProvider = new VideoDecoder(FramePool);
            videoFrameInfoProvider.FrameReceived += PublishPrimaryFrame;
            base._ReceiveFrames(token);
        }

        #endregion
        protected override AlarmType GetAlarmDataType(List<ChannelStatus> x)
        {
            return AlarmType.DigitalInput;
        }

        protected override List<ChannelStatus> RecieveData(CancellationToken token)
        {
            // The 1000 interval is tracked in currentDigitalInputsCall; the chunk is decoded only
            // when CheckTimeout reports that interval has passed.
            if (Timeouts.CheckTimeout(ref currentDigitalInputsCall, 1000, false))
            {
                videoFrameInfoProvider.DecodeChunk(CommandCodes.DigitalInputStateChanged, true, alarmControlState);
            }

            // Returns one ChannelStatus per configured input, in address order.
            return modbusMaster.ReadDiscreteInputs();
        }

        public CameraDeviceContract GetFrameBuffer()
        {
            // A new source is built on each call, but it reuses this stream's client, whose lock
            // serialises both users.
            return new ModbusAlarmSource(modbusMaster, Parameters, ActiveVestaAlarmInputSubstreamConfiguration);
        }
    }
}
