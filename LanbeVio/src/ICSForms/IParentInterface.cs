using System;
using System.Collections.Generic;
using ICSDrvClassLibrary;
using ICSErrorLogger;
using OPCUAClassLibrary;
using Telerik.WinControls.UI;

namespace ICSForms
{
    /// <summary>
    /// What the option panels need from the main form that hosts them: the driver, the OPC UA
    /// link, the form itself as owner of message boxes, the driver's error texts and the log viewer.
    /// </summary>
    public interface IParentInterface
    {
        CICSDrv ICSDrv { get; }
        COPCUASrv OpcUASrv { get; }
        RadForm OurParentForm { get; }
        void ShowPropertyErrorMessage(List<int> propertiesWithErrors);
        void WriteToLogViewerFromICSForms(LOG_ENTRY_TYPES type, string logText, Exception exception = null, bool supressDialog = false, bool msgWithTimestamp = false);
    }
}
