namespace ICSOPCUAClassLibrary
{
    public partial class CICSPlc
    {
        /// <summary>
        /// Numeric ids (in the S7A type namespace) of the channel object types, one per
        /// communication way of a channel.
        /// </summary>
        public enum BrowserNodeIds : uint
        {
            EthernetPlc = 1025,
            Rfc1006Plc = 1026,
            MpiPlc = 1027,
            MpiR0Plc = 1028,
            Pc_PlcTcpCom = 1029,
            PpiPlc = 1030,
            L3cPlc = 1031,
        }
    }
}
