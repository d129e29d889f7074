/*
 * Keeps a first-in, first-out list of online requests shared between threads, and changes the list
 * only while holding a Mutex. Add appends a request and sets a manual-reset event so a waiting
 * thread wakes; Remove hands back the oldest request, or null when the list is empty.
 * ContainsReqOfType and ContainsReqOfTypeAndForm report whether a request of a given type,
 * optionally for a given form, is still queued.
 */
using ICSDrvClassLibrary;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    public class CICSDrvThreadMsgQueueRequests
    {
        /// <summary>
        /// One request: its type, the object or list of objects it concerns, the form it belongs
        /// to, and an optional option and text parameter.
        /// </summary>
        public class COnlineRequest
        {

            public enum EOnlineRequestType { OpenConfigurationFile, ReadOnlineStateProperties, ReadStatistics, ReadAccessBitmap, ResetStatistics, ReadQueueLoad };
            public enum EOnlineRequestOption { None, BeginUpdate, EndUpdate};
            /// <summary>
            /// Single-object form: BackgroundObjects stays null, and Option and Parameter are null
            /// when not given.
            /// </summary>
            public COnlineRequest(EOnlineRequestType requestType, CICSDrvObjectBase _backgroundObject, RadForm _objectForm, EOnlineRequestOption? _option = null, string _parameter = null)
            {
                Type = requestType;
                BackgroundObject = _backgroundObject;
                BackgroundObjects = null;
                ObjectForm = _objectForm;
                Option = _option;
                Parameter = _parameter;
            }
            /// <summary>
            /// Carries both a primary object and a list. The list reference is stored as given, so
            /// later changes to that list show up in the request.
            /// </summary>
            public COnlineRequest(EOnlineRequestType requestType, CICSDrvObjectBase icsDrvDrvObject, List<CICSDrvObjectBase> _backgroundObjects, RadForm _objectForm, EOnlineRequestOption? _option = null, string _parameter = null)
            {
                Type = requestType;
                BackgroundObject = icsDrvDrvObject;
                BackgroundObjects = _backgroundObjects;
                ObjectForm = _objectForm;
                Option = _option;
                Parameter = _parameter;
            }

            public EOnlineRequestType Type { get; set; }
            public CICSDrvObjectBase BackgroundObject { get; set; }
            public List<CICSDrvObjectBase> BackgroundObjects { get; set; }
            public RadForm ObjectForm { get; set; }
            public EOnlineRequestOption? Option { get; set; }
            public string Parameter { get; set; }
        }

        List<COnlineRequest> queue;
        /// <summary>
        /// Guards queue. Each method takes and releases the Mutex on its own thread, as a Mutex
        /// requires that its owning thread release it.
        /// </summary>
        Mutex mtx;

        /// <summary>
        /// Signalisiert die Ankunft neuer Requests
        /// </summary>
        EventWaitHandle eventHandle;

        public CICSDrvThreadMsgQueueRequests()
        {
            queue = new List<COnlineRequest>();
            mtx = new Mutex();
            // Starts unsignaled. As a manual-reset event it stays signaled after Add until someone
            // resets it; no method here does so, not even when Clear or Remove empties the list.
            eventHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        public int Count { get => queue.Count; }
        public EventWaitHandle EventHandle { get => eventHandle; }

        public void Clear()
        {
            mtx.WaitOne();
            queue.Clear();
            mtx.ReleaseMutex();
        }

        public void Add(COnlineRequest req)
        {
            mtx.WaitOne();
            queue.Add(req);
            // Set after the request is in the list, so a thread woken by the signal finds it when
            // calling Remove.
            eventHandle.Set();
            mtx.ReleaseMutex();
        }

        /// <summary>
        /// Takes the oldest entry. RemoveAt(0) shifts the remaining items down, and an empty queue
        /// returns null instead of throwing.
        /// </summary>
        public COnlineRequest Remove()
        {
            COnlineRequest result = null;
            mtx.WaitOne();
            if (queue.Count > 0)
            {
                result = queue[0];
                queue.RemoveAt(0);
            }
            mtx.ReleaseMutex();
            return result;
        }

        /// <summary>
        /// Prüft, ob ein Request des angegebenen Typs vorhanden ist.
        /// </summary>
        /// <returns></returns>
        public bool ContainsReqOfType(COnlineRequest.EOnlineRequestType requestType)
        {
            bool result = false;
            mtx.WaitOne();
            if (queue != null && queue.Count > 0)
            {
                if (queue.FirstOrDefault(X => X.Type == requestType) != null)
                {
                    result = true;
                }
            }
            mtx.ReleaseMutex();
            return result;
        }

        /// <summary>
        /// Prüft, ob ein Request des angegebenen Typs für das angegebene Formular vorhanden ist.
        /// </summary>
        /// <returns></returns>
        public bool ContainsReqOfTypeAndForm(COnlineRequest.EOnlineRequestType requestType, RadForm form)
        {
            bool result = false;
            mtx.WaitOne();
            if (queue != null && queue.Count > 0)
            {
                // Forms are compared with ==, meaning by reference, so only the same form instance
                // matches.
                if (queue.FirstOrDefault(X => (X.Type == requestType)&&(X.ObjectForm == form)) != null)
                {
                    result = true;
                }
            }
            mtx.ReleaseMutex();
            return result;
        }
    }
}
