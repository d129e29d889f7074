/*
 * Shows the statistics of a polled data block, extending the common statistics control.
 * InitializeComponent builds the read-only text boxes and their labels. AddHelpControls links each
 * box and label to a help key under a topic built from a prefix. ProcessStatisticsObject first
 * lets the base class handle the object, then, for read-statistics requests only, copies counters,
 * times and poll figures from the object into the boxes. Dispose releases the designer container
 * before the base class cleans up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ICSClassLibrary;
using ICSErrorLogger;
using ICSForms;

namespace LanbeVio
{
	namespace DataBlockForms
    {
        public partial class CICSUserControlDataBlockStat_Polled : CICSUserControlDataBlockStat_Common
        {
            #region Public Methods

            // Constructor
            public CICSUserControlDataBlockStat_Polled()
            {
                // This creates the polled-only controls and applies their layout from the resource
                // file. It also sets each listed control, including some this class does not
                // declare, to child index 0 in turn. It must run before AddHelpControls, because a
                // null control used as a dictionary key would throw ArgumentNullException.
                InitializeComponent();
            }

            // help key prefix passed in "topicPostfix" string
            public override void AddHelpControls(string topicPostfix)
            {
                // The base class registers its help controls before this override adds its own.
                base.AddHelpControls(topicPostfix);

                // For example, a topicPostfix of "X" gives the topic "Data_Block_Statistics_X".
                String topic = "Data_Block_Statistics_" + topicPostfix;

                // Each text box and its label map to the same key, so both lead to the same help
                // entry. Every key must be a distinct control, since a duplicate key throws
                // ArgumentException while the dictionary is being built.
                CHelpHandler.AddHelpControls(topic,
                    new Dictionary<System.Windows.Forms.Control, string>
                    {
                        { txtStatRequests, "REQUESTS" }, { lblStatRequests, "REQUESTS" },
                        { txtStatResponses, "RESPONSES" }, { lblStatResponses, "RESPONSES" },
                        { txtStatTimeouts, "TIMEOUTS" }, { lblStatTimeouts, "TIMEOUTS" },
                        { txtStatRetries, "RETRIES" }, { lblStatRetries, "RETRIES" },
                        { txtStatErrors, "ERRORS" }, { lblStatErrors, "ERRORS" },
                        { txtStatLastReadTime, "LAST_READ" }, { lblStatLastReadTime, "LAST_READ" },
                        { txtStatLastWriteTime, "LAST_WRITE" }, { lblStatLastWriteTime, "LAST_WRITE" },
                        { txtStatLastErrorTime, "LAST_ERROR" }, { lblStatLastErrorTime, "LAST_ERROR" },
                        { txtStatDataQuality, "DATA_QUALITY" }, { lblStatDataQuality, "DATA_QUALITY" },
                        { txtStatOverruns, "OVERRUNS" }, { lblStatOverruns, "OVERRUNS" },
                        { txtStatPollTimeSet, "POLL_TIME" }, { lblStatPollTimeSet, "POLL_TIME" },
                        { txtStatPollTimeActual, "ACTUAL" }, { lblStatPollTimeActual, "ACTUAL" },
                        { txtStatDemandedBytes, "DEMANDED_BYTES" }, { lblStatDemandedBytes, "DEMANDED_BYTES" },
                        { txtStatScanPerSec, "SCANS_SECOND" }, { lblStatScanPerSec, "SCANS_SECOND" },
                        { txtStatRuntimeLast, "RUNTIME" }, { lblStatRuntimeLast, "RUNTIME" },
                        { txtStatRuntimeMax, "RUNTIME_MAX" }, { lblStatRuntimeMax, "RUNTIME_MAX" },
                        { txtStatPendWriteReqCur, "PEND_WRITE_REQ" }, { lblStatPendWriteReqCur, "PEND_WRITE_REQ" },
                        { txtStatPendWriteReqMax, "PEND_WRITE_REQ_MAX" }, { lblStatPendWriteReqMax, "PEND_WRITE_REQ_MAX" }
                    });
            }

            // Called from base class when new target device statistics object is available
            public override void ProcessStatisticsObject(ICSDrvClassLibrary.CICSDrvObjectBase lantaviaDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
            {
                // call base class
                base.ProcessStatisticsObject(lantaviaDrvObject, requestType);

                // Other request types still reach the base call, but the boxes below are left
                // unchanged and keep their last values.
                if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
                {
                    // update control properties (need to cast object to type object)
                    txtStatRequests.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).MsgTransmitCount.ToString();
                    // The object must be a CICSDrvDataBlockPolled here. Otherwise the as-cast
                    // yields null and each property access throws NullReferenceException.
                    txtStatResponses.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).MsgReceiveCount.ToString();
                    txtStatTimeouts.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).MsgTimeoutCount.ToString();
                    txtStatRetries.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).MsgRetryCount.ToString();
                    txtStatErrors.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).MsgErrorCount.ToString();
                    txtStatOverruns.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).PollOverrunCount.ToString();
                    // ReadTime, WriteTime, ErrorTime, QualityString and PollTimeSet are assigned
                    // as they are, with no ToString or formatting in this method.
                    txtStatLastReadTime.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).ReadTime;
                    txtStatLastWriteTime.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).WriteTime;
                    txtStatLastErrorTime.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).ErrorTime;
                    txtStatDataQuality.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).QualityString;
                    txtStatPollTimeSet.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).PollTimeSet;
                    // PollTimeActual goes through ToString, unlike PollTimeSet, so its text comes
                    // from the ToString of its own type.
                    txtStatPollTimeActual.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).PollTimeActual.ToString();
                    txtStatDemandedBytes.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).CurrReqBytes.ToString();
                    txtStatScanPerSec.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).ScansPerSecond.ToString();
                    txtStatRuntimeLast.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).RuntimeLast.ToString();
                    txtStatRuntimeMax.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).RuntimeMax.ToString();
                    txtStatPendWriteReqCur.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).PendingWritesCurr.ToString();
                    txtStatPendWriteReqMax.Text = (lantaviaDrvObject as ICSDrvClassLibrary.CICSDrvDataBlockPolled).PendingWritesMax.ToString();
                }
            }

            #endregion

            #region Private Methods

            // Clean up any resources being used
            protected override void Dispose(bool disposing)
            {
                // Managed children are released only when disposing is true. The null check
                // matters because InitializeComponent never assigns components.
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                // The base class disposes last, after this class's container has been released.
                base.Dispose(disposing);
            }

            #endregion
            
		}
	}
}
