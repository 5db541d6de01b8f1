/*
 * Immutable Modbus settings: the unit id, plus the count and start address of both the discrete
 * inputs and the coils. The parameterless constructor gives slave 1 with 16 inputs and 16 outputs,
 * both at address 0. Equality compares all five fields.
 */
namespace Mp4Boxes
{
    public class ModbusParameters
    {
        public readonly byte SlaveId;
        public readonly ushort InputsCount;
        public readonly ushort OutputsCount;
        public readonly ushort OutputAddress;
        public readonly ushort InputAddress;

        public ModbusParameters()
        {
            InputsCount = 16;
            OutputsCount = 16;
            OutputAddress = 0;
            SlaveId = 1;
            InputAddress = 0;
        }

        /// <summary>
        /// Argument order is input count, input address, output count, output address, unlike the
        /// field order.
        /// </summary>
        public ModbusParameters(byte slaveId, ushort inputsCount, ushort inputAddress, ushort outputsCount,
            ushort outputsAddress)
        {
            InputsCount = inputsCount;
            OutputsCount = outputsCount;
            OutputAddress = outputsAddress;
            SlaveId = slaveId;
            InputAddress = inputAddress;
        }

        public override bool Equals(object obj)
        {
            // Null or any other type is never equal.
            if (obj is ModbusParameters== false) return false;
            var configuration = obj as ModbusParameters;
            // InputAddress is part of the comparison, so two settings that differ only in
            // input address compare unequal.
            return  configuration.SlaveId == SlaveId &&
                    configuration.InputsCount == InputsCount &&
                    configuration.InputAddress == InputAddress &&
                    configuration.OutputAddress == OutputAddress &&
                    configuration.OutputsCount == OutputsCount;
        }
    }
}
