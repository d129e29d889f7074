/*
 * Carries a wait-state number, a sender name and a wait text to event handlers. All three values
 * are fixed by a constructor and exposed read-only, while Handled is the only member a handler can
 * change.
 */
using System;

namespace LanbeVio
{
    public class CServerWaitStateChangedEventArgs : System.EventArgs
    {
        private int waitState;
        private string sender;
        private string waitText;

        public CServerWaitStateChangedEventArgs(int _waitState,
                                                    string _sender,
                                                    string _waitText)
        {

            waitState = _waitState;
            sender = _sender;
            waitText = _waitText;
        }

        /// <summary>
        /// Leaves Sender as an empty string rather than null.
        /// </summary>
        public CServerWaitStateChangedEventArgs(int _waitState,
                                                    string _waitText)
        {

            waitState = _waitState;
            sender = "";
            waitText = _waitText;
        }

        /// <summary>
        /// Starts false; this class never reads it.
        /// </summary>
        public bool Handled
        {
            get;
            set;
        }
        public int WaitState
        {
            get
            {
                return waitState;
            }
        }

        public string Sender
        {
            get
            {
                return sender;
            }
        }

        public string WaitText
        {
            get
            {
                return waitText;
            }
        }
    }
}
