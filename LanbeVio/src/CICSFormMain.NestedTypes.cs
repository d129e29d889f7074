/*
 * Holds the main form's nested helper types and many of its UI event handlers. CLogViewerServer
 * receives callbacks from the driver's OLE log sink. Plain log text goes onto the background
 * threads' message queue, while wait, confirm, property and list notifications are raised as .NET
 * events. Ribbon option toggles load a settings panel into the right panel through
 * AddOptionToRightPanel. Tree context-menu items forward to the object actions and log any
 * exception. OPC UA connection changes are marshalled onto the UI thread before the status
 * controls change. Docking handlers restyle floating windows, and the unresolved I/O address grid
 * is reloaded from the driver when its tab is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.Data;
using Telerik.WinControls;
using Telerik.WinControls.Enumerations;
using ICSClassLibrary;
using ICSErrorLogger;
using LanbeVio.Properties;
using ICSDrvClassLibrary;
using ICSForms;
using OPCUAClassLibrary;

namespace LanbeVio
{
    public partial class CICSFormMain : Telerik.WinControls.UI.RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
    {

        #region Nested Types

        /// <summary>
        /// Connects the driver's log sink to the form: some callbacks go to a bounded queue and the
        /// rest are turned into events that subscribers on the form side handle.
        /// </summary>
        public class CLogViewerServer : CICSDrvOLEWrapper.CLogViewerSink
        {
            #region Events

            /// <summary>
            /// These integer values are passed unchanged as an int into
            /// CServerWaitStateChangedEventArgs, so a subscriber sees 0, 1 or 2.
            /// </summary>
            public enum EDisplayActions : int
            {
                displayWaitMsg      = 0,
                clearWaitMsg        = 1,
                displayConfirmMsg   = 2
            }


            public event ServerWaitStateChangedEventHandler ServerWaitStateChanged;
            public event ServerObjectPropertyChangedEventHandler ServerObjectPropertyChanged;
            public event ServerObjectListChangedEventHandler ServerObjectListChanged;

            #endregion

            #region Fields

            private CICSFormMain parentForm;
            private int cookie = -1;

            #endregion

            #region Constructors

            public CLogViewerServer(CICSFormMain _parentForm)
            {
                parentForm = _parentForm;
            }

            #endregion

            #region Methods

            /// <summary>
            /// The message is queued only if both the background threads and their message queue
            /// exist; otherwise it is dropped with no error.
            /// </summary>
            public override void SendLogMessage(string message)
            {
                if ((parentForm.BackgroundThreads != null) && (parentForm.BackgroundThreads.ICSDrvThreadMsgQueueMessages != null))
                {
                    // Caps the queue at 1000 entries: with 999 queued the message is added, and
                    // with 1000 it is discarded, so a flood of log lines cannot grow the queue
                    // without limit.
                    if (parentForm.BackgroundThreads.ICSDrvThreadMsgQueueMessages.Count < 1000)
                        parentForm.BackgroundThreads.ICSDrvThreadMsgQueueMessages.Add(new CICSDrvThreadMsgQueueMessages.COLEServerMessageIndication(message));
                }                
            }

			/// <summary>
			/// Forwards the three strings unchanged to OnObjectPropertyChanged, which raises
			/// ServerObjectPropertyChanged.
			/// </summary>
			public override void SendPropValueChangedMessage(string objectName, 
				                                             string propertyName,
															 string propertyValue)
			{
                OnObjectPropertyChanged(objectName, propertyName, propertyValue);
			}

			/// <summary>
			/// listAction is passed on as a raw uint; OnObjectListChanged casts it to
			/// CServerObjectListChangedEventArgs.EAction.
			/// </summary>
			public override void SendListChangedMessage(string ownerName,
														string listName,
														string entryName,
														string precEntryName,
														uint listAction)
			{
				OnObjectListChanged(ownerName, listName, entryName, precEntryName, listAction);
			}

            /// <summary>
            /// With no subscribers nothing happens. An exception thrown by a subscriber is logged
            /// through CErrorLogger and does not reach the sink caller.
            /// </summary>
            public void OnDisplayStateChanged(EDisplayActions displayAction, string sender, string waitText)
            {
                try
                {
                    if (ServerWaitStateChanged != null)
                    {
                        ServerWaitStateChanged(this, new CServerWaitStateChangedEventArgs((int)displayAction, sender, waitText));
                    }
                }
                catch(Exception ex)
                {
                    CErrorLogger.LogException(ex);
                }
            }

            #region CLogViewerSink overrides
            
            /// <summary>
            /// A message that is empty or ends with "Clear" clears the wait display, and the text
            /// is then replaced by an empty string. For example, "LoadingClear" clears the display,
            /// while "Loading" shows it as a wait message.
            /// </summary>
            public override void SendWaitMessage(string sender, string message)
            {
                if ((message != string.Empty) && (!message.EndsWith("Clear")))
                    OnDisplayStateChanged(EDisplayActions.displayWaitMsg, sender, message);
                else
                    OnDisplayStateChanged(EDisplayActions.clearWaitMsg, sender, "");
            }

            public override void SendConfirmMessage(string sender, string message)
            {
                OnDisplayStateChanged(EDisplayActions.displayConfirmMsg, sender, message);
            }

            #endregion


            /// <summary>
            /// Same pattern as OnDisplayStateChanged: the event is raised only when it has
            /// subscribers, and subscriber exceptions are logged, not rethrown.
            /// </summary>
            public void OnObjectPropertyChanged(string _objectName, string _propertyName, string _propertyValue)
            {
                try
                {
                    if (ServerObjectPropertyChanged != null)
                    {
                        ServerObjectPropertyChanged(this, new CServerObjectPropertyChangedEventArgs(_objectName, _propertyName, _propertyValue));
                    }
                }
                catch (Exception ex)
                {
                    CErrorLogger.LogException(ex);
                }
            }

            /// <summary>
            /// The uint action is cast straight to the EAction enum with no range check, so the
            /// numbering must match the values the driver sends.
            /// </summary>
            public void OnObjectListChanged(string ownerName, string listName, string entryName, string precEntryName, uint listAction)
            {
                try
                {
                    if (ServerObjectListChanged != null)
                    {
                        ServerObjectListChanged(this, new CServerObjectListChangedEventArgs(ownerName, listName, entryName, precEntryName, (CServerObjectListChangedEventArgs.EAction)listAction));
                    }
                }
                catch (Exception ex)
                {
                    CErrorLogger.LogException(ex);
                }
            }

            #endregion

        }


        /// <summary>
        /// Pairs the sender of a wait message with its text.
        /// </summary>
        private class WaitMessageListEntry
        {
            public WaitMessageListEntry(string sender, string messageText)
            {
                this.Sender = sender;
                this.MessageText = messageText;
            }

            public string Sender { get; set; }
            public string MessageText { get; set; }
        }

		/// <summary>
		/// One row of the message list grid: the numeric type, its icon, the log line count and
		/// timestamp as strings, and the message text.
		/// </summary>
		private class CMessageListGridItem
		{
			public CMessageListGridItem(int type, Image typeIcon, string logLineCount, string timeStamp, string message)
			{
				this.Type = type;
				this.TypeIcon = typeIcon;
				this.LogLineCount = logLineCount;
				this.TimeStamp = timeStamp;
				this.Message = message;
			}

			private CMessageListGridItem()
			{
			}

			public int Type { get; set; }
			public Image TypeIcon { get; set; }
			public string LogLineCount { get; set; }
			public string TimeStamp { get; set; }
			public string Message { get; set; }

			/// <summary>
			/// A shared instance built with the private parameterless constructor, so every
			/// property keeps its default value (0 or null).
			/// </summary>
			public static readonly CMessageListGridItem dummy = new CMessageListGridItem();

		}

        /// <summary>
        /// Wraps one unresolved address string so the grid can bind to it through a property.
        /// </summary>
        private class CUnresIOAddressListGridItem
        {
            public CUnresIOAddressListGridItem(string unresIOAddress)
            {
                this.UnresIOAddress = unresIOAddress;
            }

            public string UnresIOAddress { get; set; }
        }

        /// <summary>
        /// Holds one log line's type, icon, timestamp and text as public fields.
        /// </summary>
        private struct LOG_LINE_ENTRY_TYPE
        {
            public int type;
            public Bitmap icon;
            public string timeStamp;
            public string text;
        }

        private delegate void DeinitICSDrvConnectionHelper();
        private delegate void InitICSDrvConnectionHelper();
        private delegate void RemoveOldestMessageFromLogViewerHelper();
        /// <summary>
        /// Mirrors the Write2LogViewer call shape with the same optional parameters and defaults.
        /// </summary>
        private delegate void Write2LogViewerHelper(ICSErrorLogger.LOG_ENTRY_TYPES type, string txt, Exception exception = null, bool supressDialog = false, bool msgWithTimestamp = false);
        private delegate void WriteWaitHelper(string txt);

        #endregion

        #region Methods

        #region Ribbon Action Buttons

        #region 'Configure' ribbon group

        /// <summary>
        /// This and the other toggle handlers create a new panel on each click and pass it to
        /// AddOptionToRightPanel.
        /// </summary>
        private void toggleButtonOptionsSetupPaths_Click(object sender, EventArgs e)
        {
            AddOptionToRightPanel(new ICSForms.CUserControlOptionsSetupPaths(this));
        }

        #endregion


        #region 'Options' ribbon group

        private void toggleButtonOptionsSetupAdvanced_Click(object sender, EventArgs e)
        {
            AddOptionToRightPanel(CreateUserControlOptionsSetupAdvanced());
        }

        /// <summary>
        /// Virtual factory, so a derived form can supply its own advanced setup panel; the toggle
        /// handler above calls it rather than the constructor.
        /// </summary>
        protected virtual CICSUserControlOptionsSetupAdvanced CreateUserControlOptionsSetupAdvanced()
        {
            return new CICSUserControlOptionsSetupAdvanced(this);
        }

        /// <summary>
        /// Virtual factory for the general setup panel, bound to this form and its appConfig.
        /// </summary>
        protected virtual CICSUserControlOptionsSetupGeneral CreateUserControlOptionsSetupGeneral()
        {
            return new CICSUserControlOptionsSetupGeneral(this, appConfig);
        }


        private void toggleButtonOptionsSetupLogging_Click(object sender, EventArgs e)
        {
            AddOptionToRightPanel(new ICSForms.CUserControlOptionsSetupLogging(this));
        }

        /// <summary>
        /// Returns no form here. Both help-about handlers below take whatever form this returns, so
        /// a derived form overrides it to supply the About form.
        /// </summary>
        protected virtual CICSFormHelpAbout CreateFormHelpAbout()
        {
            return null;
        }

        #endregion

        #region 'Options' ribbon group

        private void toggleButtonOptionsDriver_Click(object sender, EventArgs e)
        {
            AddOptionToRightPanel(new CICSUserControlOPCUASettingsPanel(this, AppConfig));
        }


        private void toggleButtonOptionsCertificate_Click(object sender, EventArgs e)
        {
            // The certificate panel gets the LDS port from appConfig at the moment it is created.
            AddOptionToRightPanel(new ICSForms.CUserControlCertificateTasksPanel(this, this.appConfig.LDS_Port));
        }

        private void toggleButtonOptionsTrustList_Click(object sender, EventArgs e)
        {
            AddOptionToRightPanel(new ICSForms.CUserControlTrustListPanelOPCUA(this));
        }
        #endregion
        
        #region btnHelpAbout_Click

        /// <summary>
        /// Embeds the About content inside the help page: the right split panel is emptied, the
        /// form is made non-top-level, and its base panel is moved in before Initialize runs.
        /// </summary>
        protected void btnHelpAbout_Click(object sender, EventArgs e)
        {
            this.splitPanelHelpRight.Controls.Clear();
            CICSFormHelpAbout frmAbout = this.CreateFormHelpAbout();
            frmAbout.TopLevel = false;
            this.splitPanelHelpRight.Controls.Add(frmAbout.pnlBase);
            frmAbout.Initialize();
        }

        /// <summary>
        /// Shows the About form as a modal dialog centred on this form, as an alternative to the
        /// embedded view above.
        /// </summary>
        private void ribbonBtnHelpAbout_Click(object sender, EventArgs e)
        {
            CICSFormHelpAbout frmAbout = this.CreateFormHelpAbout();
            frmAbout.StartPosition = FormStartPosition.CenterParent;
            frmAbout.ShowDialog(this);
        }

        private void ribbonBtnOnlineHelp_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, helpFileName, "");
        }

        private void ribbonHelpBtnICSHomepage_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.galvavan.de");
        }

        #endregion


        /// <summary>
        /// Runs only when the tree is not already the active ribbon context. It switches the
        /// context to the tree's action set and then calls the selection handler with null
        /// arguments, so the ribbon buttons match the current tree selection. That handler must
        /// therefore accept a null sender and null event args.
        /// </summary>
        private void treeViewObjects_Enter(object sender, EventArgs e)
        {
            if (ActiveRibbonContext != objectTreeRibbonActionDelegates)
            {
                ActiveRibbonContext = objectTreeRibbonActionDelegates;
                treeViewObjects_SelectedNodesChanged(null, null);
            }
        }

        #region Treeview context menu item events
        
        /// <summary>
        /// This and the other context-menu handlers forward to the matching object action and log
        /// any exception as an Error with the generic error text, so a failure does not escape the
        /// menu event.
        /// </summary>
        private void radContextMenuTreeView_Edit(object sender, EventArgs e)
        {
            try
            {
                radContextMenuTreeView_ObjectEdit_Click(sender, e);
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void radContextMenuTreeView_Duplicate(object sender, EventArgs e)
        {
            try
            {
                radContextMenuTreeView_ObjectDuplicate_Click(sender, e);
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void radContextMenuTreeView_Append(object sender, EventArgs e)
        {
            try
            {
                radContextMenuTreeView_ObjectAppend_Click(sender, e);
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void radContextMenuTreeView_InsertAbove(object sender, EventArgs e)
        {
            try
            {
                radContextMenuTreeView_ObjectInsertAbove_Click(sender, e);
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        private void radContextMenuTreeView_InsertBelow(object sender, EventArgs e)
        {
            try
            {
                radContextMenuTreeView_ObjectInsertBelow_Click(sender, e);
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }

        #endregion

        /// <summary>
        /// When called off the UI thread, the method posts itself back through BeginInvoke with the
        /// same arguments and returns at once, so the controls are only changed on the UI thread.
        /// States other than Connected and Discconnected change nothing.
        /// </summary>
        private void OnOPCUAConnectionStateChanged(object sender, COPCUAClientThread.EUAConnectionState state)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new COPCUAClientThread.ConnectionStateChangedEventHandler(OnOPCUAConnectionStateChanged), new object[] { sender, state });
            } else
            {
                switch(state)
                {
                    case COPCUAClientThread.EUAConnectionState.Connected:
                        {
                            // Connected: the status shows green, the driver, certificate, trust
                            // list and restart controls are enabled, and opcUASrv is marked
                            // connected.
                            this.buttonElementOPCUAConnected.Text = Properties.Strings.Connected;
                            this.buttonElementOPCUAConnected.ForeColor = Color.SeaGreen;

                            this.toggleButtonOptionsDriver.Enabled = true;
                            this.toggleButtonOptionsCertificate.Enabled = true;
                            this.toggleButtonOptionsTrustList.Enabled = true;
                            this.buttonElementRibbonActionOPCUARestart.Enabled = true;

                            this.opcUASrv.IsConnected = true;
                        }
                        break;

                    case COPCUAClientThread.EUAConnectionState.Discconnected:
                        {
                            // Discconnected reverses every change made in the Connected case, so
                            // the option panels that need a live connection cannot be opened.
                            this.buttonElementOPCUAConnected.Text = Properties.Strings.Disconnected;
                            this.buttonElementOPCUAConnected.ForeColor = Color.Crimson;
                            this.toggleButtonOptionsDriver.Enabled = false;
                            this.toggleButtonOptionsCertificate.Enabled = false;
                            this.toggleButtonOptionsTrustList.Enabled = false;
                            this.buttonElementRibbonActionOPCUARestart.Enabled = false;

                            this.opcUASrv.IsConnected = false;
                        }
                        break;
                }
            }
        }


        private void radContextMenuTreeView_Delete(object sender, EventArgs e)
        {
            try
            {
                radContextMenuTreeView_ObjectDelete_Click(sender, e);
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
            }
        }


        #endregion

        /// <summary>
        /// Unchecks every options toggle, driver, certificate and trust list as well as the setup
        /// group, leaving no option shown as selected.
        /// </summary>
        private void ToggleButtonOptionsClearSelection()
        {
            this.toggleButtonOptionsDriver.CheckState = CheckState.Unchecked;
            this.toggleButtonOptionsCertificate.CheckState = CheckState.Unchecked;
            this.toggleButtonOptionsTrustList.CheckState = CheckState.Unchecked;

            this.toggleButtonOptionsSetupRunMode.CheckState = CheckState.Unchecked;
            this.toggleButtonOptionsSetupPaths.CheckState = CheckState.Unchecked;
            this.toggleButtonOptionsSetupAdvanced.CheckState = CheckState.Unchecked;
            this.toggleButtonOptionsSetupLogging.CheckState = CheckState.Unchecked;
            this.toggleButtonOptionsGeneral.CheckState = CheckState.Unchecked;
        }

        private void CFormMain_Resize(object sender, EventArgs e)
        {
        }

        #region Docking: Keep tabbed documents in place when floating, hide tabstrip when floating

        /// <summary>
        /// A document that starts floating inside a DocumentTabStrip has its tab headers hidden;
        /// other parents are left alone.
        /// </summary>
        private void dock_DockStateChanged(object sender, DockWindowEventArgs e)
        {
            if (e.DockWindow.IsInFloatingMode)
            {
                DocumentTabStrip floatingStrip = e.DockWindow.Parent as DocumentTabStrip;
                if (floatingStrip != null)
                {
                    floatingStrip.TabStripVisible = false;
                }
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one DockWindow_Shown subscription,
        /// even if this event fires again for the same window.
        /// </summary>
        private void dock_FloatingWindowCreated(object sender, FloatingWindowEventArgs e)
        {
            e.Window.Shown -= new EventHandler(DockWindow_Shown);
            e.Window.Shown += new EventHandler(DockWindow_Shown);
        }

        /// <summary>
        /// Finds the hosted window as the first child three control levels deep, and finds the
        /// title-bar text and icon primitives by fixed child indices in the form element tree.
        /// These paths depend on the docking control's internal layout.
        /// </summary>
        private void DockWindow_Shown(object sender, EventArgs e)
        {
            FloatingWindow floatingWindow = sender as FloatingWindow;
            // A document window passes on its text and image to the floating window's caption and
            // title-bar icon, and the icon is made visible.
            if (floatingWindow.Controls[0].Controls[0].Controls[0] is DocumentWindow)
            {
                DocumentWindow documentWindow = floatingWindow.Controls[0].Controls[0].Controls[0] as DocumentWindow;
                TitleBarTextPrimitive title = floatingWindow.FormElement.Children[2].Children[0].Children[2].Children[2] as TitleBarTextPrimitive;
                ImagePrimitive icon = floatingWindow.FormElement.Children[2].Children[0].Children[2].Children[1] as ImagePrimitive;
                floatingWindow.Text = documentWindow.Text;
                title.ForeColor = Color.White;
                icon.Image = documentWindow.Image;
                icon.Visibility = ElementVisibility.Visible;
            }
            else if (floatingWindow.Controls[0].Controls[0].Controls[0] is ToolWindow)
            {
                // A tool window passes on only its caption; the icon is left unchanged.
                ToolWindow tool = floatingWindow.Controls[0].Controls[0].Controls[0] as ToolWindow;
                TitleBarTextPrimitive title = floatingWindow.FormElement.Children[2].Children[0].Children[2].Children[2] as TitleBarTextPrimitive;
                floatingWindow.Text = tool.Caption;
                title.ForeColor = Color.White;
            }
        }

        #endregion

        #region Messages Pageview

        /// <summary>
        /// Compares the selected page's Name so the unresolved address list is reloaded only when
        /// that tab is opened.
        /// </summary>
        private void pageViewMessageLists_SelectedPageChanged(object sender, EventArgs e)
        {
            if (this.pageViewMessageLists.SelectedPage.Name == "pageViewPageUnresAddresses")
            {
                UpdateUnresIOAddressList();
            }
        }

        #endregion

        /// <summary>
        /// Reloads the grid only if the driver's "Special" property values can be read. The
        /// DataSource is cleared before the new list is bound, and the label shows the tab text
        /// with the count; three addresses, for example, give "&lt;tab text&gt;: 3".
        /// </summary>
        private void UpdateUnresIOAddressList()
        {
            if (icsDrv.GetPropertyValues("Special"))
            {
                this.gridViewUnresIOAddresses.DataSource = null;
                List<CICSFormMain.CUnresIOAddressListGridItem> itemList = new List<CUnresIOAddressListGridItem>();
                foreach (string unresIOAddress in icsDrv.UnresIOAddressesAsStringList)
                {
                    itemList.Add(new CUnresIOAddressListGridItem(unresIOAddress));
                }
                this.gridViewUnresIOAddresses.DataSource = itemList;

                lblUnresAddressListEntries.Text = string.Format("{0}: {1}", Properties.Strings.UnresAddressListTabText, itemList.Count);
            }
        }

        private void ClearUnresIOAddressList()
        {
            // Asks the driver to accept an empty string array for UnresIOAddresses; the grid is
            // reloaded only if the driver accepts it.
            if (icsDrv.ValidatePropertyValue(false, () => icsDrv.UnresIOAddresses, new object[] { new string[] { } }))
            { UpdateUnresIOAddressList(); }
        }

        /// <summary>
        /// The help keys are built from the driver acronym; with acronym "XYZ" they are
        /// "XYZ_GENERAL_SETUP" and "XYZ_DRIVER_RUN_MODE".
        /// </summary>
        private void AddHelpControls(string driverAcronym)
        {
            CHelpHandler.AddHelpContainerControl(this.toggleButtonOptionsGeneral, driverAcronym + "_GENERAL_SETUP");
            CHelpHandler.AddHelpContainerControl(this.toggleButtonOptionsSetupRunMode, driverAcronym + "_DRIVER_RUN_MODE");
        }

        private void btnHelpSupport_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.Strings.SupportLink);
        }


        /// <summary>
        /// Disposes the designer components container only when disposing from managed code, then
        /// always calls the base form's Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
                        base.Dispose(disposing);
        }

        #endregion
    }
}
