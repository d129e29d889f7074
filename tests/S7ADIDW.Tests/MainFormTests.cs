/*
 * xUnit tests that drive the configuration GUI through the shared GuiFixture, which calls the main
 * form's private handlers by name on the UI thread and reads its controls through reflection.
 * Every test in the "GUI" collection shares one form and one driver, so state carries over between
 * tests; most tests start with NewConfiguration to get an empty tree. The handlers take effect
 * asynchronously, so each action is followed by a WaitFor that polls both the driver's lists and
 * the tree nodes. The fixture answers message boxes with gui.NextAnswer, so a test sets it before
 * any prompting call. To prove that no error box appeared, a test clears MessageBoxTexts under its
 * lock and later asserts it is empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using ICSDrvInterfaceLib;
using ICSErrorLogger;
using LanbeVio;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using Xunit;

namespace S7ADIDW.Tests
{
    /// <summary>
    /// The configuration GUI as Program.Main starts it, against the in-process driver stand-in.
    /// </summary>
    [Collection("GUI")]
    public class MainFormTests
    {
        /// <summary>
        /// xUnit injects the single collection fixture, so every test in this class works on the
        /// same open form.
        /// </summary>
        private readonly GuiFixture gui;

        /// <summary>
        /// Constructed by xUnit once per test; only the reference is stored, and the form is not
        /// reset here.
        /// </summary>
        public MainFormTests(GuiFixture gui)
        {
            this.gui = gui;
        }

        /// <summary>
        /// Read through reflection on each access. The tree's nodes must be touched on the UI
        /// thread, which is why nearly every use is wrapped in gui.Ui.
        /// </summary>
        private RadTreeView Tree => gui.Field<RadTreeView>("treeViewObjects");
        /// <summary>
        /// The form's driver object; the tests read its lists only inside gui.Ui.
        /// </summary>
        private CICSDrv Drv => gui.Form.ICSDrv;

        /// <summary>
        /// The fixture's constructor waits until the tree has at least one root node, so index 0
        /// exists; the start test checks that its text is the driver acronym.
        /// </summary>
        private RadTreeNode Root => Tree.Nodes[0];

        /// <summary>
        /// The tree node of a driver object (its Tag is the object's id).
        /// </summary>
        private RadTreeNode NodeOf(CICSDrvObjectBase obj)
        {
            // Returns null when the object no longer has a node. When called from inside another
            // gui.Ui, such as ChildNodes, the nested Ui runs directly because InvokeRequired is
            // false on the UI thread.
            return gui.Ui(() => Find(Tree.Nodes, obj.DrvObjectID.ToString()));
        }

        /// <summary>
        /// A depth-first search over every level, including collapsed branches, that returns the
        /// first node whose Tag string matches.
        /// </summary>
        private static RadTreeNode Find(RadTreeNodeCollection nodes, string tag)
        {
            foreach (RadTreeNode node in nodes)
            {
                // Nodes without a Tag are skipped, but their children are still searched on the
                // next line.
                if (node.Tag != null && node.Tag.ToString() == tag) return node;
                RadTreeNode found = Find(node.Nodes, tag);
                if (found != null) return found;
            }
            return null;
        }

        private int ChildNodes(CICSDrvObjectBase obj)
        {
            // Counts only the direct children whose Tag is neither null nor "-1", so other tree
            // nodes are left out of the object counts. The call throws if NodeOf finds no node for
            // the object.
            return gui.Ui(() => NodeOf(obj).Nodes.Cast<RadTreeNode>().Count(x => x.Tag != null && x.Tag.ToString() != "-1"));
        }

        /// <summary>
        /// Starts from an empty configuration through the "New" command (its save prompt answered No).
        /// </summary>
        private void NewConfiguration()
        {
            // This stays No for every later box until a test changes it, so tests that expect
            // another answer set it again.
            gui.NextAnswer = DialogResult.No;
            // Passing two arguments makes Call pick the two-parameter overload of the handler.
            gui.Call("backstageButtonItemNewOnline_Click", null, EventArgs.Empty);
            // Both conditions are needed: the driver list and the tree are emptied separately, and
            // checking one alone could return while the other still holds old items.
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 0 && Root.Nodes.Count == 0), what: "an empty configuration");
        }

        private void Select(RadTreeNode node)
        {
            // The braces make this an Action, so the void overload of Ui runs.
            gui.Ui(() => { Tree.SelectedNode = node; });
        }

        private void AddChannelFromRibbon()
        {
            // The ribbon handler is called with the driver's root node selected.
            gui.Ui(() => Tree.SelectedNode = Root);
            gui.Call("buttonElementRibbonActionChannelAdd_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void Start_ShowsTreeDriverTabAndLogAndConnects()
        {
            // connected to the driver, the tree's root is the driver, its tab is open, the log has the start line.
            Assert.NotNull(gui.Form.LogViewerServer);
            // Driver state is read on the UI thread, like all other form state in these tests.
            Assert.True(gui.Ui(() => Drv.IsConnected));
            // Root text equal to the acronym shows that the tree was built from the connected
            // driver.
            Assert.Equal(CICSDrv.DrvAcronym, gui.Ui(() => Root.Text));
            RadDock dock = gui.Field<RadDock>("dock");
            // Dock windows are matched by their Name against the resource string, not by their
            // caption.
            Assert.Contains(gui.Ui(() => dock.DockWindows.Select(x => x.Name).ToList()), x => x == LanbeVio.Properties.Strings.DockWindowNameDriverConfig);
            // The log grid's columns are built at the start.
            RadGridView log = gui.Field<RadGridView>("gridViewMessageList");
            // The log tests below read cells through this column name, so they depend on it
            // existing.
            Assert.Contains(gui.Ui(() => log.Columns.Select(x => x.Name).ToList()), x => x == "Message");
            // The status timer shows the driver connected.
            gui.WaitFor(() => gui.Ui(() => gui.Field<RadButtonElement>("buttonElementRibbonActionDriverConnected").Text) == LanbeVio.Properties.Strings.Connected, what: "connected state");
        }

        [Fact]
        public void TreeEditing_AddAppendInsertDuplicateDelete_TreeAndDriverFollow()
        {
            // through the ribbon and the tree's context menu handlers.
            NewConfiguration();
            AddChannelFromRibbon();
            // Waiting on both counts keeps the next step from finding a channel in the driver that
            // has no tree node yet.
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 1 && Root.Nodes.Count == 1), what: "the added channel");

            // a device and a data block under it
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            // The context-menu Add is called with the channel's node selected; the wait below
            // expects one new device under it.
            gui.Ui(() => Tree.SelectedNode = NodeOf(channel));
            gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
            // ChildNodes marshals to the UI thread itself, so it sits outside the inner gui.Ui.
            gui.WaitFor(() => gui.Ui(() => channel.DeviceList.Count == 1) && ChildNodes(channel) == 1, what: "the added device");
            CICSDrvDevice device = gui.Ui(() => channel.DeviceList[0]);
            gui.Ui(() => Tree.SelectedNode = NodeOf(device));
            gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => device.DataBlockList.Count == 1) && ChildNodes(device) == 1, what: "the added data block");

            // append, insert above and below a channel
            gui.Ui(() => Tree.SelectedNode = Root.Nodes[0]);
            // Append with the first channel selected; channels become 2.
            gui.Call("radContextMenuTreeView_ObjectAppend_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 2 && Root.Nodes.Count == 2), what: "the appended channel");
            gui.Ui(() => Tree.SelectedNode = Root.Nodes[0]);
            // Insert above the first channel; the count becomes 3.
            gui.Call("radContextMenuTreeView_ObjectInsertAbove_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 3 && Root.Nodes.Count == 3), what: "the channel inserted above");
            // Index 2 after the two earlier additions; insert below it brings the count to 4.
            gui.Ui(() => Tree.SelectedNode = Root.Nodes[2]);
            gui.Call("radContextMenuTreeView_ObjectInsertBelow_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 4 && Root.Nodes.Count == 4), what: "the channel inserted below");
            // the tree shows the driver's order
            Assert.Equal(gui.Ui(() => Drv.ChannelList.Select(x => x.Name).ToList()), gui.Ui(() => Root.Nodes.Select(x => x.Text).ToList()));

            // duplicate the channel with its children (answer Yes)
            string original = gui.Ui(() => Root.Nodes[1].Text);
            gui.NextAnswer = DialogResult.Yes;
            gui.Ui(() => Tree.SelectedNode = Root.Nodes[1]);
            // The node at index 1 must be the channel that got the device earlier, because the
            // assertion below needs a channel with another name that carries one device.
            gui.Call("radContextMenuTreeView_ObjectDuplicate_Click", null, EventArgs.Empty);
            // Five channels: the four from before plus the copy.
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 5 && Root.Nodes.Count == 5), what: "the duplicated channel");
            Assert.Contains(gui.Ui(() => Drv.ChannelList.ToList()), c => c.Name != original && c.DeviceList.Count == 1);

            // delete through the ribbon's delete action (the tree's context)
            gui.Ui(() => Tree.SelectedNode = Root.Nodes[4]);
            // Yes answers the delete confirmation; without it the channel would stay and the wait
            // would time out.
            gui.NextAnswer = DialogResult.Yes;
            // The ribbon context's delete handler is public, so it is called directly inside Ui
            // instead of through Call.
            gui.Ui(() => gui.Form.ActiveRibbonContext.RibbonActionButtonDelete_Click(null, EventArgs.Empty));
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 4 && Root.Nodes.Count == 4), what: "the deleted channel");
            // After deleting, the remaining four names still appear in the same order in the tree
            // and in the driver.
            Assert.Equal(gui.Ui(() => Drv.ChannelList.Select(x => x.Name).ToList()), gui.Ui(() => Root.Nodes.Select(x => x.Text).ToList()));
        }

        [Fact]
        public void TreeEditing_DeleteDeviceWhoseTabIsOpen_GoneFromTreeDriverAndFile()
        {
            // The selected device's tab is open when the tree menu deletes it.
            NewConfiguration();
            AddChannelFromRibbon();
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 1 && Root.Nodes.Count == 1), what: "a channel");
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            gui.Ui(() => Tree.SelectedNode = NodeOf(channel));
            gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
            gui.WaitFor(() => ChildNodes(channel) == 1, what: "a device");
            CICSDrvDevice device = gui.Ui(() => channel.DeviceList[0]);
            // The name is kept because the tab and the saved file are looked up by it after the
            // device is gone.
            string name = gui.Ui(() => device.Name);
            RadDock dock = gui.Field<RadDock>("dock");
            // a data block selected in the tree (its form open) is deleted from the tree menu
            gui.Ui(() => Tree.SelectedNode = NodeOf(device));
            gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
            gui.WaitFor(() => ChildNodes(device) == 1, what: "a data block");
            CICSDrvDataBlock dataBlock = gui.Ui(() => device.DataBlockList[0]);
            gui.Ui(() => Tree.SelectedNode = NodeOf(dataBlock));
            gui.Call("radContextMenuTreeView_ObjectDelete_Click", null, EventArgs.Empty);
            // The data block's node is gone; the next two lines check that the driver's id and
            // name lookups dropped it too.
            gui.WaitFor(() => ChildNodes(device) == 0, what: "the data block gone from the tree");
            Assert.False(gui.Ui(() => Drv.ObjectIdDictionary.ContainsKey(dataBlock.DrvObjectID)));
            Assert.False(gui.Ui(() => Drv.ObjectNameDictionary.ContainsKey(dataBlock.Name)));
            gui.Ui(() => Tree.SelectedNode = NodeOf(device));
            // NodeOf runs on the test thread and marshals on its own; the node and false go to the
            // two-parameter edit method, which opens the tab.
            gui.Call("TreeViewNode_EditSelected", NodeOf(device), false);
            gui.WaitFor(() => gui.Ui(() => dock.DockWindows.DocumentWindows.Any(x => x.Name == name)), what: "the device's tab");
            // Cleared here so the final empty check covers only the device deletion and the save.
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();

            gui.Call("radContextMenuTreeView_ObjectDelete_Click", null, EventArgs.Empty);
            gui.WaitFor(() => ChildNodes(channel) == 0, what: "the device gone from the tree");
            Assert.Empty(gui.Ui(() => channel.DeviceList));
            // The document tab named after the device must close along with it.
            Assert.False(gui.Ui(() => dock.DockWindows.DocumentWindows.Any(x => x.Name == name)));
            int[] handles;
            string[] names, kinds;
            // Asks the server directly for the devices under the channel's handle, bypassing the
            // form, so the deletion is checked on the server side as well.
            CS7ADrvServer.Instance.GetObjectList(channel.Handle, EDrvObjType.Device, out handles, out names, out kinds);
            Assert.Empty(names);
            // A unique temp name keeps repeated or parallel runs from reading each other's files.
            string file = Path.Combine(Path.GetTempPath(), "S7ADIDW_Test_" + Guid.NewGuid().ToString("N") + ".S7A");
            gui.Ui(() => gui.Field<SaveFileDialog>("saveFileDialog").FileName = file);
            // Setting FileName and calling the FileOk handler saves without showing the dialog.
            gui.Call("saveFileDialog_FileOk", null, new CancelEventArgs());
            // The device name in quotes must not appear anywhere in the saved text.
            Assert.DoesNotContain("\"" + name + "\"", File.ReadAllText(file));
            File.Delete(file);
            lock (gui.MessageBoxTexts) Assert.Empty(gui.MessageBoxTexts);
        }

        [Fact]
        public void TreeEditing_DeleteChannelWhoseTabsAreOpen_GoneFromTreeAndDriver()
        {
            // No new configuration here: the names already present are recorded so the channel
            // added next can be told apart from them.
            List<string> names = gui.Ui(() => Drv.ChannelList.Select(x => x.Name).ToList());
            int channels = names.Count;
            AddChannelFromRibbon();
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == channels + 1 && Root.Nodes.Count == channels + 1), what: "a channel");
            // Single throws unless exactly one channel has a name not in the snapshot.
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList.Single(x => !names.Contains(x.Name)));
            gui.Ui(() => Tree.SelectedNode = NodeOf(channel));
            gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
            gui.WaitFor(() => ChildNodes(channel) == 1, what: "a device");
            CICSDrvDevice device = gui.Ui(() => channel.DeviceList[0]);
            RadDock dock = gui.Field<RadDock>("dock");
            // The device's tab is opened first, then the channel's, so the channel node is still
            // selected for the delete below.
            foreach (CICSDrvObjectBase obj in new CICSDrvObjectBase[] { device, channel })
            {
                string tab = gui.Ui(() => obj.Name);
                gui.Ui(() => Tree.SelectedNode = NodeOf(obj));
                gui.Call("TreeViewNode_EditSelected", NodeOf(obj), false);
                gui.WaitFor(() => gui.Ui(() => dock.DockWindows.DocumentWindows.Any(x => x.Name == tab)), what: "the tab of " + tab);
            }
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();

            // Deletes the channel while both tabs are open; the expected count falls back to the
            // snapshot.
            gui.Call("radContextMenuTreeView_ObjectDelete_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => Root.Nodes.Count == channels && Drv.ChannelList.Count == channels), what: "the channel gone");
            lock (gui.MessageBoxTexts) Assert.Empty(gui.MessageBoxTexts);
        }

        /// <summary>
        /// Drags a node onto the upper half of a sibling as a mouse does: the tree starts the drag
        /// (the form's ItemDrag handler), then the system reports the drag over and the drop there.
        /// </summary>
        private void Drag(RadTreeNode node, RadTreeNode target)
        {
            // The tree is the sender and the dragged node travels in the event arguments, as it
            // would for a mouse drag.
            gui.Call("treeViewObjects_ItemDrag", Tree, new RadTreeViewEventArgs(node));
            gui.Ui(() =>
            {
                // Aims 5 px inside the target's left edge and 2 px below its top, in the upper
                // half, converted to screen coordinates, which DragEventArgs uses. Bounds are
                // valid only after the tree has laid out the node.
                System.Drawing.Point at = Tree.PointToScreen(new System.Drawing.Point(target.Bounds.Left + 5, target.Bounds.Top + 2));
                // Key state 0 means no modifier keys; Move is the only allowed effect and the
                // effect starts as None.
                DragEventArgs e = new DragEventArgs(new DataObject(node), 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.None);
                // OnDragOver is protected, so it is reached by reflection. Invoke dispatches
                // virtually, so the tree's own override runs.
                typeof(Control).GetMethod("OnDragOver", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Tree, new object[] { e });
                // Move here means the tree accepted the target; otherwise the test fails before
                // dropping.
                Assert.Equal(DragDropEffects.Move, e.Effect);
                // The same arguments are reused so the drop happens at the point that was
                // accepted.
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Tree, new object[] { e });
            });
        }

        [Fact]
        public void TreeDrag_ChannelDeviceDataBlock_TreeAndDriverFollow()
        {
            // drag reordering: the last of two channels, devices and data blocks is dragged before
            // the first; the tree and the driver's lists take the new order.
            NewConfiguration();
            AddChannelFromRibbon();
            AddChannelFromRibbon();
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 2 && Root.Nodes.Count == 2), what: "two channels");
            // All devices and data blocks are added under the first channel and its first device.
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            for (int i = 1; i <= 2; i++)
            {
                gui.Ui(() => Tree.SelectedNode = NodeOf(channel));
                gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
                // The lambda reads i before the loop advances, so it sees this iteration's value.
                gui.WaitFor(() => ChildNodes(channel) == i, what: "device " + i);
            }
            CICSDrvDevice device = gui.Ui(() => channel.DeviceList[0]);
            for (int i = 1; i <= 2; i++)
            {
                gui.Ui(() => Tree.SelectedNode = NodeOf(device));
                gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
                gui.WaitFor(() => ChildNodes(device) == i, what: "data block " + i);
            }

            // Objects are found again by these names on each level.
            string channelName = gui.Ui(() => channel.Name), deviceName = gui.Ui(() => device.Name);
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            // Level 0 reorders channels, level 1 the devices of the channel, and level 2 the data
            // blocks of the device.
            for (int level = 0; level < 3; level++)
            {
                // the driver's lists are read again after each sort
                channel = gui.Ui(() => Drv.ChannelList.First(x => x.Name == channelName));
                device = gui.Ui(() => channel.DeviceList.First(x => x.Name == deviceName));
                CICSDrvObjectBase parent = level == 0 ? null : level == 1 ? (CICSDrvObjectBase)channel : device;
                RadTreeNode parentNode = parent == null ? Root : NodeOf(parent);
                // Expanding and refreshing gives the child nodes real bounds, which Drag needs to
                // compute its drop point.
                gui.Ui(() => { parentNode.Expand(); Tree.Refresh(); });
                List<string> before = gui.Ui(() => parentNode.Nodes.Select(x => x.Text).ToList());
                // The second child is dragged onto the first; for example, names [X, Y] are
                // expected to become [Y, X].
                Drag(gui.Ui(() => parentNode.Nodes[1]), gui.Ui(() => parentNode.Nodes[0]));
                List<string> expected = new List<string> { before[1], before[0] };
                // The tree is checked right after the drop without waiting, while the driver's
                // order is polled below.
                Assert.Equal(expected, gui.Ui(() => parentNode.Nodes.Select(x => x.Text).ToList()));
                // Fixed copies for this level's list lambdas, because channel and device are
                // reassigned on the next level.
                CICSDrvChannel c = channel;
                CICSDrvDevice d = device;
                Func<IEnumerable<CICSDrvObjectBase>> list = level == 0 ? () => Drv.ChannelList
                    : level == 1 ? (Func<IEnumerable<CICSDrvObjectBase>>)(() => c.DeviceList) : () => d.DataBlockList;
                // The level picks which of the driver's lists is compared with the expected order.
                gui.WaitFor(() => gui.Ui(() => list().Select(x => x.Name).SequenceEqual(expected)), what: "the driver's order under " + (parent?.Name ?? "the driver"));
                // the driver's own list, read again, has the new order
                if (parent == null) Assert.True(gui.Ui(() => Drv.GetChannelList() && Drv.ChannelList.Select(x => x.Name).SequenceEqual(expected)));
            }
            // No box may appear during any of the three drags.
            lock (gui.MessageBoxTexts) Assert.Empty(gui.MessageBoxTexts);
        }

        [Fact]
        public void ConfigurationFile_SaveAsMarksUnsavedAndOpenReloads()
        {
            // save as, '*' for unsaved changes, open reloads the tree from the file.
            NewConfiguration();
            // a new configuration has no file to save to: the failed-save box
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            gui.Call("backstageButtonItemSaveOnline_Click", null, EventArgs.Empty);
            // The box is found by the formatted resource text with the acronym filled in.
            lock (gui.MessageBoxTexts) Assert.Contains(gui.MessageBoxTexts, x => x.Contains(string.Format(LanbeVio.Properties.Strings.SaveConfFailed_Error, CICSDrv.DrvAcronym)));
            AddChannelFromRibbon();
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 1), what: "a channel");
            string file = Path.Combine(Path.GetTempPath(), "S7ADIDW_Test_" + Guid.NewGuid().ToString("N") + ".S7A");
            SaveFileDialog saveFileDialog = gui.Field<SaveFileDialog>("saveFileDialog");
            gui.Ui(() => saveFileDialog.FileName = file);
            // the file's global symbol table is empty (without the placeholder the driver form's table added)
            List<uint> handles = null;
            List<string> names = null;
            // GetSymbols fills the two lists by ref, and All removes each handle in turn, stopping
            // at the first removal that returns false.
            gui.Ui(() => Drv.GetSymbols("", false, ref handles, ref names) && handles.All(x => Drv.RemoveSymbol(x)));
            gui.Call("saveFileDialog_FileOk", null, new CancelEventArgs());
            Assert.True(File.Exists(file));
            RadRibbonBar ribbon = gui.Field<RadRibbonBar>("ribbonBar");
            // After a save, the ribbon title shows the full file name with no mark.
            gui.WaitFor(() => gui.Ui(() => ribbon.Text) == Drv.FullConfigurationFileName, what: "the file name in the title");

            // a change marks the title
            AddChannelFromRibbon();
            // A change after the save appends '*' to the title.
            gui.WaitFor(() => gui.Ui(() => ribbon.Text) == Drv.FullConfigurationFileName + "*", what: "the unsaved mark");
            // New, with Cancel in its save prompt, keeps the unsaved configuration
            gui.NextAnswer = DialogResult.Cancel;
            gui.Call("backstageButtonItemNewOnline_Click", null, EventArgs.Empty);
            // Two channels remain: the saved one and the one just added, so Cancel discarded
            // nothing.
            Assert.Equal(2, gui.Ui(() => Drv.ChannelList.Count));
            Assert.False(gui.Ui(() => Drv.FileSaved));

            // open the saved file through the request thread, as the Open command does
            gui.Ui(() => Tree.SelectedNode = null);
            // The request goes to the background request queue, so the reload is awaited below
            // rather than assumed.
            gui.Ui(() => gui.Form.BackgroundThreads.ICSDrvThreadMsgQueueRequests.Add(new CICSDrvThreadMsgQueueRequests.COnlineRequest(
                CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.OpenConfigurationFile, Drv, gui.Form, null, file)));
            // The file holds the single channel that existed when it was saved.
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 1 && Root.Nodes.Count == 1), what: "the reopened file");
            // the just opened configuration stays saved, also with the placeholder its empty symbol table adds
            gui.WaitFor(() => gui.Ui(() => Drv.GetSymbols("", false, ref handles, ref names) && names.Count == 1), what: "the symbol table's placeholder");
            Assert.True(gui.Ui(() => Drv.FileSaved));
            File.Delete(file);
        }

        [Fact]
        public void LogViewer_DriverMessageFilterClearAndWaitBox()
        {
            // a driver message reaches the grid; the level filter hides it; clear empties it; a wait request opens CFormWait.
            RadGridView log = gui.Field<RadGridView>("gridViewMessageList");
            // A unique text so messages left by earlier tests cannot match.
            string text = "test warning " + Guid.NewGuid().ToString("N");
            CS7ADrvServer.Instance.Log(text, CS7ADrvServer.LOG_WARNING);
            // ChildRows holds only the rows that pass the grid's filtering, so the toggle below
            // changes what it returns, while Rows still counts all rows.
            Func<bool> visible = () => gui.Ui(() => log.ChildRows.Any(r => Convert.ToString(r.Cells["Message"].Value).Contains(text)));
            gui.WaitFor(visible, what: "the driver's message in the grid");

            RadToggleButton warnings = gui.Field<RadToggleButton>("btnLogViewerWarning");
            // Turning off the warning level must remove the row from the visible rows.
            gui.Ui(() => warnings.ToggleState = Telerik.WinControls.Enumerations.ToggleState.Off);
            gui.WaitFor(() => !visible(), what: "the warning filtered out");
            gui.Ui(() => warnings.ToggleState = Telerik.WinControls.Enumerations.ToggleState.On);
            gui.WaitFor(visible, what: "the warning shown again");

            gui.Call("btnLogViewerClear_Click", null, EventArgs.Empty);
            // Rows, not ChildRows, is checked, so clearing must remove the rows themselves.
            Assert.Equal(0, gui.Ui(() => log.Rows.Count));

            gui.Form.LogViewerServer.SendWaitMessage("Test", "Please wait");
            // Application.OpenForms is indexed by form Name; a non-empty text opens the wait form
            // and an empty one closes it.
            gui.WaitFor(() => gui.Ui(() => Application.OpenForms["FormWait"] != null), what: "the wait box");
            gui.Form.LogViewerServer.SendWaitMessage("Test", "");
            gui.WaitFor(() => gui.Ui(() => Application.OpenForms["FormWait"] == null), what: "the wait box closed");
        }

        [Fact]
        public void LogViewer_ConnectedAgain_ShowsADriverMessageOnce()
        {
            // New and Open connect to the driver again; its messages still reach the log viewer once.
            Assert.True(gui.Ui(() => gui.Form.ConnectToDriverBackground()));
            Assert.True(gui.Ui(() => gui.Form.ConnectToDriverBackground()));
            RadGridView log = gui.Field<RadGridView>("gridViewMessageList");
            // Two unique texts are logged in order.
            string text = "test message " + Guid.NewGuid().ToString("N"), next = "test message " + Guid.NewGuid().ToString("N");
            CS7ADrvServer.Instance.Log(text, CS7ADrvServer.LOG_WARNING);
            CS7ADrvServer.Instance.Log(next, CS7ADrvServer.LOG_WARNING);
            Func<string, int> shown = x => gui.Ui(() => log.ChildRows.Count(r => Convert.ToString(r.Cells["Message"].Value).Contains(x)));
            // Waiting for the later message before counting the earlier one gives a repeated copy
            // of the earlier one time to show up.
            gui.WaitFor(() => shown(next) > 0, what: "the driver's messages in the grid");
            Assert.Equal(1, shown(text));
        }

        [Fact]
        public void RefusedOperation_ShowsDriverErrorTextAndKeepsTree()
        {
            // A device the driver refuses (unknown channel id) changes nothing and reports the driver's text.
            NewConfiguration();
            AddChannelFromRibbon();
            gui.WaitFor(() => gui.Ui(() => Root.Nodes.Count == 1), what: "a channel");
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            // OK answers the error box the refused add is expected to open.
            gui.NextAnswer = DialogResult.OK;
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            // A handle the driver does not know, so the add below is refused.
            gui.Ui(() => channel.Handle = 987654);
            bool added = gui.Ui(() => gui.Form.AddDevice(channel.DrvObjectID, false));
            Assert.False(added);
            Assert.Equal(0, ChildNodes(channel));
            // The expected text comes from the form's own translation of the channel's last COM
            // result, so the box must quote it.
            string expected = gui.Ui(() => gui.Form.GetICSDrvErrorMessage(channel.Last_COM_HResult));
            Assert.False(string.IsNullOrEmpty(expected));
            lock (gui.MessageBoxTexts) Assert.Contains(gui.MessageBoxTexts, x => x.Contains(expected));
        }
    
        [Fact]
        public void UnresolvedAddresses_PageListsAndClears()
        {
            // an address the driver cannot resolve is listed when the page opens; Clear empties the list.
            string address = "NOPLC" + Guid.NewGuid().ToString("N").Substring(0, 6) + ":DB1,0";
            int dataBlockHandle, index, bitNo, dataType, addressId;
            // Only the call's side effect on the unresolved list matters; its out values are not
            // used.
            CS7ADrvServer.Instance.ParseIOAddress(address, out dataBlockHandle, out index, out bitNo, out dataType, out addressId);
            RadPageView pages = gui.Field<RadPageView>("pageViewMessageLists");
            RadPageViewPage unresolvedPage = gui.Field<RadPageViewPage>("pageViewPageUnresAddresses");
            RadGridView grid = gui.Field<RadGridView>("gridViewUnresIOAddresses");
            // Switching to the log page first makes selecting the unresolved page a real change
            // even if it was already selected.
            gui.Ui(() => pages.SelectedPage = gui.Field<RadPageViewPage>("pageViewPageLogViewer"));
            gui.Ui(() => pages.SelectedPage = unresolvedPage);
            // The address is compared with the first cell of each row.
            gui.WaitFor(() => gui.Ui(() => grid.Rows.Any(r => Convert.ToString(r.Cells[0].Value) == address)), what: "the unresolved address listed");
            gui.Call("btnUnresAddressListClear_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => grid.Rows.Count == 0), what: "the cleared list");
            // Clearing the page also empties the driver's own list of unresolved addresses.
            Assert.Empty(gui.Ui(() => Drv.UnresIOAddressesAsStringList));
        }
    }
}
