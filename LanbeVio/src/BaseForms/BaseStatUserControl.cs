using System.Windows.Forms;
using ICSDrvClassLibrary;

namespace LanbeVio.BaseForms
{
    /// <summary>
    /// Base of the statistics panels: a user control that shows the statistics values of one
    /// driver object when the request thread hands them over.
    /// </summary>
    public class BaseStatUserControl : UserControl
    {
        /// <summary>
        /// Shows the values read by a statistics request; derived panels fill their text boxes.
        /// </summary>
        public virtual void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
        }
    }
}
