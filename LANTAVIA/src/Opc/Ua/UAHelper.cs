using NormeTra.UaBase;

namespace Opc.Ua
{
    /// <summary>
    /// Conversions between the OPC DA world of the driver (NIO item quality) and OPC UA.
    /// </summary>
    public static class UAHelper
    {
        /// <summary>
        /// Maps an OPC DA quality word (bits 7..6 quality, 5..2 sub status, 1..0 limit) to the
        /// OPC UA status code of the same meaning.
        /// </summary>
        public static StatusCode MapOPCDAQualityToUaStatusCode(ushort quality)
        {
            switch (quality & 0xFC)
            {
                case 0xC0: return new StatusCode(0x00000000u);  // Good
                case 0xD8: return new StatusCode(0x00960000u);  // GoodLocalOverride
                case 0x40: return new StatusCode(0x40000000u);  // Uncertain
                case 0x44: return new StatusCode(0x40900000u);  // UncertainLastUsableValue
                case 0x50: return new StatusCode(0x40930000u);  // UncertainSensorNotAccurate
                case 0x54: return new StatusCode(0x40940000u);  // UncertainEngineeringUnitsExceeded
                case 0x58: return new StatusCode(0x40950000u);  // UncertainSubNormal
                case 0x04: return new StatusCode(0x80890000u);  // BadConfigurationError
                case 0x08: return new StatusCode(0x808A0000u);  // BadNotConnected
                case 0x0C: return new StatusCode(0x808B0000u);  // BadDeviceFailure
                case 0x10: return new StatusCode(0x808C0000u);  // BadSensorFailure
                case 0x14: return new StatusCode(0x408F0000u);  // UncertainNoCommunicationLastUsableValue
                case 0x18: return new StatusCode(0x80310000u);  // BadNoCommunication
                case 0x1C: return new StatusCode(0x808D0000u);  // BadOutOfService
                case 0x20: return new StatusCode(0x80320000u);  // BadWaitingForInitialData
                default:
                    // other sub states keep only their quality class
                    if ((quality & 0xC0) == 0xC0) return new StatusCode(0x00000000u);
                    if ((quality & 0xC0) == 0x40) return new StatusCode(0x40000000u);
                    return new StatusCode(0x80000000u);
            }
        }
    }
}
