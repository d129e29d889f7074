using System;

namespace LANTAVIA.LogMessageBuffer
{
    /// <summary>
    /// One buffered log viewer message: the OPC UA event built for it (null while no event was
    /// made), the text and the entry type (ServerService.ELOG_ENTRY_TYPES as a number).
    /// </summary>
    public class CLogMessageBufferElement
    {
        public CLogMessageBufferElement(NormeTra.UaServer.GenericEvent logEvent, string message, UInt16 messageType)
        {
            this.LogEvent = logEvent;
            this.MtcServerMessage = message;
            this.MtcServerMessageType = messageType;
        }

        public NormeTra.UaServer.GenericEvent LogEvent { get; private set; }

        public string MtcServerMessage { get; private set; }

        public UInt16 MtcServerMessageType { get; private set; }
    }
}
