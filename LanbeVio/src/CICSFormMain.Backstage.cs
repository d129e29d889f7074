/*
 * Handles the main form's wait and confirm dialogs, the backstage file commands and the object
 * tree's selection and click behaviour. Wait dialogs run modally on their own threads. Callers
 * find them again only by form name in Application.OpenForms, and waitMessageList holds one entry
 * per sender so several callers can share one dialog. The New, Open and Save As commands first
 * connect through ConnectToDriverBackground, while Save and Save As finish the backstage by hiding
 * it and selecting ribbonTab1. The cursor is saved on ourStack and popped back afterwards. Opening
 * a file is only queued to the background thread queue, and InitializeTreeViewAndStartDialog can
 * be called from any thread to rebuild the tree on the UI thread.
 */
namespace LanbeVio
{
    using System;
    using System.Configuration;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading;
    using System.Runtime.InteropServices.ComTypes;

    using ICSDrvClassLibrary;

    using Telerik.WinControls;
    using Telerik.WinControls.UI;
    using Telerik.WinControls.Data;
    using Telerik.WinControls.Primitives;
    using Telerik.WinControls.UI.Docking;

    /// <summary>
    /// Class for LANTAVIA driver Configuration 
    /// </summary>
    public partial class CICSFormMain : RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
    {
        /// <summary>
        /// Shows, updates or clears the shared wait dialog, or shows a confirm dialog, depending on
        /// nWaitState. The wait dialog always shows the text of the newest entry in
        /// waitMessageList. Example: sender A shows "Loading", so the dialog opens with A's entry.
        /// Sender B then shows "Saving", which updates the text and adds B. Clearing B falls back
        /// to "Loading", and clearing A then closes the dialog.
        /// </summary>
        public void DisplayWaitMessageBox( CLogViewerServer.EDisplayActions nWaitState, string sender, string waitMessageText )
        {
            // Each case assigns both flags before its lambda captures them.
            bool showWaitBar;
            bool showButton;
            switch( nWaitState )
            {
                case CLogViewerServer.EDisplayActions.displayWaitMsg:

                    // The cast gives null when no open form is named "FormWait", and that null
                    // selects the create branch below.
                    CFormWait formWait = (CFormWait)Application.OpenForms["FormWait"];

                    if( null != formWait )
                    {
                        // A request for the text already shown is ignored entirely. That sender
                        // gets no list entry, so its later clear finds nothing to remove.
                        if( formWait.WaitMessageText != waitMessageText )
                        {
                            formWait.WaitMessageText = waitMessageText;
                            // Removing the sender's old entry before adding the new one keeps at
                            // most one entry per sender and moves that sender to the end of the
                            // list as the newest.
                            WaitMessageListEntry item2Remove = waitMessageList.FirstOrDefault(X => X.Sender == sender);
                            if( null != item2Remove )
                            {
                                waitMessageList.Remove( item2Remove );
                            }

                            waitMessageList.Add( new WaitMessageListEntry( sender, waitMessageText ) );
                        }

                    }
                    else
                    {
                        showWaitBar = true;
                        showButton = false;
                        // The dialog runs ShowDialog on its own thread with its own message loop,
                        // so this method can continue while the dialog is visible. The thread is
                        // not kept; later calls reach the dialog only through its name.
                        Thread thread = new Thread(new ThreadStart(() => new CFormWait(this, String.Format("{0}", waitMessageText), showWaitBar, showButton, "FormWait").ShowDialog()));
                        thread.Start();
                        // The calling thread polls every 100 ms until the new thread has created
                        // the form and it appears in Application.OpenForms, so a later update or
                        // clear can find it.
                        while (Application.OpenForms["FormWait"] == null)
                        {
                            Thread.Sleep(100); // to prevent eating up all CPU resources
                        }
                        Thread.Sleep(1500); // this line must be due some unknow problem
                        // The first sender's entry for a fresh dialog; a later clearWaitMsg from
                        // the same sender removes it.
                        waitMessageList.Add( new WaitMessageListEntry( sender, waitMessageText ) );
                    }

                    break;

                // The confirm dialog shows a button instead of the wait bar. It has its own name,
                // "FormConfirm", and is never added to waitMessageList, so clearWaitMsg does not
                // touch it.
                case CLogViewerServer.EDisplayActions.displayConfirmMsg:

                    showWaitBar = false;
                    showButton = true;
                    Thread thread2 = new Thread(new ThreadStart(() => new CFormWait(this, String.Format("{0}", waitMessageText), showWaitBar, showButton, "FormConfirm").ShowDialog()));

                    thread2.Start();
                    // This waits only for the confirm form to appear, not for the user's answer,
                    // so the method returns while the dialog is still open.
                    while (Application.OpenForms["FormConfirm"] == null)
                    {
                        Thread.Sleep(100); // to prevent eating up all CPU resources
                    }

                    break;

                case CLogViewerServer.EDisplayActions.clearWaitMsg:

                    // Reuses the formWait variable declared in the first case, since all switch
                    // sections share one scope.
                    formWait = (CFormWait)Application.OpenForms["FormWait"];

                    if( null != formWait )
                    {
                        // A clear from a sender with no entry leaves both the dialog and the list
                        // unchanged.
                        WaitMessageListEntry item2Remove = waitMessageList.FirstOrDefault(X => X.Sender == sender);
                        if( null != item2Remove )
                        {
                            waitMessageList.Remove( item2Remove );
                            if( waitMessageList.Count > 0 )
                            {
                                // With entries left, the dialog falls back to the text of the most
                                // recently added remaining sender.
                                formWait.WaitMessageText = waitMessageList[waitMessageList.Count - 1].MessageText;
                            }
                            else
                            {
                                // The form belongs to the thread that created it, so Close is
                                // marshalled there with Invoke, which blocks until that thread has
                                // run it.
                                formWait.Invoke(new Action(formWait.Close));
                                // Polls every 20 ms until the form has left Application.OpenForms,
                                // so a following displayWaitMsg creates a new dialog instead of
                                // finding the one that is closing.
                                while( null != Application.OpenForms["FormWait"] )
                                {
                                   Thread.Sleep(20);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Adapts the server's wait-state event to DisplayWaitMessageBox by casting the integer
        /// WaitState to EDisplayActions, so the values must match that enum's members. This file
        /// also calls it directly, and it always returns true.
        /// </summary>
        bool LogViewerServer_ServerWaitStateChanged(object sender, CServerWaitStateChangedEventArgs e)
        {
            DisplayWaitMessageBox((CLogViewerServer.EDisplayActions)e.WaitState, e.Sender, e.WaitText);
            return true;
        }

        private void RibbonBarHelpButton_Click(object sender, EventArgs e)
        {
            // Opens the file named by helpFileName with an empty third argument and this form as
            // parent.
            Help.ShowHelp(this, helpFileName, "");
        }

        /// <summary>
        /// Creates a new configuration. It connects, deals with unsaved changes, resets the tree,
        /// dock windows and lists under a wait dialog, and then lets the driver create the
        /// configuration and opens the configuration dialog. The cursor is popped in finally, so it
        /// is restored even on the Cancel return.
        /// </summary>
        private void backstageButtonItemNewOnline_Click(object sender, EventArgs e)
        {
            try
            {
                ourStack.Push(Cursor);
                Cursor = Cursors.WaitCursor;
                if (ConnectToDriverBackground())
                {
                    // No discards the unsaved configuration without saving it; Cancel keeps it and
                    // creates no new one.
                    if (icsDrv.FileSaved == false)
                    {
                        // Yes saves the current configuration online and then continues with the
                        // new one.
                        DialogResult result = RadMessageBox.Show(this, Properties.Strings.IODrvConfNotSaved, "", MessageBoxButtons.YesNoCancel, RadMessageIcon.Question, MessageBoxDefaultButton.Button1);
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            icsDrv.SaveConfigurationOnline();
                        }
                        else if (result == System.Windows.Forms.DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    // The wait dialog is shown before the reset steps and cleared after
                    // ShowDrvConfigDialog, so it stays up across the whole sequence.
                    LogViewerServer_ServerWaitStateChanged(this, new CServerWaitStateChangedEventArgs((int)CLogViewerServer.EDisplayActions.displayWaitMsg, Properties.Strings.ClosingOldConf));

                    // The tree, dock windows and dictionaries are reset before
                    // NewConfigurationOnline runs, and the window header is updated only after it.
                    TreeView_ClearAndLoadRootEntry(icsDrv);

                    CloseAllDockWindows();

                    ClearDictionariesAndLists();

                    icsDrv.NewConfigurationOnline();

                    SetConfigFilePathInWindowHeader();

                    // The same pair of calls, reading the "Configuration" property values and then
                    // showing the driver dialog, also appears in InitializeTreeViewAndStartDialog.
                    icsDrv.GetPropertyValues("Configuration");
                    ShowDrvConfigDialog(icsDrv);

                    LogViewerServer_ServerWaitStateChanged(this, new CServerWaitStateChangedEventArgs((int)CLogViewerServer.EDisplayActions.clearWaitMsg, ""));
                    // Hiding the backstage and selecting ribbonTab1 returns the user to the main
                    // ribbon, as the Save and Save As commands also do.
                    ribbonBar.BackstageControl.Hide();
                    ribbonTab1.IsSelected = true;
                }
                else
                {
                    // The connection error text includes the driver acronym and the driver's last
                    // COM HRESULT.
                    RadMessageBox.Show(this, string.Format(Properties.Strings.LANTAVIADrvConnect_Error, CICSDrv.DrvAcronym, icsDrv.Last_COM_HResult), "", MessageBoxButtons.OK, RadMessageIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }
            finally
            {
                Cursor = (Cursor)ourStack.Pop();
            }
        }

        /// <summary>
        /// The quick access toolbar button passes straight through to the backstage New handler, so
        /// both behave alike.
        /// </summary>
        private void buttonElementQuickAccessToolbarNew_Click(object sender, EventArgs e)
        {
            backstageButtonItemNewOnline_Click(sender, e);
        }

        /// <summary>
        /// Delegate with the same signature as InitializeTreeViewAndStartDialog, used to post that
        /// method to the UI thread.
        /// </summary>
        private delegate void InitializeTreeViewAndStartDialogHelper();

        /// <summary>
        /// Loads the channel list into the tree and opens the driver configuration dialog. Unlike
        /// the New handler it does not clear the tree first.
        /// </summary>
        private void InitializeTreeViewAndStartDialog()
        {
            try
            {
                // BeginInvoke queues the same method on the UI thread and returns at once; the
                // return stops the rest from running on the calling thread, which must not touch
                // the controls.
                if (this.InvokeRequired)
                {
                    // We're NOT on the UI thread.
                    // So we need to invoke 
                    BeginInvoke(new InitializeTreeViewAndStartDialogHelper(InitializeTreeViewAndStartDialog));
                    return; // must
                }
                ourStack.Push(Cursor);
                Cursor = Cursors.WaitCursor;

                SetConfigFilePathInWindowHeader();

                // Fills the existing tree from the driver's channel list.
                TreeView_LoadChannelList(icsDrv);

                icsDrv.GetPropertyValues("Configuration");
                ShowDrvConfigDialog(icsDrv);
                ribbonBar.BackstageControl.Hide();
                ribbonTab1.IsSelected = true;
                Cursor = (Cursor)ourStack.Pop();
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Opens a configuration file. After connecting it shows the open dialog, and for an
        /// accepted file it saves dirty changes, resets the tree and windows and queues the load
        /// for the background thread. A borderless zero-size form is shown before the dialog and is
        /// closed and disposed after it, whether or not a file was chosen.
        /// </summary>
        private void backstageButtonItemOpeOnline_Click(object sender, EventArgs e)
        {
            try
            {
                if (ConnectToDriverBackground())
                {
                    RadForm dummyForm = new RadForm();
                    dummyForm.StartPosition = FormStartPosition.Manual;
                    dummyForm.Left = Width / 2;
                    dummyForm.Top = Top / 2;
                    dummyForm.Width = 0;
                    dummyForm.Height = 0;
                    dummyForm.FormBorderStyle = FormBorderStyle.None;
                    dummyForm.Visible = false;
                    dummyForm.Show();

                    openFileDialog.Title = string.Format(Properties.Strings.OpenLANTAVIADrvConfCaption, CICSDrv.DrvAcronym);
                    // The title, filter and preset file name are built from DrvAcronym, so they
                    // follow the driver's acronym.
                    openFileDialog.Filter = "Config. Files (*." + CICSDrv.DrvAcronym.ToLower() + ")|*" + CICSDrv.DrvAcronym.ToUpper() + "|Text Files (*.CSV)|*.CSV||";
                    openFileDialog.FileName = "*." + CICSDrv.DrvAcronym.ToUpper();
                    openFileDialog.CheckFileExists = true;
                    openFileDialog.CheckPathExists = true;
                    // The dialog starts in the driver's current default configuration folder.
                    openFileDialog.InitialDirectory = icsDrv.CurrentDefaultConfigFilePath;
                    openFileDialog.ShowHelp = true;
                    openFileDialog.SupportMultiDottedExtensions = false;

                    // Cancelling the dialog skips straight to closing the helper form.
                    if (openFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            ourStack.Push(Cursor);
                            Cursor = Cursors.WaitCursor;

                            // A zero Last_COM_HResult is taken as success of the driver's last
                            // call. Anything else, or a null driver, shows the not-connected
                            // message.
                            if (icsDrv != null && icsDrv.Last_COM_HResult == 0)
                            {
                                // Dirty changes are handled before the tree is cleared, while the
                                // old configuration is still loaded.
                                CheckForDirtyConfigurationAndSaveIfRequired();
                                TreeView_ClearAndLoadRootEntry(icsDrv);

                                // The windows are copied to an array first because closing them
                                // changes the dock's collection, and changing a collection while
                                // enumerating it would throw.
                                DockWindow[] dockWindows = dock.DockWindows.DocumentWindows.ToArray();
                                foreach (DockWindow item in dockWindows)
                                {
                                    // Every document window is closed. Only windows other than the
                                    // driver configuration window get DockWindowCloseAction.Close,
                                    // so that one keeps whatever close action it already had.
                                    if (item.Name != Properties.Strings.DockWindowNameDriverConfig)
                                    {
                                        item.CloseAction = DockWindowCloseAction.Close;
                                    }
                                    dock.CloseWindow(item);
                                }
                                ClearDictionariesAndLists();
                                // The file is not loaded here. The request carries the driver,
                                // this form and the chosen file name to the background thread
                                // queue, and the handler returns without waiting. The wait cursor
                                // is therefore restored before loading finishes.
                                CICSDrvThreadMsgQueueRequests.COnlineRequest onlineRequest = new CICSDrvThreadMsgQueueRequests.COnlineRequest(
                                    CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.OpenConfigurationFile,
                                    this.icsDrv,
                                    this,
                                    null,
                                    openFileDialog.FileName
                                );
                                this.backgroundThreads.ICSDrvThreadMsgQueueRequests.Add(onlineRequest);
                            }
                            else
                            {
                                RadMessageBox.Show(this, string.Format(Properties.Strings.LANTAVIADrvNotConnected, CICSDrv.DrvAcronym), "", MessageBoxButtons.OK, RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            }
                        }
                        catch (Exception ex)
                        {
                            Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
                        }
                        finally
                        {
                            Cursor = (Cursor)ourStack.Pop();
                        }
                    }
                    dummyForm.Close();
                    dummyForm.Dispose();
                }
                else
                {
                    RadMessageBox.Show(this, string.Format(Properties.Strings.LANTAVIADrvConnect_Error, CICSDrv.DrvAcronym, icsDrv.Last_COM_HResult), "", MessageBoxButtons.OK, RadMessageIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }

            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        private void buttonElementQuickAccessToolbarOpen_Click(object sender, EventArgs e)
        {
            backstageButtonItemOpeOnline_Click(sender, e);
        }

        /// <summary>
        /// Saves online, reports a failure for one specific return value, and otherwise offers to
        /// reload a connected OPC UA server. The backstage is hidden in both cases.
        /// </summary>
        private void backstageButtonItemSaveOnline_Click(object sender, EventArgs e)
        {
            try
            {
                if (icsDrv != null)
                {
                    int retVal = icsDrv.SaveConfigurationOnline();
                    // Only this one return value is handled as a save failure here.
                    if (retVal == -2146232828)
                    {
                        RadMessageBox.Show(this, String.Format(Properties.Strings.SaveConfFailed_Error, CICSDrv.DrvAcronym));
                    }
                    else
                    {
                        if (opcUASrv != null && opcUASrv.IsConnected)
                        {
                            DialogResult radResult = RadMessageBox.Show(this, Properties.Strings.MessageBoxQueryOPCUAServerRestart, Properties.Strings.MessageBoxCaptionSave, MessageBoxButtons.YesNo, RadMessageIcon.Question, MessageBoxDefaultButton.Button1);
                            if (radResult == System.Windows.Forms.DialogResult.Yes)
                            {
                                // opcUASrv is checked for null again before ReloadServer, although
                                // the outer condition already required it.
                                if (null != opcUASrv)
                                {
                                    opcUASrv.ReloadServer();
                                }
                            }
                        }
                    }
                    ribbonBar.BackstageControl.Hide();
                    ribbonTab1.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        private void buttonElementQuickAccessToolbarSave_Click(object sender, EventArgs e)
        {
            backstageButtonItemSaveOnline_Click(sender, e);
        }

        /// <summary>
        /// Save As only shows the dialog here. The saving happens in saveFileDialog_FileOk, which
        /// WinForms raises when the user accepts a file name, before ShowDialog returns. The result
        /// of ShowDialog is not checked, so the backstage closes whether or not the user saved.
        /// </summary>
        private void backstageButtonItemSaveAsOnline_Click(object sender, EventArgs e)
        {
            try
            {
                if (ConnectToDriverBackground())
                {
                    RadForm dummyForm = new RadForm();
                    dummyForm.StartPosition = FormStartPosition.Manual;
                    dummyForm.Left = Width / 2;
                    dummyForm.Top = Top / 2;
                    dummyForm.Width = 0;
                    dummyForm.Height = 0;
                    dummyForm.FormBorderStyle = FormBorderStyle.None;
                    dummyForm.Visible = false;
                    dummyForm.Show();

                    saveFileDialog.Title = string.Format(Properties.Strings.SaveLANTAVIADrvConfCaption, CICSDrv.DrvAcronym);
                    saveFileDialog.Filter = "Config. Files (*." + CICSDrv.DrvAcronym.ToLower() + ")|*." + CICSDrv.DrvAcronym.ToUpper() + "|Text Files (*.CSV)|*.CSV||";
                    saveFileDialog.FileName = "*." + CICSDrv.DrvAcronym.ToUpper();
                    // With CheckFileExists off, the user can name a file that does not exist yet.
                    saveFileDialog.CheckFileExists = false;
                    saveFileDialog.CheckPathExists = true;
                    saveFileDialog.InitialDirectory = icsDrv.CurrentDefaultConfigFilePath;
                    saveFileDialog.ShowHelp = true;
                    saveFileDialog.ShowDialog(this);
                    ribbonBar.BackstageControl.Hide();
                    ribbonTab1.IsSelected = true;
                    dummyForm.Close();
                    dummyForm.Dispose();
                }
                else
                {
                    RadMessageBox.Show(this, string.Format(Properties.Strings.LANTAVIADrvConnect_Error, CICSDrv.DrvAcronym, icsDrv.Last_COM_HResult), "", MessageBoxButtons.OK, RadMessageIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }


        /// <summary>
        /// Runs while the save dialog is still open. e.Cancel is never set, so the dialog closes
        /// even when saving fails, and the failure is reported in a separate message box.
        /// </summary>
        private void saveFileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                ourStack.Push(Cursor);
                Cursor = Cursors.WaitCursor;

                if (icsDrv != null && icsDrv.IsConnected == true)
                {
                    // Success is read from Last_COM_HResult afterwards rather than from a return
                    // value.
                    icsDrv.SaveConfigurationAsOnline(saveFileDialog.FileName);
                    if (icsDrv.Last_COM_HResult == 0)
                    {
                        // The window header is refreshed only after a successful save.
                        SetConfigFilePathInWindowHeader();
                    }
                    else
                    {
                        RadMessageBox.Show(this, string.Format(Properties.Strings.SaveConfAsFailed_Error, CICSDrv.DrvAcronym, saveFileDialog.FileName), "", MessageBoxButtons.OK, RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
                else
                {
                    RadMessageBox.Show(this, string.Format(Properties.Strings.LANTAVIADrvNotConnected, CICSDrv.DrvAcronym), "", MessageBoxButtons.OK, RadMessageIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }
            finally
            {
                Cursor = (Cursor)ourStack.Pop();
            }
        }

        private void buttonElementQuickAccessToolbarSaveAs_Click(object sender, EventArgs e)
        {
            backstageButtonItemSaveAsOnline_Click(sender, e);
        }

        private void backstageButtonItemCloseOnline_Click(object sender, EventArgs e)
        {
            try
            {
                if (icsDrv != null)
                {
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }

        }

        private void backstageButtonItemExit_Click(object sender, EventArgs e)
        {
            // Closes the main form, the same as the window's own close button.
            Close();
        }

        /*
        **
        ** Tree view Object Configuration
        **
        */

        private void treeViewObjects_Initialized(object sender, EventArgs e)
        {
            // Object tree actions start disabled; SelectedNodesChanged enables them when a node at
            // level 1 or deeper is selected.
            EnableObjectTreeActions(false);
        }

        private void treeViewObjects_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                RadTreeNode clickedNode = treeViewObjects.GetNodeAt(e.Location);
                if (null != clickedNode)
                {
                }

            }
        }

        /// <summary>
        /// Tells single clicks from double clicks. Each click starts the timer with
        /// DOUBLE_CLICK_TIME as its interval. If no double click comes first, the tick runs the
        /// single-click edit; a double click stops the timer and detaches the tick handler.
        /// Example: two clicks closer together than the interval reach only the double-click path.
        /// </summary>
        private void treeViewObjects_NodeMouseClick(object sender, RadTreeViewEventArgs e)
        {
            timerDoubleClick.Interval = DOUBLE_CLICK_TIME;
            timerDoubleClick.Tick += new EventHandler(DoubleClickTimer_PerformeSingleClick);
            timerDoubleClick.Start();
        }


        void DoubleClickTimer_PerformeSingleClick(object sender, EventArgs e)
        {
            timerDoubleClick.Stop();
            // A new delegate instance still detaches the handler, because delegate equality
            // compares target and method.
            timerDoubleClick.Tick -= new EventHandler(DoubleClickTimer_PerformeSingleClick);
            // The single-click path edits the currently selected node with true as its second
            // argument; the double-click path passes the clicked node with false.
            TreeViewNode_EditSelected(treeViewObjects.SelectedNode, true);
        }


        private void treeViewObjects_NodeMouseDoubleClick(object sender, RadTreeViewEventArgs e)
        {
            timerDoubleClick.Stop();
            timerDoubleClick.Tick -= new EventHandler(DoubleClickTimer_PerformeSingleClick);
            if (e.Node != null)
            {
                TreeViewNode_EditSelected(e.Node, false);
            }
        }

        private void treeViewObjects_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
        {
            TreeNodeElement treeNodeElement = sender as TreeNodeElement;
            if (treeNodeElement != null)
            {
                // The node's Tag holds the object's ID, converted to UInt32 for the lookup;
                // Convert.ToUInt32 gives 0 for a null Tag.
                CICSDrvObjectBase obj = GetObjectByID(Convert.ToUInt32((treeNodeElement.Data.Tag)));
                if (obj != null)
                {
                    if(obj is CICSDrvChannel)
                    {
                        // Only channels with both EnabledNum and LicensedNum at zero get this
                        // tooltip; every other node gets no text from here.
                        if ((obj as CICSDrvChannel).EnabledNum == 0 && (obj as CICSDrvChannel).LicensedNum == 0)
                        {
                            e.ToolTipText = Properties.Strings.NoApprLicExt;
                        }
                    }
                }
            }
        }
        
        private void treeViewObjects_SelectedNodeChanging(object sender, RadTreeViewCancelEventArgs e)
        {
        }

        /// <summary>
        /// Sets the ribbon add buttons and the drop-down's entries from the selected node's level.
        /// Level 0 shows only the channel add button, level 1 only the device add button, level 2
        /// only the data block add button, and level 3 none of them. A node deeper than level 3
        /// changes nothing, so the previous state stays.
        /// </summary>
        private void treeViewObjects_SelectedNodesChanged(object sender, RadTreeViewEventArgs e)
        {
            try
            {
                // With no selection or a null SelectedNode, the else branch hides all add buttons
                // and disables the object actions.
                if (treeViewObjects.SelectedNodes.Count != 0 && treeViewObjects.SelectedNode != null)
                {
                    if (treeViewObjects.SelectedNode.Level == 0)
                    {
                        // At level 0 the object actions stay disabled, but the channel add button
                        // is shown.
                        EnableObjectTreeActions(false);
                        buttonElementRibbonActionChannelAdd.Visibility = ElementVisibility.Visible;
                        buttonElementRibbonActionDeviceAdd.Visibility = ElementVisibility.Collapsed;
                        buttonElementRibbonActionDataBlockAdd.Visibility = ElementVisibility.Collapsed;
                        treeViewCommandBarDropDownListView.Items.Clear();
                        treeViewCommandBarDropDownListView.Items.Add(Properties.Strings.ListItem_Expand_Channels);
                        treeViewCommandBarDropDownListView.Items.Add(Properties.Strings.ListItem_Collapse_Channels);
                    }
                    else if (treeViewObjects.SelectedNode.Level == 1)
                    {
                        EnableObjectTreeActions(true);
                        buttonElementRibbonActionChannelAdd.Visibility = ElementVisibility.Collapsed;
                        buttonElementRibbonActionDeviceAdd.Visibility = ElementVisibility.Visible;
                        buttonElementRibbonActionDataBlockAdd.Visibility = ElementVisibility.Collapsed;
                        treeViewCommandBarDropDownListView.Items.Clear();
                        treeViewCommandBarDropDownListView.Items.Add(Properties.Strings.ListItem_Expand_Devices);
                        treeViewCommandBarDropDownListView.Items.Add(Properties.Strings.ListItem_Collapse_Devices);
                    }
                    else if (treeViewObjects.SelectedNode.Level == 2)
                    {
                        EnableObjectTreeActions(true);
                        treeViewCommandBarDropDownListView.Items.Clear();
                        buttonElementRibbonActionChannelAdd.Visibility = ElementVisibility.Collapsed;
                        buttonElementRibbonActionDeviceAdd.Visibility = ElementVisibility.Collapsed;
                        buttonElementRibbonActionDataBlockAdd.Visibility = ElementVisibility.Visible;
                        treeViewCommandBarDropDownListView.Items.Clear();
                        treeViewCommandBarDropDownListView.Items.Add(Properties.Strings.ListItem_NoAction);
                    }
                    else if (treeViewObjects.SelectedNode.Level == 3)
                    {
                        EnableObjectTreeActions(true);
                        buttonElementRibbonActionChannelAdd.Visibility = ElementVisibility.Collapsed;
                        buttonElementRibbonActionDeviceAdd.Visibility = ElementVisibility.Collapsed;
                        buttonElementRibbonActionDataBlockAdd.Visibility = ElementVisibility.Collapsed;
                        treeViewCommandBarDropDownListView.Items.Clear();
                        treeViewCommandBarDropDownListView.Items.Add(Properties.Strings.ListItem_NoAction);
                    }
                }
                else
                {
                    EnableObjectTreeActions(false);
                    buttonElementRibbonActionChannelAdd.Visibility = ElementVisibility.Collapsed;
                    buttonElementRibbonActionDeviceAdd.Visibility = ElementVisibility.Collapsed;
                    buttonElementRibbonActionDataBlockAdd.Visibility = ElementVisibility.Collapsed;
                    treeViewCommandBarDropDownListView.Items.Clear();
                    treeViewCommandBarDropDownListView.Items.Add(Properties.Strings.ListItem_NoAction);
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }
    }
}
