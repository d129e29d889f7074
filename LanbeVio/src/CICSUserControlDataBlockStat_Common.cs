/*
 * Shows a data block's state and last error in a statistics panel and lays out the top rows that
 * the block-kind panels build on. The constructor creates and places the labels, read-only text
 * boxes and separators. AddHelpControls ties the last-error fields to help topics.
 * ProcessStatisticsObject fills the three text boxes from the data block that a statistics read
 * returns.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using ICSForms;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// Statistics panel part every data block has: its state and its last error. The panels of
    /// the block kinds (CICSUserControlDataBlockStat_Polled) add their counters below it.
    /// </summary>
    public class CICSUserControlDataBlockStat_Common : BaseForms.BaseStatUserControl
    {
        /// <summary>
        /// The labels, text boxes and separators are protected so the derived panels can reach
        /// them.
        /// </summary>
        protected RadLabel lblStatStatus;
        protected RadLabel lblStatLastError;
        protected RadLabel lblStatLastErrorClass;
        protected RadLabel lblStatLastErrorCode;
        protected RadLabel lblStatLastErrorText;
        protected RadTextBox txtStatLastErrorClass;
        protected RadTextBox txtStatLastErrorCode;
        protected RadTextBox txtStatLastErrorText;
        protected RadSeparator separator4;
        protected RadSeparator separator5;
        protected RadSeparator separator6;
        protected RadSeparator separator7;

        public CICSUserControlDataBlockStat_Common()
        {
            this.lblStatStatus = new RadLabel { Text = "Status" };
            this.lblStatLastError = new RadLabel { Text = "Last error" };
            this.lblStatLastErrorClass = new RadLabel { Text = "State" };
            this.lblStatLastErrorCode = new RadLabel { Text = "Code" };
            this.lblStatLastErrorText = new RadLabel { Text = "Text" };
            this.txtStatLastErrorClass = new RadTextBox { ReadOnly = true };
            this.txtStatLastErrorCode = new RadTextBox { ReadOnly = true };
            this.txtStatLastErrorText = new RadTextBox { ReadOnly = true };
            this.separator4 = new RadSeparator();
            this.separator5 = new RadSeparator();
            this.separator6 = new RadSeparator();
            this.separator7 = new RadSeparator();
            // The state and last error take the top rows; the block kinds' counters start at 128.
            this.separator6.SetBounds(10, 2, 685, 4);
            this.lblStatStatus.SetBounds(10, 6, 330, 20);
            this.separator4.SetBounds(10, 26, 685, 4);
            this.lblStatLastError.SetBounds(10, 36, 160, 20);
            this.lblStatLastErrorClass.SetBounds(10, 64, 160, 20);
            // A text box is 24 high and sits 2 above its 20-high label, so both are centred on the
            // same line: 62 + 12 = 64 + 10 = 74.
            this.txtStatLastErrorClass.SetBounds(175, 62, 170, 24);
            this.lblStatLastErrorCode.SetBounds(360, 64, 160, 20);
            this.txtStatLastErrorCode.SetBounds(525, 62, 170, 24);
            this.lblStatLastErrorText.SetBounds(10, 92, 160, 20);
            this.txtStatLastErrorText.SetBounds(175, 90, 520, 24);
            this.separator5.SetBounds(10, 120, 685, 4);
            // separator7 sits at y 382, far below the last-error rows, so it closes the area the
            // derived panels fill with their counters.
            this.separator7.SetBounds(10, 382, 685, 4);
            this.Controls.AddRange(new Control[] {
                this.lblStatStatus, this.lblStatLastError, this.lblStatLastErrorClass, this.lblStatLastErrorCode, this.lblStatLastErrorText,
                this.txtStatLastErrorClass, this.txtStatLastErrorCode, this.txtStatLastErrorText,
                this.separator4, this.separator5, this.separator6, this.separator7 });
        }

        /// <summary>
        /// Registers the state and last-error fields under "Data_Block_Statistics_" + postfix.
        /// </summary>
        public virtual void AddHelpControls(string topicPostfix)
        {
            // Each field's label and text box map to the same key, so help on either one opens the
            // same entry. A postfix of "Polled" gives the topic "Data_Block_Statistics_Polled".
            // Overrides can register more fields.
            CHelpHandler.AddHelpControls("Data_Block_Statistics_" + topicPostfix, new Dictionary<Control, string>
            {
                { txtStatLastErrorClass, "LAST_ERROR_STATE" }, { lblStatLastErrorClass, "LAST_ERROR_STATE" },
                { txtStatLastErrorCode, "LAST_ERROR_CODE" }, { lblStatLastErrorCode, "LAST_ERROR_CODE" },
                { txtStatLastErrorText, "LAST_ERROR_TEXT" }, { lblStatLastErrorText, "LAST_ERROR_TEXT" },
            });
        }

        public override void ProcessStatisticsObject(CICSDrvObjectBase icsDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            // The as cast gives null for objects that are not data blocks, and those fall through
            // without touching the boxes.
            CICSDrvDataBlock dataBlock = icsDrvObject as CICSDrvDataBlock;
            // Only a statistics read updates the fields. Any other request type leaves the last
            // values shown.
            if (requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics && dataBlock != null)
            {
                // The box labelled "State" shows the block's VisuState, not an error class.
                txtStatLastErrorClass.Text = dataBlock.VisuState.ToString();
                txtStatLastErrorCode.Text = dataBlock.LastErrorNum.ToString();
                txtStatLastErrorText.Text = dataBlock.LastErrorString;
            }
        }
    }
}
