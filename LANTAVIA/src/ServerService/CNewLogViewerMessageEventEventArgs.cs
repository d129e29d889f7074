/*
 * Carries one log-viewer message as event data. The constructor fixes the entry type and the text,
 * and the properties only read them back. Handled is a separate flag that can be read and set
 * freely.
 */
namespace ServerService
{
    using System;


    public class CNewLogViewerMessageEventEventArgs : EventArgs
    {
        private ELOG_ENTRY_TYPES messageType;
        private string message;

        public CNewLogViewerMessageEventEventArgs(ELOG_ENTRY_TYPES messageType, string message)
        {
            this.messageType = messageType;
            this.message = message;
        }

        public bool Handled
        {
            get;
            set;
        }

        public string Message
        {
            get
            {
                return this.message;
            }
        }

        public ELOG_ENTRY_TYPES MessageType
        {
            get
            {
                return this.messageType;
            }
        }
    }
}
