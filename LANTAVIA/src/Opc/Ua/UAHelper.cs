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
                case 0xC0: return StatusCodes.Good;
                case 0xD8: return StatusCodes.GoodLocalOverride;
                case 0x40: return StatusCodes.Uncertain;
                case 0x44: return StatusCodes.UncertainLastUsableValue;
                case 0x50: return StatusCodes.UncertainSensorNotAccurate;
                case 0x54: return StatusCodes.UncertainEngineeringUnitsExceeded;
                case 0x58: return StatusCodes.UncertainSubNormal;
                case 0x04: return StatusCodes.BadConfigurationError;
                case 0x08: return StatusCodes.BadNotConnected;
                case 0x0C: return StatusCodes.BadDeviceFailure;
                case 0x10: return StatusCodes.BadSensorFailure;
                case 0x14: return StatusCodes.UncertainNoCommunicationLastUsableValue;
                case 0x18: return StatusCodes.BadNoCommunication;
                case 0x1C: return StatusCodes.BadOutOfService;
                case 0x20: return StatusCodes.BadWaitingForInitialData;
                default:
                    // other sub states keep only their quality class
                    if ((quality & 0xC0) == 0xC0) return StatusCodes.Good;
                    if ((quality & 0xC0) == 0x40) return StatusCodes.Uncertain;
                    return StatusCodes.Bad;
            }
        }
    }
}
