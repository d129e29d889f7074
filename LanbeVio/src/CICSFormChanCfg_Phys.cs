/*
 * Lets the user view and edit two settings of a physical driver channel, the I/O address syntax
 * (three choices) and the register offset (byte or element), through radio buttons. Initialize and
 * Channel_PropertyValueChanged copy the channel's current values onto the buttons while the
 * initialization flag is raised, so the ToggleStateChanging handlers ignore those changes made by
 * code. When the user toggles a button, the handler refreshes the current object and validates the
 * proposed value against the channel. If validation fails, it shows the error list and cancels the
 * toggle. The flag is pushed onto ourStack and popped in finally, so each caller gets its own
 * earlier value back.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;
using ICSDrvClassLibrary;
using ICSErrorLogger;

namespace LanbeVio
{
    public partial class CICSFormChanCfg_Phys : CICSFormChanCfg_Polled
    {

        // ****************************************************************************
        // *                          C O N S T R U C T O R S                         *
        // ****************************************************************************

        public CICSFormChanCfg_Phys()
        {
            InitializeComponent();
        }
        public CICSFormChanCfg_Phys(CICSFormMain parent)
            : base(parent)
        {
            // Keeps the main form that the toggle handlers use to show validation errors.
            this.parent = parent;
            InitializeComponent();
        }

        // ****************************************************************************
        // *                     O T H E R   M E T H O D S                            *
        // ****************************************************************************
        public override void Initialize(uint channelID, RadTreeNode objectTreeViewNode)
        {
            try
            {
                base.Initialize(channelID, objectTreeViewNode);
                // Saves the caller's flag and raises it, so the button states set below do not run
                // the validation in the toggle handlers.
                ourStack.Push(initialization); initialization = true;

                // Runs after base.Initialize, because both helpers read the channel's values.
                InitializeIOAddrSyntaxButtons();
                InitializeRegOffsetButtons();
            }
            catch (System.Exception ex)
            {
                // The error is logged and not rethrown, so the form stays usable with whatever
                // buttons were already set.
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex, false, false);
            }
            finally
            {
                // Restores the flag pushed above, also when an exception was caught.
                initialization = (bool)ourStack.Pop();
            }
        }
        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        public override void ProcessStatisticsObject(CICSDrvObjectBase lantaviaDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
        {
            base.ProcessStatisticsObject(lantaviaDrvObject, requestType);
        }
        // ****************************************************************************
        protected override bool Channel_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
        {
            // Set to true only when the changed property is one of the two this form shows. For
            // example, a change to RegOffsetAsc returns true and any other property returns false.
            bool ret = false;
            try
            {
                base.Channel_PropertyValueChanged(sender, e);
                // The flag is raised only after the base handler has run, so the base handler
                // still sees the caller's value.
                ourStack.Push(initialization); initialization = true;
                // When the event names a different object, its name is stored and GetCurrentObject
                // is called before the channel's values are read.
                if (channelName != e.ObjectName)
                {
                    channelName = e.ObjectName;
                    GetCurrentObject();
                }
                // The property name comes from a lambda and not from a string literal, so renaming
                // the property keeps this comparison in step.
                if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (channel as CICSDrvChannelPhys).IOAddrSyntaxNum))
                {
                    InitializeIOAddrSyntaxButtons();
                    ret = true;
                }
                else if (e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => (channel as CICSDrvChannelPhys).RegOffsetAsc))
                {
                    InitializeRegOffsetButtons();
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(), ex, false, false);
            }
            finally
            {
                initialization = (bool)ourStack.Pop();
            }
            return ret;
        }
        // ****************************************************************************
        // *              S U P P O R T   F U N C T I O N S                               *
        // ****************************************************************************
        private void InitializeIOAddrSyntaxButtons()
        {
            // The three buttons share panel1, so checking one clears the others. A syntax value
            // outside these three cases leaves every button as it was.
            switch ((channel as CICSDrvChannelPhys).IOAddrSyntaxNum)
            {

                case CICSDrvChannelPhys.EIoAddrSyntaxNum_t.IEC61131_3:
                    radioButtonSyntaxS7NotIEC.CheckState = CheckState.Checked;
                    break;
                case CICSDrvChannelPhys.EIoAddrSyntaxNum_t.German:
                    radioButtonSyntaxS7NotGer.CheckState = CheckState.Checked;
                    break;
                case CICSDrvChannelPhys.EIoAddrSyntaxNum_t.S7M:
                    radioButtonSyntaxS7M.CheckState = CheckState.Checked;
                    break;
            }
        }
        private void InitializeRegOffsetButtons()
        {
            // Only "B" and "E" are recognised. Any other string, null included, leaves both
            // buttons unchanged.
            switch ((channel as CICSDrvChannelPhys).RegOffsetAsc)
            {
                case "B":
                    radioButtonOffsetByte.CheckState = CheckState.Checked;
                    break;
                case "E":
                    radioButtonOffsetElement.CheckState = CheckState.Checked;
                    break;

            }
        }


        // ****************************************************************************
        // *                                  E V E N T S                             *
        // ****************************************************************************
        private void radioButtonSyntaxS7NotIEC_ToggleStateChanging(object sender, StateChangingEventArgs e)
        {
            // Skipped while the buttons are being set from the channel.
            if (!initialization)
            {
                GetCurrentObject();
                ToggleState newValue = e.NewValue;
                switch (newValue)
                {
                    // Only the turn-on transition is checked. A button being switched off because
                    // a sibling turned on passes without validation.
                    case ToggleState.On:
                        {
                            // If the channel already has this value, nothing is validated and the
                            // toggle goes ahead.
                            if ((channel as CICSDrvChannelPhys).IOAddrSyntaxNum != CICSDrvChannelPhys.EIoAddrSyntaxNum_t.IEC61131_3)
                            {
                                // If the proposed value fails validation, the channel's error list
                                // is shown and the toggle is cancelled, so the button stays off.
                                if (channel.ValidatePropertyValue(true, () => (channel as CICSDrvChannelPhys).IOAddrSyntaxNum, CICSDrvChannelPhys.EIoAddrSyntaxNum_t.IEC61131_3))
                                {
                                    e.Cancel = false;
                                }
                                else
                                {
                                    parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;
                }
            }
        } 
        /// <summary>
        /// Same as the handler above, for the German syntax.
        /// </summary>
        private void radioButtonSyntaxS7NotGer_ToggleStateChanging(object sender, StateChangingEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                ToggleState newValue = e.NewValue;
                switch (newValue)
                {
                    case ToggleState.On:
                        {
                            if ((channel as CICSDrvChannelPhys).IOAddrSyntaxNum != CICSDrvChannelPhys.EIoAddrSyntaxNum_t.German)
                            {
                                if (channel.ValidatePropertyValue(true, () => (channel as CICSDrvChannelPhys).IOAddrSyntaxNum, CICSDrvChannelPhys.EIoAddrSyntaxNum_t.German))
                                {
                                    e.Cancel = false;
                                }
                                else
                                {
                                    parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                            }  
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Same pattern, for the S7M syntax.
        /// </summary>
        private void radioButtonSyntaxS7M_ToggleStateChanging(object sender, StateChangingEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                ToggleState newValue = e.NewValue;
                switch (newValue)
                {
                    case ToggleState.On:
                        {
                            if ((channel as CICSDrvChannelPhys).IOAddrSyntaxNum != CICSDrvChannelPhys.EIoAddrSyntaxNum_t.S7M)
                            {
                                if (channel.ValidatePropertyValue(true, () => (channel as CICSDrvChannelPhys).IOAddrSyntaxNum, CICSDrvChannelPhys.EIoAddrSyntaxNum_t.S7M))
                                {
                                    e.Cancel = false;
                                }
                                else
                                {
                                    parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                                    e.Cancel = true;
                                }
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Only the byte button has a handler here, so both of its directions are checked: On
        /// stands for "B" and Off for "E". For example, clicking the element button while byte is
        /// on switches byte Off, and the handler validates "E".
        /// </summary>
        private void radioButtonOffsetByte_ToggleStateChanging(object sender, StateChangingEventArgs e)
        {
            if (!initialization)
            {
                GetCurrentObject();
                string newValue = (e.NewValue == ToggleState.On) ? "B" : "E";

                // When the channel already holds the mapped value, the toggle is not validated.
                if ((channel as CICSDrvChannelPhys).RegOffsetAsc != newValue)
                {
                    if (channel.ValidatePropertyValue(true, () => (channel as CICSDrvChannelPhys).RegOffsetAsc, newValue))
                    {
                        e.Cancel = false;
                    }
                    else
                    {
                        // A failed validation shows the channel's errors and cancels the toggle,
                        // so the byte button keeps its earlier state.
                        parent.ShowPropertyErrorMessage(channel.PropertiesWithErrors);
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
