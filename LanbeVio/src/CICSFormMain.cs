/*
 * Ties the channel and device forms, the object tree, the dock windows and the driver object
 * icsDrv together inside the main form. Most edit operations first call the driver and only then
 * bring the tree in line with the driver's ChannelList. The tree sync walks that list and adds a
 * node for each channel whose name is not yet at the channel level. Nodes are found by their text,
 * and their Tag holds the driver object ID. Document windows are named after the object they edit,
 * which is how deletion and renaming find them. Driver refusals show the driver's last error text
 * in a message box, and exceptions are logged to the log viewer and turned into false or null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using LanbeVio.Properties;
using ICSDrvClassLibrary;
using ICSErrorLogger;

using ICSForms;
using OPCUAClassLibrary;

using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;



namespace LanbeVio
{
    public partial class CICSFormMain : Telerik.WinControls.UI.RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
    {
        //ICS Driver Fehler ermitteln
        public string GetICSDrvErrorMessage(int error)
        {
            // errMsg starts empty and is passed by ref, so the returned text is whatever
            // GetTextFromErrorId writes into it; if it writes nothing, callers show an empty
            // message box text.
            string errMsg = "";
            // ---

            System.Globalization.CultureInfo cultInfo = System.Globalization.CultureInfo.CreateSpecificCulture(appConfig.Language);
            // The configured language name becomes a specific culture so the driver can be given a
            // numeric locale ID; for example "de-DE" gives 1031.
            int cultId = cultInfo.LCID;

            // The locale ID is cast to UInt32 to fit the lookup's parameter; callers pass the
            // driver's Last_COM_HResult as the error code.
            icsDrvErrors.GetTextFromErrorId(error, (UInt32)cultId, ref errMsg);
            // ---
            return errMsg;
        }

        #region Schnittstelle zum Channel Form

        //Channelliste in der ICS-Driverbibliothek neu anfordern
        public void ReloadChannelList()
        {
            // Asks the driver to rebuild its channel list; an exception is logged and swallowed,
            // so callers get no sign of failure.
            try
            {
                //altes Object ersetzen
                icsDrv.GetChannelList();
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
            }
        }

        /// <summary>
        /// Looks a channel up by its Name in the driver's channel list and returns the first match,
        /// or null when none matches or the lookup throws (the exception is logged).
        /// </summary>
        public CICSDrvChannel GetChannel(string name)
        {
            CICSDrvChannel chanItemObject = null;

            //Ident ermitteln
            try
            {
                // Elements are cast to CICSDrvObjectBase so Name is read through the base type;
                // the same pattern is used in every lookup below.
                chanItemObject = icsDrv.ChannelList.Find(x => ((CICSDrvObjectBase)x).Name == name);
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
            }

            return chanItemObject;
        }

        public void UpdateChannelNameInDictionary(string nameOld, string nameNew)
        {
            // Forwards the rename to the driver's name dictionary, tagged as a channel entry; the
            // Device and DataBlock variants below differ only in that tag.
            icsDrv.UpdateObjectNameInDictionary(CICSDrv.EObjectTypes_t.Channel, nameOld, nameNew);
        }

        /// <summary>
        /// Lets the channel form refresh the devices under one channel, which is found by its
        /// driver object ID.
        /// </summary>
        public void ReloadDeviceList(uint channelID)
        {
            //Interface-Methode für Channel-Klasse
            //Devicees unter dem aktuellen Channel neu ermitteln   
            CICSDrvChannel signChannelObject = null;

            //Ident ermitteln
            try
            {
                // The "as" cast yields null for an ID that belongs to a device or data block, so
                // such IDs are skipped without an error or log entry.
                signChannelObject = GetObjectByID(channelID) as CICSDrvChannel;

                //Referenz vorhanden ?
                if (signChannelObject != null)
                {
                    signChannelObject.GetDeviceList();
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
            }
        }

        /// <summary>
        /// Resolves a device by channel name, then device name; a missing channel short-circuits to
        /// null without searching any devices.
        /// </summary>
        public CICSDrvDevice GetDevice(string channelName, string deviceName)
        {
            CICSDrvDevice deviceObject = null;
            CICSDrvChannel channelObject;

            //Ident ermitteln
            try
            {
                //Referenz vorhanden ?                
                channelObject = icsDrv.ChannelList.Find(x => ((CICSDrvObjectBase)x).Name == channelName);
                if (channelObject != null)
                {
                    deviceObject = channelObject.DeviceList.Find(x => ((CICSDrvObjectBase)x).Name == deviceName);
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
            }

            return deviceObject;
        }

        /// <summary>
        /// Searches every channel in list order and stops at the first channel holding a device
        /// with that name, so if two channels held equally named devices, the one under the earlier
        /// channel is returned.
        /// </summary>
        public CICSDrvDevice GetDevice(string deviceName)
        {
            CICSDrvDevice deviceObject = null;
            
            //Ident ermitteln
            try
            {
                foreach(CICSDrvChannel channelObject in icsDrv.ChannelList)
                {
                    deviceObject = channelObject.DeviceList.Find(x => ((CICSDrvObjectBase)x).Name == deviceName);
                    // Find resets deviceObject to null for each channel without a match, so the
                    // loop must break on the first hit or a later channel would overwrite it.
                    if(deviceObject != null) 
                    {
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
            }

            return deviceObject;
        }

        public void UpdateDeviceNameInDictionary(string nameOld, string nameNew)
        {
            icsDrv.UpdateObjectNameInDictionary(CICSDrv.EObjectTypes_t.Device, nameOld, nameNew);
        }

        /// <summary>
        /// Three-level lookup, channel then device then data block; each level is searched only
        /// when the level above was found, otherwise null is returned.
        /// </summary>
        public CICSDrvDataBlock GetDataBlock(string channelName, string deviceName, string dataBlockName)
        {
            CICSDrvDevice deviceObject = null;
            CICSDrvDataBlock dataBlockObject = null;
            CICSDrvChannel channelObject;

            //Ident ermitteln
            try
            {
                channelObject = icsDrv.ChannelList.Find(x => ((CICSDrvObjectBase)x).Name == channelName);
                if (channelObject != null)
                {
                    deviceObject = channelObject.DeviceList.Find(x => ((CICSDrvObjectBase)x).Name == deviceName);
                    if(deviceObject != null)
                    { 
                        dataBlockObject = deviceObject.DataBlockList.Find(x => ((CICSDrvObjectBase)x).Name == dataBlockName);
                    }
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
            }

            return dataBlockObject;
        }

        public void UpdateDataBlockNameInDictionary(string nameOld, string nameNew)
        {
            icsDrv.UpdateObjectNameInDictionary(CICSDrv.EObjectTypes_t.DataBlock, nameOld, nameNew);
        }
        #endregion

        //Anpassung der DockWindows
        public void UpdateDockWindowNameAndTabStrip(string nameOld, string nameNew)
        {
            // DeleteChannel picks the windows to close by name, so a renamed object's window must
            // be renamed too or it would no longer match; Text is set as well so the tab caption
            // follows the name.
            DockWindow dockWindow;

            //Dockfenster mit neuem Namen anpassen
            dockWindow = dock.DockWindows.DocumentWindows.FirstOrDefault(X => X.Name == nameOld);

            // When no document window carries the old name, nothing changes.
            if (dockWindow != null)
            {
                dockWindow.Name = nameNew;
                dockWindow.Text = nameNew;
            }
        }

        private void CloseAllDockWindows()
        {
            // The windows are copied to an array first because closing a window removes it from
            // DocumentWindows, which must not change while it is being enumerated.
            DockWindow[] dockWindows = dock.DockWindows.DocumentWindows.ToArray();

            foreach (DockWindow dockWindow in dockWindows)
            {
                // The driver configuration window stays open; only the object editing windows are
                // closed.
                if (dockWindow.Name == Strings.DockWindowNameDriverConfig)
                {
                    continue;
                }

                // CloseAction is set right before CloseWindow so the call closes the window
                // instead of applying whatever close action the window had.
                dockWindow.CloseAction = DockWindowCloseAction.Close;
                dock.CloseWindow(dockWindow);
            }
        }

        #region Schnittstelle zu Channel-Baum

        /// <summary>
        /// Opens an object's edit window by selecting its tree node, which is found by the object's
        /// Name, not by its ID. Nothing happens if the object or the node is missing, and false is
        /// returned only when an exception was logged.
        /// </summary>
        public bool EditChannel(uint objectID)
        {
            bool res = true;
            CICSDrvObjectBase verifyObject;
            // ---

            //Referenz vorhanden ?
            try
            {
                verifyObject = GetObjectByID(objectID);
                if (verifyObject != null)
                {
                    RadTreeNode node = treeViewObjects.Find(verifyObject.Name);
                    if (node != null)
                    {
                        treeViewObjects.SelectedNode = node;
                        // The selection is set first so the node handed to
                        // TreeViewNode_EditSelected is also the tree's current selection.
                        TreeViewNode_EditSelected(treeViewObjects.SelectedNode, false);
                    }
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }
            // ---
            return res;
        }

        /// <summary>
        /// Removes a channel with all its devices and data blocks in a fixed order: windows, then
        /// driver, then the driver's name and ID dictionaries, then the tree. Returns false if the
        /// ID is unknown, the driver refuses, or anything throws.
        /// </summary>
        public bool DeleteChannel(uint channelID)
        {
            CICSDrvChannel channelObject;
            RadTreeNode treeObject_ICS_Driver;
            bool res = true;
            // ---

            try
            {
                //Existenz überprüfen
                channelObject = (CICSDrvChannel)GetObjectByID(channelID);
                // The hard cast above throws for an object that is not a channel, and that lands
                // in the catch, is logged and returns false.
                if (channelObject != null)
                {
                    // Closing a window validates its form, which writes to its object: the windows
                    // of the channel and its children are closed while the driver still holds them.
                    foreach (DockWindow dockWindow in dock.DockWindows.DocumentWindows.Where(X => X.Name == channelObject.Name || channelObject.DeviceList.Any(D => D.Name == X.Name || D.DataBlockList.Any(B => B.Name == X.Name))).ToList())
                    {
                        // The matches were copied with ToList because each Close removes a window
                        // from DocumentWindows; a window matches when its name equals the channel,
                        // any of its devices or any of their data blocks.
                        dockWindow.Close();
                    }

                    //Channelobjekt in der ICS-Drv-Objektliste löschen
                    res = DeleteChannelObjektInICSDrv(channelObject);
                    // The driver's error was already shown by DeleteChannelObjektInICSDrv, so the
                    // method returns at once and leaves dictionaries, child lists and the tree
                    // untouched.
                    if (!res)
                    {
                        return res;
                    }

                    //Kanäle inklusive Unterobjekte aus dem Baum entfernen
                    foreach (CICSDrvDevice deviceObject in channelObject.DeviceList)
                    {
                        // The channel is already out of ChannelList, but the local reference still
                        // holds its DeviceList, so each data block and then each device is
                        // unregistered from both the name and the ID dictionary.
                        foreach (CICSDrvDataBlock dataBlockObject in deviceObject.DataBlockList)
                        {
                            icsDrv.ObjectNameDictionary.Remove(dataBlockObject.Name);
                            icsDrv.RemoveObjectFromIdDictionary(dataBlockObject.DrvObjectID, CICSDrv.EObjectTypes_t.DataBlock);
                        }
                        //Alle Datenblöcke löschen
                        deviceObject.DataBlockList.Clear();
                        icsDrv.ObjectNameDictionary.Remove(deviceObject.Name);
                        icsDrv.RemoveObjectFromIdDictionary(deviceObject.DrvObjectID, CICSDrv.EObjectTypes_t.Device);
                    }
                    // The lists are cleared only after the loops so DeviceList and DataBlockList
                    // are not changed while being enumerated.
                    channelObject.DeviceList.Clear();
                    //alle Geräte löschen
                    channelObject.OnObjectListChanged(CObjectListChangedEventArgs.EListChangedAction.ItemDeleted, channelObject.DrvObjectID, 0, 0);

                    // Channel nodes sit directly under the first root node, so the channel's node
                    // is removed there by name, taking its child nodes with it.
                    treeObject_ICS_Driver = treeViewObjects.Nodes[0];
                    if (treeObject_ICS_Driver != null)
                    {
                        treeObject_ICS_Driver.Nodes.Remove(channelObject.Name);
                    }
                }
                else
                {
                    // An unknown ID is logged without an exception object and reported as false.
                    Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(false) + Strings.ChannelObjInvalid_Error, null, false, false);
                    res = false;
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }
            // ---

            return res;
        }

        /// <summary>
        /// Removes the channel in the driver and, only if that succeeds, unregisters it from the
        /// name and ID dictionaries and from ChannelList. On failure it shows the driver's last
        /// error text and returns false, leaving all three untouched.
        /// </summary>
        private bool DeleteChannelObjektInICSDrv(CICSDrvChannel channelObject)
        {
            string errMsg;
            bool res = true;

            //in der ICS-Driver-Bibliothek entfernen
            if (icsDrv.RemoveChannel(channelObject))
            {
                //aus der Objektliste in der ICS-Driverbibliothek entfernen
                icsDrv.ObjectNameDictionary.Remove(channelObject.Name);
                icsDrv.RemoveObjectFromIdDictionary(channelObject.DrvObjectID, CICSDrv.EObjectTypes_t.Channel);
                icsDrv.ChannelList.Remove(channelObject);
            }
            else
            {
                errMsg = GetICSDrvErrorMessage(icsDrv.Last_COM_HResult);
                RadMessageBox.Show(this, errMsg, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Adds a new channel at the bottom of the driver list; the object under the given ID only
        /// decides which communication way the new channel gets.
        /// </summary>
        public bool AddChannel(uint channelID, bool showForm = true)
        {
            string errMsg;
            bool res = true;
            bool suc = false;
            // ---

            try
            {
                CICSDrvObjectBase channelObject = GetObjectByID(channelID);

                if (channelObject != null)
                {
                    if (channelObject is CICSDrvChannel)
                    {
                        // When the ID belongs to a channel, the new channel takes over that
                        // channel's CommWay; for any other object or an unknown ID it is created
                        // with UNKNOWN.
                        suc = icsDrv.AddChannel(((CICSDrvChannel)channelObject).CommWay, CICSDrvObjectBase.EAdd_Positions.BOTTOM, 0);

                    }
                    else
                    {
                        //anlegen ohne Komm-Schnittstelle
                        suc = icsDrv.AddChannel(CICSDrvChannel.ECommWay_t.UNKNOWN, CICSDrvObjectBase.EAdd_Positions.BOTTOM, 0);
                    }

                }
                else
                {
                    //Unbekannt, aber rechts geklickt (evtl. noch Channels vorhanden)
                    suc = icsDrv.AddChannel(CICSDrvChannel.ECommWay_t.UNKNOWN, CICSDrvObjectBase.EAdd_Positions.BOTTOM, 0);
                }

                // On success AddChannelNode syncs the tree and its result becomes this method's
                // result; on failure the driver's last error text is shown.
                if (suc)
                {
                    // ---
                    res = AddChannelNode(showForm);

                    // ---
                }
                else
                {
                    errMsg = GetICSDrvErrorMessage(icsDrv.Last_COM_HResult);
                    RadMessageBox.Show(this, errMsg, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                    res = false;
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Adds a tree node for each channel in the driver list that has no node yet at the chosen
        /// level, keeping the nodes in driver list order.
        /// </summary>
        public bool AddChannelNode(bool showForm = true)
        {
            int index = -1;
            RadTreeNodeCollection treeCollectionLevel = null;
            // ---
            bool res = true;
            // ---

            try
            {
                //Node-Ebene bestimmen, Kanal wird aufgrund der Komm-Schnittstelle direkt eingeordnet
                if (treeViewObjects.SelectedNode == null)
                {
                    // With nothing selected, the channels go under the first root node.
                    treeCollectionLevel = treeViewObjects.Nodes[0].Nodes;
                }
                else
                {
                    // Level 0 is the root, whose children are the channels, and level 1 is a
                    // channel, so its parent's children are its siblings. For a deeper node no
                    // collection is chosen, the loop adds nothing and the method still returns
                    // true.
                    if (treeViewObjects.SelectedNode.Level == 0)
                    {
                        //Wurzel-Node
                        treeCollectionLevel = treeViewObjects.Nodes[0].Nodes;
                    }
                    else if (treeViewObjects.SelectedNode.Level == 1)
                    {
                        //Channel-Node (gleiche Nodeebene nutzen)
                        treeCollectionLevel = (treeViewObjects.SelectedNode.Parent).Nodes;
                    }
                }

                // ---
                //neu hinzugefügten Channel dem Baum hinzufügen
                foreach (CICSDrvChannel channel in icsDrv.ChannelList)
                {
                    if (treeCollectionLevel != null)
                    {
                        // Presence is tested by node text, so a channel whose name already appears
                        // at this level counts as listed.
                        if (!treeCollectionLevel.Contains(channel.Name))
                        {
                            //nicht gelistet
                            //Baumknoten erstellen
                            RadTreeNode tn = new RadTreeNode(channel.Name);

                            // Id als Tag setzen!
                            tn.Tag = channel.DrvObjectID; 
                            // ---

                            // Enabled-Status wird angepasst
                            channel.GetPropertyValue<System.Int16>(() => channel.EnabledNum);
                            // ---

                            // Image zur Selektierung setzen
                            tn.Image = IconsFormMain.Channel_16x16;
                           
                            // Kontextmenu zuweisen
                            tn.ContextMenu = ctMenuChannel;

                            // index holds the position of the last channel already in the tree,
                            // and -1 means none came before, so the node is appended. Example:
                            // driver list A, N, B with tree A, B: A sets index 0, N is inserted at
                            // 1, then B sets index 2.
                            if (index == -1)
                            {
                                //an das Ende anhängen
                                treeCollectionLevel.Add(tn);
                            }
                            else
                            {
                                //hinter aktuellem Channel
                                treeCollectionLevel.Insert(index + 1, tn);
                            }

                            // With showForm false the new node is neither selected nor opened for
                            // editing.
                            if(showForm)
                            {
                                //neuen Node als aktuellen auswählen
                                treeViewObjects.SelectedNode = tn;
                                //und Bearbeitungsfenster des jeweiligen Knotens öffnen
                                TreeViewNode_EditSelected(treeViewObjects.SelectedNode, false);
                            }

                            // ---
                            RadTreeNode tnPlaceholder = new RadTreeNode("");
                            // The empty child gives the channel node something to expand; its Tag
                            // -1 sets it apart from real nodes, whose Tag holds a driver object
                            // ID.
                            tnPlaceholder.Tag = -1;
                            tn.Nodes.Add(tnPlaceholder);
                            // ---
                        }
                        else
                        {
                            //bis Channel im Node vorhanden
                            index = treeCollectionLevel.IndexOf(channel.Name);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }
            // ---

            return res;
        }

        /// <summary>
        /// Adds a channel relative to an existing one: insertPos and the reference channel's Handle
        /// tell the driver where to place it, and the new channel gets the UNKNOWN communication
        /// way.
        /// </summary>
        public bool InsertChannel(CICSDrvObjectBase.EAdd_Positions insertPos, uint insertPosChannelID, bool showForm = true)
        {
            string errMsg;
            // ---
            bool res = true;

            try
            {
                CICSDrvObjectBase channelObject = GetObjectByID(insertPosChannelID);
                // Both the driver and the reference object must exist, otherwise false is returned
                // with no message and no log entry.
                if ((icsDrv != null) && (channelObject != null))
                {
                    if (icsDrv.AddChannel(CICSDrvChannel.ECommWay_t.UNKNOWN, insertPos, channelObject.Handle))
                    {
                        // The reference channel's ID is passed so InsertChannelNode can find the
                        // tree level holding the neighbouring channels.
                        res = InsertChannelNode(channelObject.DrvObjectID, showForm);
                    }
                    else
                    {
                        errMsg = GetICSDrvErrorMessage(icsDrv.Last_COM_HResult);
                        RadMessageBox.Show(this, errMsg, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                        res = false;
                    }
                }
                else
                {
                    res = false;
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Adds nodes for channels missing at the level of the node tagged with drvObjectID,
        /// placing each one after the closest earlier channel already in the tree.
        /// </summary>
        public bool InsertChannelNode(uint drvObjectID, bool showForm = true)
        {
            int index = -1;
            bool res = true;

            try
            {
                RadTreeNode driverNode;
                RadTreeNodeCollection channelNodes;

                //Node-Ebene abrufen (Ebene der angrenzenden Channels)                
                driverNode = GetTreeNodeByTag(treeViewObjects.Nodes, drvObjectID).Parent;
                // The reference node is found by its Tag, and its parent's children form the
                // channel level being synced.
                channelNodes = driverNode.Nodes;

                //neu hinzugefügten Channel dem Baum hinzufügen
                foreach (CICSDrvChannel channel in icsDrv.ChannelList)
                {
                    // index is always used here, so with -1 a node goes to position 0. Example:
                    // list N, A, B with tree A, B puts N at 0; list A, N, B puts N at 1 after A
                    // set index 0.
                    if (!channelNodes.Contains(channel.Name))
                    {
                        //nicht gelistet
                        //Baumknoten erstellen
                        RadTreeNode tn = new RadTreeNode(channel.Name);

                        // Id als Tag setzen!
                        tn.Tag = channel.DrvObjectID;
                        // ---

                        // Enabled-Status wird angepasst
                        channel.GetPropertyValue<System.Int16>(() => channel.EnabledNum);
                        // ---

                        // Image zur Selektierung setzen
                        tn.Image = IconsFormMain.Channel_16x16;

                        // Kontextmenu zuweisen
                        tn.ContextMenu = ctMenuChannel;

                        //hinter aktuellem Channel
                        channelNodes.Insert(index + 1, tn);

                        if(showForm)
                        {
                            //neuen Node als aktuellen auswählen
                            treeViewObjects.SelectedNode = tn;
                            //und Bearbeitungsfenster des jeweiligen Knotens öffnen
                            TreeViewNode_EditSelected(treeViewObjects.SelectedNode, false);
                        }
                    }
                    else
                    {
                        //bis Channel im Node vorhanden
                        index = channelNodes.IndexOf(channel.Name);
                    }
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Duplicates a channel in the driver, optionally with its devices, then adds nodes for the
        /// new channels at the original channel's level.
        /// </summary>
        public bool DuplicateChannel(uint channelID, bool withChilds, bool showForm = true)
        {
            int index = -1;
            // ---
            string errMsg;
            bool res = true;
            // ---

            try
            {
                // The hard cast throws for a non-channel object; the exception is caught, logged
                // and turned into false.
                CICSDrvChannel channelObject = (CICSDrvChannel) GetObjectByID(channelID);

                //Objekt als Channel identifiziert
                if (channelObject != null)
                {
                    //Channel in der ICS-Driver-Bibliothek duplizieren
                    if (icsDrv.DuplicateChannel(channelObject, withChilds))
                    {
                        //Node-Ebene bestimmen
                        RadTreeNodeCollection channelCollection = GetTreeNodeByTag(treeViewObjects.Nodes, channelObject.DrvObjectID).Parent.Nodes;

                        //neu hinzugefügten Channel dem Baum hinzufügen
                        foreach (CICSDrvChannel channel in icsDrv.ChannelList)
                        {
                            // New nodes are placed by the same index rule as in AddChannelNode:
                            // appended when no earlier channel was found, otherwise inserted right
                            // after it.
                            if (!channelCollection.Contains(channel.Name))
                            {
                                //nicht gelistet
                                //Baumknoten erstellen
                                RadTreeNode tn = new RadTreeNode(channel.Name);

                                // Id als Tag setzen!
                                tn.Tag = channel.DrvObjectID;
                                // ---

                                // Enabled-Status wird angepasst
                                channel.GetPropertyValue<System.Int16>(() => channel.EnabledNum);

                                // ---
                                // Image zur Selektierung setzen
                                tn.Image = IconsFormMain.Channel_16x16;

                                // Kontextmenu zuweisen
                                tn.ContextMenu = ctMenuChannel;

                                if (index == -1)
                                {
                                    //an das Ende anhängen
                                    channelCollection.Add(tn);
                                }
                                else
                                {
                                    //hinter aktuellem Channel
                                    channelCollection.Insert(index + 1, tn);
                                }

                                // The placeholder is added only when children were copied and the
                                // new channel actually has devices, so an empty duplicate has no
                                // child node.
                                if((withChilds)&&(channel.DeviceCount > 0))
                                {
                                    //Device-Hinweis einfügen
                                    RadTreeNode tnPlaceholder = new RadTreeNode("");
                                    tnPlaceholder.Tag = -1;
                                    tn.Nodes.Add(tnPlaceholder);
                                }

                                if (showForm)
                                {
                                    //neuen Node als aktuellen auswählen
                                    treeViewObjects.SelectedNode = tn;
                                    //und Bearbeitungsfenster des jeweiligen Knotens öffnen
                                    TreeViewNode_EditSelected(treeViewObjects.SelectedNode, false);
                                }

                                // ---
                            }
                            else
                            {
                                //bis Channel im Node vorhanden
                                index = channelCollection.IndexOf(channel.Name);
                            }
                        }
                    }
                    else
                    {
                        // The driver refused the duplication, so its last error code is turned
                        // into text in the configured language and shown.
                        errMsg = GetICSDrvErrorMessage(icsDrv.Last_COM_HResult);
                        RadMessageBox.Show(this, errMsg, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
                        res = false;
                    }
                }
                else
                {
                    //falsches Objekt
                    Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(false) + Strings.ChannelObjInvalid_Error, null, false, false);
                    res = false;
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }
            
            return res;
        }
        #endregion

        //Schnittstelle zu den Device
        #region Schnittstelle zu Device-Form

        public bool EditDevice(uint objectID)
        {
            // Works like EditChannel: the object is resolved by ID, its tree node is found by the
            // object's Name, selected and opened for editing, and false is returned only after a
            // logged exception.
            bool res = true;
            CICSDrvObjectBase verifyObject;
            // ---

            //Referenz vorhanden ?
            try
            {
                verifyObject = GetObjectByID(objectID);
                if (verifyObject != null)
                {
                    RadTreeNode node = treeViewObjects.Find(verifyObject.Name);
                    if (node != null)
                    {
                        treeViewObjects.SelectedNode = node;
                        TreeViewNode_EditSelected(treeViewObjects.SelectedNode, false);
                    }
                }
            }
            catch (Exception exc)
            {
                Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), exc, false, false);
                res = false;
            }
            // ---
            return res;
        }
        #endregion
    }
}
