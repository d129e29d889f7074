using ICSDrvClassLibrary;

namespace LanbeVio
{
    /// <summary>
    /// A form that the background request thread hands the object of a finished online request
    /// back to (CBackgroundThreads, state OS_SendeWerteAnForm).
    /// </summary>
    public interface IFormUpdate
    {
        void UpdateFormWithData(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestOption? option);
    }
}
