/*
 * Exposes a Modbus device's coils as digital outputs. The constructor copies the output and input
 * counts from the configuration and advertises that output states can be queried. Reading statuses
 * reads all configured coils, and setting an output writes one coil.
 */
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    public class ModbusAlarmSource : CameraConnectionBase
    {
        private readonly ModbusClient modbusMaster;
        private readonly ModbusParameters Configuration;

        public ModbusAlarmSource(ModbusClient modbusMaster, ConnectionParameters connectionParameters,
            ModbusParameters configuration) : base(connectionParameters)
        {
            this.modbusMaster = modbusMaster;
            Configuration = configuration;
            digitalOutputCapabilities.OutputsCount = Configuration.OutputsCount;
            digitalOutputCapabilities.InputsCount = Configuration.InputsCount;
            digitalOutputCapabilities.OutputsStatesRequestSupported = true;
        }

        public override List<ChannelStatus> GetChannelStatuses()
        {
            return modbusMaster.ReadCoils();
        }

        public override void SetDigitalOutput(int index, int value)
        {
            // Any positive value turns the coil on; zero or a negative value turns it off.
            bool isOn = value > 0;
            // The coil address is the base plus the index, truncated to ushort; e.g. OutputAddress
            // 100 and index 3 give coil 103.
            var lightAddress = (ushort) (Configuration.OutputAddress + index);

            modbusMaster.WriteSingleCoil(lightAddress, isOn);
        }
    }
}
