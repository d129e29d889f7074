/*
 * Part of the main form that adds data blocks to a driver device and mirrors them in the object
 * tree, opens the driver symbol editor as a docked tab, loads localized resource assemblies from
 * embedded resources, finds driver objects by numeric ID, and writes log entries. InsertDataBlock
 * relies on GetObjectByID to turn IDs into driver objects before it changes the device and the
 * tree. Write2LogViewerInt writes to the error logger and the message grid, and keeps per-type
 * counters, a running line number and a pause buffer as form state. It shows error dialogs on the
 * UI thread. When called from another thread it re-posts itself there through BeginInvoke before
 * it touches any control.
 */
#region

using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using ICSOPCUAClassLibrary;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;

#endregion

namespace LanbeVio
{
    public partial class CICSFormMain : RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
    {
        /// <summary>
        /// Inserts a new data block into the device identified by deviceID, placed relative to the
        /// existing block insertPosDataBlockID according to insertPos, then adds any tree node that
        /// is missing. Returns false if either ID resolves to nothing, if the device object is not
        /// a CICSDrvDevice, if AddDataBlock fails (after showing the driver error text), or if an
        /// exception is caught and logged. When showForm is true, each newly added node is selected
        /// and opened for editing.
        /// </summary>
        public bool InsertDataBlock(CICSDrvObjectBase.EAdd_Positions insertPos, uint deviceID, uint insertPosDataBlockID, bool showForm = true)
        {
            bool blnInsert = true;
            // Index in the tree of the last existing sibling seen while walking the device's block
            // list; new nodes go right after it, so -1 places a block that comes before every
            // existing one at the top.
            int positionMarker = -1;
            try
            {
                CICSDrvObjectBase device = GetObjectByID(deviceID);
                CICSDrvObjectBase posDataBlock = GetObjectByID(insertPosDataBlockID);
                if (device != null && posDataBlock != null)
                {
                    if (device is CICSDrvDevice)
                    {
                        int index = -1;
                        if ((device as CICSDrvDevice).AddDataBlock(insertPos, posDataBlock.Handle, ref index) == true)
                        {
                            // The parent of the position block's node holds all block nodes of
                            // this device, so its Nodes collection is the sibling list that must
                            // match DataBlockList.
                            RadTreeNodeCollection connectionCollection = GetTreeNodeByTag(treeViewObjects.Nodes, posDataBlock.DrvObjectID).Parent.Nodes;
                            // Walks the driver's block list in order and compares it with the tree
                            // by node text. Example: tree A,B and list A,N,B gives A → marker 0, N
                            // inserted at 1, B → marker 2, so the tree order follows the device
                            // list.
                            foreach (var dataBlock in (device as CICSDrvDevice).DataBlockList)
                            {
                                if (connectionCollection.Contains(dataBlock.Name) == false)
                                {
                                    var newNode2 = new RadTreeNode(dataBlock.Name);
                                    newNode2.Tag = dataBlock.DrvObjectID;
                                    dataBlock.GetPropertyValue(() => dataBlock.EnabledNum);
                                    newNode2.Image = IconsFormMain.DataBlock_16x16;
                                    newNode2.ContextMenu = ctMenuDataBlock;
                                    connectionCollection.Insert(positionMarker + 1, newNode2);
                                    if (showForm == true)
                                    {
                                        // select node
                                        treeViewObjects.SelectedNode = newNode2;
                                        TreeViewNode_EditSelected(treeViewObjects.SelectedNode, false);
                                    }
                                }
                                else
                                {
                                    // An existing node only moves the marker, so any node inserted
                                    // later lands directly after this one.
                                    positionMarker = connectionCollection.IndexOf(dataBlock.Name);
                                }
                            }
                        }
                        else
                        {
                            // The device keeps the HRESULT of its last failed driver call, and
                            // that value is turned into readable error text here.
                            string strMessage = GetICSDrvErrorMessage(device.Last_COM_HResult);
                            RadMessageBox.Show(this, strMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                            blnInsert = false;
                        }
                    }
                    else
                    {
                        blnInsert = false;
                    }
                }
                else
                {
                    blnInsert = false;
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
                blnInsert = false;
            }

            return blnInsert;
        }

        #region ForegroundProcessArguments

        /// <summary>
        /// Sets the driver's current default configuration file path; this member only assigns the
        /// property.
        /// </summary>
        public void SendDefaultConfigFilePathToServer(string configFilePath)
        {
            icsDrv.CurrentDefaultConfigFilePath = configFilePath;
        }

        /// <summary>
        /// Sets the driver's current default configuration file name the same way as the path
        /// above.
        /// </summary>
        public void SendDefaultConfigFileNameToServer(string configFileName)
        {
            icsDrv.CurrentDefaultConfigFileName = configFileName;
        }

        #endregion

        /// <summary>
        /// Opens the driver symbol form inside a docked document tab for the given driver, channel
        /// or device and its symbol table. If the dock already holds a window whose name equals
        /// GlobalSymbolsTabCaption, that window is shown and brought to the front instead of
        /// creating a new one. Exceptions are logged rather than thrown.
        /// </summary>
        public void ShowDrvSymbolDialog(CBaseCfgForm parentForm, string tabName, CICSDrv driver, CICSDrvObjectBase driverOrChannelOrDevice, BindListWithRemoving<CSymbolGridItemPhys> symbolTable)
        {
            try
            {
                DocumentWindow newTab = null;
                DockWindow findDockWindow;
                if ((findDockWindow = dock.DockWindows.FirstOrDefault(X => X.Name == Properties.Strings.GlobalSymbolsTabCaption)) == null)
                {
                    newTab = new DocumentWindow();
                    // The tab stays hidden while it is built; it is shown at the end, once its
                    // icon is set.
                    newTab.Hide();
                    newTab.Name = tabName;
                    newTab.Text = tabName;
                    CFormDrvSymbols newForm = new CFormDrvSymbols(this, parentForm);
                    newForm.FormBorderStyle = FormBorderStyle.None;
                    newForm.Dock = DockStyle.Fill;
                    // A WinForms Form has to be non-top-level before it can be added to another
                    // control's Controls collection; with no border and Fill docking it fills the
                    // whole tab.
                    newForm.TopLevel = false;

                    newTab.Controls.Add(newForm);
                    dock.AddDocument(newTab);

                    // The tab keeps a reference to its hosted form in Tag, and the form's Tag is
                    // set to 0.
                    newTab.Tag = newForm;
                    newForm.Tag = 0;
                    // Symbol data is handed to the form after it is placed in the dock and before
                    // it is shown.
                    newForm.InitializeData(driver, driverOrChannelOrDevice, symbolTable);
                    newForm.Show();
                }
                else
                {
                    findDockWindow.Show();
                    findDockWindow.BringToFront();
                }

                // newTab is only non-null when a tab was just created, so the icon and the final
                // Show run only for new tabs.
                if (newTab != null)
                {
                    newTab.Image = drvIcon;
                    newTab.Show();
                    newTab.BringToFront();
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }
        }

        /// <summary>
        /// Shows a message box for the first error code in the list only; an empty list shows
        /// nothing.
        /// </summary>
        public void ShowPropertyErrorMessage(System.Collections.Generic.List<int> propertiesWithErrors)
        {
            if (propertiesWithErrors.Count > 0)
            {
                string msgText = GetICSDrvErrorMessage(propertiesWithErrors[0]);
                RadMessageBox.Show(
                    this,
                    msgText,
                    CICSDrv_Errors.MsgBoxCaptionText_ICSDRV_Error,
                    MessageBoxButtons.OK,
                    RadMessageIcon.Error,
                    MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Sets up the AssemblyResolver event handling
        /// </summary>
        /// <param name="sender">
        /// Any object, whatever the sender wants to pass w/o any meaning
        /// </param>
        /// <param name="args">
        /// Delivers the dll name - assembly that need to be loaded
        /// </param>
        /// <returns>
        /// On success the referenced assembly otherwise null
        /// </returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Stays null when no prefix matches or loading fails, so the runtime carries on with
            // its normal handling of an unresolved assembly.
            Assembly myAssembly = null;

            try
            {
                // first load assembly from embedded file
                if (args.Name.StartsWith("ICSClassLibrary.resources"))
                {
                    // Each known satellite resource name is mapped to a resource DLL of the "de"
                    // culture embedded in the entry assembly; the resource name starts with the
                    // driver acronym followed by the build folder path.
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.ICSClassLibrary.resources.dll");
                }  // first load assembly from embedded file
                else if (args.Name.StartsWith("ICSCommonUI.resources"))
                {
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.ICSCommonUI.resources.dll");
                }  // first load assembly from embedded file
                else if (args.Name.StartsWith("JalveRia.resources"))
                {
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.JalveRia.resources.dll");
                }  // first load assembly from embedded file
                else if (args.Name.StartsWith("ICSErrorLogger.resources"))
                {
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.ICSErrorLogger.resources.dll");
                }  // first load assembly from embedded file
                else if (args.Name.StartsWith("ICSForms.resources"))
                {
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.ICSForms.resources.dll");
                }  // first load assembly from embedded file
                else if (args.Name.StartsWith("ICSOPCUAClassLibrary.resources"))
                {
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.ICSOPCUAClassLibrary.resources.dll");
                }  // first load assembly from embedded file
                else if (args.Name.StartsWith($"{CICSDrv.DrvAcronym}ClassLibrary.resources"))
                {
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.{CICSDrv.DrvAcronym}ClassLibrary.resources.dll");
                }  // first load assembly from embedded file
                else if (args.Name.StartsWith($"{CICSDrv.DrvAcronym}DIDW.resources"))
                {
                    myAssembly = LoadResourceAssemblyFromEmbedded($"{CICSDrv.DrvAcronym}Userinterface.bin.Release.de.{CICSDrv.DrvAcronym}DIDW.resources.dll");
                }
            }
            catch (Exception)
            {
            }

            // Any exception during loading is swallowed above, so the handler returns null instead
            // of throwing inside assembly resolution.
            return myAssembly;
        }

        /// <summary>
        /// Reads an embedded manifest resource of the entry assembly into a byte array and loads it
        /// as an assembly from those bytes. Returns null when no resource with that name exists.
        /// </summary>
        private Assembly LoadResourceAssemblyFromEmbedded(string assemblyPath)
        {
            Assembly result = null;
            using (Stream data = Assembly.GetEntryAssembly().GetManifestResourceStream(assemblyPath))
            {
                if (data != null)
                {
                    // The buffer is sized to the full stream length and filled with one Read call
                    // before Assembly.Load gets the raw image.
                    Byte[] assemblyData = new Byte[data.Length];
                    data.Read(assemblyData, 0, assemblyData.Length);
                    result = Assembly.Load(assemblyData);
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a driver object ID: 0 returns the driver itself, and other IDs are looked up in
        /// ObjectIdDictionary, whose entry gives the object type, then searched in the channel,
        /// device and data block lists. Returns null when there is no driver, no entry, or no
        /// matching object, or when an exception is caught and logged; lookup failures are written
        /// to Trace.
        /// </summary>
        public CICSDrvObjectBase GetObjectByID(uint objectId)
        {
            CICSDrvObjectBase obj = null;
            try
            {
                if (icsDrv != null)
                {
                    if (objectId == 0)
                    {
                        obj = icsDrv;
                    }
                    else
                    {
                        if (icsDrv.ObjectIdDictionary.TryGetValue(objectId, out CICSDrv.CObjectIdEntry objectEntry))
                        {
                            if (objectEntry != null)
                            {
                                // Types other than Channel, Device and DataBlock match no case, so
                                // obj stays null.
                                switch (objectEntry.OwnType)
                                {
                                    case CICSDrv.EObjectTypes_t.Channel:
                                        CICSDrvChannel chn = icsDrv.ChannelList.Find(x => x.DrvObjectID == objectId);
                                        if (chn != null)
                                        {
                                            obj = chn;
                                        }
                                        else
                                        {
                                            Trace.WriteLine($"No channel with ID {objectId} in Channel list found!");
                                        }

                                        break;
                                    case CICSDrv.EObjectTypes_t.Device:
                                        // IDs are hierarchical: integer division then
                                        // multiplication rounds down to the owning channel.
                                        // Example: device 2030000 → channel 2000000.
                                        uint channelID = ((objectId / 1000000) * 1000000);
                                        chn = icsDrv.ChannelList.Find(x => x.DrvObjectID == channelID);
                                        if (chn != null)
                                        {
                                            CICSDrvDevice dev = chn.DeviceList.Find(x => x.DrvObjectID == objectId);
                                            if (dev != null)
                                            {
                                                obj = dev;
                                            }
                                            else
                                            {
                                                Trace.WriteLine($"No device with ID {objectId} in Device list found!");
                                            }
                                        }
                                        // When the channel itself is not found, nothing is traced
                                        // for a device lookup and null is returned.
                                        break;
                                    case CICSDrv.EObjectTypes_t.DataBlock:
                                        channelID = ((objectId / 1000000) * 1000000);
                                        chn = icsDrv.ChannelList.Find(x => x.DrvObjectID == channelID);
                                        if (chn != null)
                                        {
                                            // A data block's device ID is its own ID rounded down
                                            // to a multiple of 10000. Example: block 2030005 →
                                            // device 2030000 on channel 2000000.
                                            uint deviceID = (objectId / 10000) * 10000;  // Real device ID of data block for OPCUA
                                            CICSDrvDevice dev = chn.DeviceList.Find(x => x.DrvObjectID == deviceID);
                                            if (dev != null)
                                            {
                                                CICSDrvDataBlock dab = dev.DataBlockList.Find(x => x.DrvObjectID == objectId);
                                                if (dab != null)
                                                {
                                                    obj = dab;
                                                }
                                                else
                                                {
                                                    Trace.WriteLine($"No data block with ID {objectId} in Data Block list found!");
                                                }
                                            }
                                        }
                                        break;
                                }
                            }
                            else
                            {
                                Trace.WriteLine($"No object with ID {objectId} in ObjectIdDictionary found!");
                            }
                        }
                        else
                        {
                            Trace.WriteLine($"Failed to retrieve object with ID {objectId} from ObjectIdDictionary!");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
            }

            return obj;
        }

        /// <summary>
        /// Writes one log entry. An exception goes to the error logger every time. With the log
        /// viewer active, the entry is also mirrored to the file logger in debug mode and added to
        /// the grid or to the pause buffer. Error entries can raise a dialog. logText is kept
        /// unchanged so it can be re-posted intact when marshaling to the UI thread.
        /// </summary>
        private void Write2LogViewerInt(LOG_ENTRY_TYPES type, string logText, Exception exception = null, bool supressDialog = false, bool msgWithTimestamp = false)
        {
            Bitmap image = IconsFormMain.Info;
            string messageText = logText;

            try
            {
                // Exceptions are logged together with their text before any viewer check, so they
                // reach the log file even when the viewer is inactive.
                if (exception != null)
                {
                    CErrorLogger.LogError(messageText);
                    CErrorLogger.LogException(exception);
                }

                if (logViewerActive)
                {
                    string timeStamp = "";

                    if (msgWithTimestamp)
                    {
                        // With msgWithTimestamp the text is expected as "time;message". Example:
                        // "12:00;Started" gives time "12:00" and text "Started". With "a;b;c" the
                        // split yields 3 parts, the time stays empty and the whole text is shown.
                        string[] buf = messageText.Split(new Char[] { ';' });
                        if (buf.Count() == 2)
                        {
                            timeStamp = buf[0];
                            messageText = buf[1];
                        }
                    }
                    else
                    {
                        DateTime timeNow = DateTime.Now;

                        // Get the format info for the local culture.
                        string timeFormat = systemCulture.DateTimeFormat.LongTimePattern;
                        string dateFormat = systemCulture.DateTimeFormat.ShortDatePattern;
                        // The timestamp uses the system culture's short date pattern followed by
                        // its long time pattern.
                        timeStamp = timeNow.ToString(dateFormat + " " + timeFormat);
                    }

                    // The setting is compared without regard to case, so "true" and "True" both
                    // enable mirroring; a None entry is not mirrored.
                    if (AppConfig.Gp_Debug_Mode.ToUpper() == "TRUE")
                    {
                        switch (type)
                        {
                            case LOG_ENTRY_TYPES.Info:
                                CErrorLogger.LogInformation(messageText);
                                break;

                            case LOG_ENTRY_TYPES.Warning:
                                CErrorLogger.LogWarning(messageText);
                                break;

                            case LOG_ENTRY_TYPES.Error:
                                CErrorLogger.LogError(messageText);
                                break;

                            case LOG_ENTRY_TYPES.Debug1:
                                CErrorLogger.LogDebug1(messageText);
                                break;

                            case LOG_ENTRY_TYPES.Debug2:
                                CErrorLogger.LogDebug2(messageText);
                                break;

                            case LOG_ENTRY_TYPES.Debug3:
                                CErrorLogger.LogDebug3(messageText);
                                break;
                        }
                    }

                    if (!IsDisposed)
                    {
                        // Controls may only be touched on the UI thread, so a call from another
                        // thread is re-posted asynchronously with the original arguments and this
                        // call returns. The grid update and any dialog are then left to the
                        // re-posted call.
                        if (InvokeRequired)
                        {
                            Write2LogViewerHelper d = Write2LogViewer;
                            BeginInvoke(d, type, logText, exception, supressDialog, msgWithTimestamp);
                            return;
                        }

                        // Only one row is removed per call and only once the count exceeds the
                        // limit. With a limit of 100: 101 rows → 100 after removal → 101 after the
                        // add, so the grid stays at limit + 1 rows.
                        if (messageListGridItems.Count > AppConfig.Gp_View_Max_Lines)
                        {
                            // Remove first row if maximum is reached
                            messageListGridItems.RemoveAt(0);
                        }

                        // Only Info, Warning, Error and Debug1 have counters and icons; Debug2,
                        // Debug3 and None keep the Info icon and change no counter.
                        switch (type)
                        {
                            case LOG_ENTRY_TYPES.Info:
                                logInfoLines++;
                                image = IconsFormMain.Info;
                                break;

                            case LOG_ENTRY_TYPES.Warning:
                                logWarningLines++;
                                image = IconsFormMain.Warning;
                                break;

                            case LOG_ENTRY_TYPES.Error:
                                logErrorLines++;
                                image = IconsFormMain.Error;
                                break;

                            case LOG_ENTRY_TYPES.Debug1:
                                logLinesDebug1++;
                                image = IconsFormMain.Srv_Debug1;
                                break;
                        }

                        // All four button captions are refreshed together from the counters, so a
                        // count changes even while pause is on.
                        if (type != LOG_ENTRY_TYPES.None)
                        {
                            btnLogViewerInformation.Text = string.Format(Properties.Strings.LogViewerBtnInfo, logInfoLines);
                            btnLogViewerWarning.Text = string.Format(Properties.Strings.LogViewerBtnWarning, logWarningLines);
                            btnLogViewerError.Text = string.Format(Properties.Strings.LogViewerBtnError, logErrorLines);
                            btnLogViewerDebug1.Text = string.Format(Properties.Strings.LogViewerBtnDebug1, logLinesDebug1);
                        }

                        // While pause is toggled on, entries go into the pause buffer instead of
                        // the grid. When the buffer is full the oldest entry is dropped, so it
                        // holds at most LOG_PAUSE_BUFFER_MAX_COUNT entries.
                        if (logViewerButtonPausePlay.ToggleState == ToggleState.On)
                        {
                            LOG_LINE_ENTRY_TYPE item = new LOG_LINE_ENTRY_TYPE();
                            item.type = (int)type;
                            item.icon = image;
                            item.timeStamp = timeStamp;
                            item.text = messageText;

                            // Do not put to much text linies into the buffer
                            if (!(logPauseBuffer.Count < LOG_PAUSE_BUFFER_MAX_COUNT))
                            {
                                logPauseBuffer.RemoveAt(0);
                            }

                            logPauseBuffer.Add(item);
                        }
                        else
                        {
                            // Append messages from pause buffer first
                            while (logPauseBuffer.Count > 0)
                            {
                                // After pause ends, buffered entries are flushed oldest first
                                // before the current one, so their line numbers come earlier.
                                // logLineCount never goes down, even when rows are trimmed from
                                // the top of the grid.
                                LOG_LINE_ENTRY_TYPE listItem = logPauseBuffer[0];
                                messageListGridItems.Add(new CMessageListGridItem(listItem.type, listItem.icon, logLineCount.ToString(), listItem.timeStamp, listItem.text));
                                logLineCount++;
                                logPauseBuffer.RemoveAt(0);
                            }

                            // Now the current (newest) message
                            if (type != LOG_ENTRY_TYPES.None)
                            {
                                // A None entry is only buffered during pause and never reaches the
                                // grid, but a None call while not paused still flushes the buffer.
                                messageListGridItems.Add(new CMessageListGridItem((int)type, image, logLineCount.ToString(), timeStamp, messageText));
                                logLineCount++;
                            }
                        }
                    }
                }

                // This part runs whether or not the viewer is active, so errors can show a dialog
                // even without a grid.
                if (type == LOG_ENTRY_TYPES.Error)
                {
                    // Show MessageBox for error message, if no exception
                    if (exception == null && !string.IsNullOrEmpty(messageText) && supressDialog == false)
                    {
                        // The message box's current TopMost setting is saved on ourStack, forced
                        // on while this dialog is open, and then restored.
                        ourStack.Push(RadMessageBox.Instance.TopMost);
                        RadMessageBox.Instance.TopMost = true;
                        RadMessageBox.Show(this, messageText, Properties.Strings.Write2LogViewerCaption_Error, MessageBoxButtons.OK, RadMessageIcon.Error);
                        RadMessageBox.Instance.TopMost = (bool)ourStack.Pop();
                    }
                    // Show MessageBox for error message if exception is given,
                    else if (exception != null && supressDialog == false)
                    {
                        // With an exception the dialog shows a generic message that points to the
                        // log file instead of the logged text.
                        RadMessageBox.Show(this, string.Format(Properties.Strings.Write2LogViewer_Error, CErrorLogger.LogFilePathAndName), Properties.Strings.Write2LogViewerCaption_Error, MessageBoxButtons.OK,
                            RadMessageIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while logging goes straight to the error logger with empty text and
                // shows the generic error, instead of calling back into the log viewer.
                CErrorLogger.LogException(ex, string.Empty);
                RadMessageBox.Show(this, CErrorLogger.GetGenericError(true), "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        ///     Keeps RadMessagBox on top of screen
        /// </summary>
        /// <param name="sender">Ignored</param>
        /// <param name="e">Ignored</param>
        private void RadMessageBox_Instance_Shown(object sender, EventArgs e)
        {
            // Makes the dialog form that was just shown TopMost.
            RadMessageBoxForm dialog = sender as RadMessageBoxForm;
            dialog.TopMost = true;
        }

        /// <summary>
        /// Skipped in the designer. At run time it closes the splash screen, sets up the driver
        /// error message DLL, then writes the program version to both the viewer and the log file.
        /// A failure is logged, an abort message is shown and the form is closed.
        /// </summary>
        private void RadFormMain_Load(object sender, EventArgs e)
        {
            try
            {
                if (!DesignMode)
                {
                    CloseSplashScreen();

                    //initialize ICS drv error message dll
                    InitICSDrvErrorMsgDll();

                    // The executing assembly's version fills the first placeholder of the
                    // initialization text, and the second gets an empty string.
                    string infoText = string.Format(Properties.Strings.Initialization, Assembly.GetExecutingAssembly().GetName().Version.ToString(), "");
                    Write2LogViewer(LOG_ENTRY_TYPES.Info, infoText, null, false, false);
                    CErrorLogger.LogInformation(infoText);
                }
            }
            catch (Exception ex)
            {
                CErrorLogger.LogException(ex);
                RadMessageBox.Show(this, Properties.Strings.Abort_Error + CErrorLogger.SeeLogs, Properties.Strings.Initialization_Error + CErrorLogger.SeeLogs, MessageBoxButtons.OK, RadMessageIcon.Error,
                    MessageBoxDefaultButton.Button1);
                Close();
            }
        }

        /// <summary>
        /// Hook run during form load; it does nothing here and can be overridden in a derived form
        /// to close a splash screen.
        /// </summary>
        protected virtual void CloseSplashScreen()
        {
        }
    }
}
