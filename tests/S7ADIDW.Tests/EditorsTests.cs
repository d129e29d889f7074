/*
 * Drives the S7ADIDW configuration GUI, held by the shared GuiFixture of the "GUI" collection, as
 * a user would, and checks what reaches the driver. Tests reach private members by name: gui.Call
 * and Invoke run handlers and methods, while gui.Field and Get read fields, walking base classes
 * for those declared there. Every touch of a control is wrapped in gui.Ui, and results that arrive
 * later are polled with gui.WaitFor. Each test first builds a fresh channel, device and data block
 * with NewConfigurationWithDataBlock, then opens forms with Open, which finds the tree node by
 * object id and waits for the docked form. Values are checked at CS7ADrvServer.Instance by object
 * handle, message boxes are answered through gui.NextAnswer, and their texts are counted with
 * Boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ICSDrvClassLibrary;
using ICSDrvInterfaceLib;
using LanbeVio;
using LanbeVio.BaseForms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using Xunit;

namespace S7ADIDW.Tests
{
    /// <summary>
    /// The object editors, statistics, symbol table and driver runtime of the GUI as Program.Main
    /// starts it: forms are opened from the tree as a double click does.
    /// </summary>
    [Collection("GUI")]
    public class EditorsTests
    {
        /// <summary>
        /// The fixture is shared by all tests of the collection, so its main form, tree and driver
        /// stay the same from one test to the next. Each test resets the configuration first.
        /// </summary>
        private readonly GuiFixture gui;

        public EditorsTests(GuiFixture gui)
        {
            this.gui = gui;
        }

        /// <summary>
        /// The tree is a private field of the main form, read by name. Root is its top node, and
        /// the channels are Root's children.
        /// </summary>
        private RadTreeView Tree => gui.Field<RadTreeView>("treeViewObjects");
        private CICSDrv Drv => gui.Form.ICSDrv;
        private RadTreeNode Root => Tree.Nodes[0];

        /// <summary>
        /// A new configuration with one channel, device and data block, made through the tree menu.
        /// </summary>
        private void NewConfigurationWithDataBlock()
        {
            // No answers the message box that the new-configuration action may show, so that
            // action goes ahead without waiting for a user.
            gui.NextAnswer = DialogResult.No;
            gui.Call("backstageButtonItemNewOnline_Click", null, EventArgs.Empty);
            // Waits until the driver and the tree are both empty, so the additions below start
            // from the same state in every test.
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 0 && Root.Nodes.Count == 0), what: "an empty configuration");
            // The selected node decides what the add actions create: a channel under the root, a
            // device under a channel node, a data block under a device node.
            gui.Ui(() => Tree.SelectedNode = Root);
            gui.Call("buttonElementRibbonActionChannelAdd_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => Root.Nodes.Count == 1), what: "a channel");
            gui.Ui(() => Tree.SelectedNode = Root.Nodes[0]);
            gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
            // Nodes tagged "-1" are not counted, so the wait is for exactly one device node under
            // the channel.
            gui.WaitFor(() => gui.Ui(() => Root.Nodes[0].Nodes.Count(x => Convert.ToString(x.Tag) != "-1") == 1), what: "a device");
            gui.Ui(() => Tree.SelectedNode = Root.Nodes[0].Nodes[0]);
            gui.Call("radContextMenuTreeView_ObjectAdd_Click", null, EventArgs.Empty);
            // The data block is awaited in the driver model rather than in the tree.
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList[0].DeviceList[0].DataBlockList.Count == 1), what: "a data block");
            // Clears the texts gathered so far, so Boxes in each test only sees the boxes its own
            // steps raised.
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
        }

        /// <summary>
        /// Opens the object's form from its tree node (as a double click) and answers it.
        /// </summary>
        private T Open<T>(CICSDrvObjectBase obj) where T : CBaseCfgForm
        {
            // A node's Tag holds its object's DrvObjectID as text, which is how Find matches it.
            RadTreeNode node = gui.Ui(() => Find(Tree.Nodes, obj.DrvObjectID.ToString()));
            // Opens the form as a double click does. The second argument is false here, while the
            // preview-tab test passes true to show the form in the preview tab.
            gui.Call("TreeViewNode_EditSelected", node, false);
            RadDock dock = gui.Field<RadDock>("dock");
            T form = null;
            // Polls every dock window for a form of type T that shows this object's id. The id
            // check tells apart forms of the same type opened for different objects. The form is
            // assigned inside the lambda so it can be returned once found.
            gui.WaitFor(() => (form = gui.Ui(() => dock.DockWindows.SelectMany(w => w.Controls.OfType<T>()).FirstOrDefault(f => f.GetObjectID() == obj.DrvObjectID))) != null, what: "the form of " + obj.Name);
            return form;
        }

        /// <summary>
        /// Depth-first search through the whole tree. Answers the first node whose tag matches, or
        /// null when none does.
        /// </summary>
        private static RadTreeNode Find(RadTreeNodeCollection nodes, string tag)
        {
            foreach (RadTreeNode node in nodes)
            {
                if (Convert.ToString(node.Tag) == tag) return node;
                RadTreeNode found = Find(node.Nodes, tag);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Walks from the runtime type up through each base type with DeclaredOnly, because
        /// GetField does not return private fields declared in a base class. A field found nowhere
        /// throws MissingFieldException, naming the runtime type.
        /// </summary>
        private static T Get<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (field != null) return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Same walk as Get, for methods; the call itself runs inside gui.Ui. GetMethod by name
        /// alone throws AmbiguousMatchException when one type declares overloads of that name.
        /// </summary>
        private object Invoke(object owner, string name, params object[] args)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (method != null) return gui.Ui(() => method.Invoke(owner, args));
            }
            throw new MissingMethodException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Types a text into a text box and leaves it (its Validating handler runs); answers Cancel.
        /// </summary>
        private bool Type(object form, string box, string handler, string text)
        {
            RadTextBox textBox = gui.Ui(() => Get<RadTextBox>(form, box));
            gui.Ui(() => textBox.Text = text);
            // Calls the Validating handler directly instead of moving the focus, so the returned
            // Cancel is exactly what the handler decided. False means the text was accepted.
            CancelEventArgs e = new CancelEventArgs();
            Invoke(form, handler, textBox, e);
            return e.Cancel;
        }

        private static bool DriverStarted()
        {
            object started;
            // Handle 0 addresses the driver object itself, as when the statistics test sets the
            // driver's counters.
            CS7ADrvServer.Instance.GetPropertyValue(0, "IsStarted", out started);
            return Convert.ToBoolean(started);
        }

        private string[] Boxes()
        {
            // Copied while holding the lock that the tests also take when they clear the list.
            lock (gui.MessageBoxTexts) return gui.MessageBoxTexts.ToArray();
        }

        [Fact]
        public void ObjectEditors_ChannelDeviceDataBlockEdits_GoToTheDriver()
        {
            // each form docks from the tree, shows its object and writes edits through the driver.
            NewConfigurationWithDataBlock();
            // The objects are read once. The later steps check these same instances, so a form
            // writing to another object would fail the asserts.
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            CICSDrvDevice device = gui.Ui(() => channel.DeviceList[0]);
            CICSDrvDataBlock block = gui.Ui(() => device.DataBlockList[0]);

            Open<CICSFormDrvConfig>(Drv);
            CICSFormChanCfg_Phys channelForm = Open<CICSFormChanCfg_Phys>(channel);
            // The rename is checked at three places: the channel object, the driver's Name
            // property of the channel's handle, and the tree node, which follows later and so is
            // polled.
            Assert.False(Type(channelForm, "txtChannelName", "txtChannelName_Validating", "Line1"));
            Assert.Equal("Line1", gui.Ui(() => channel.Name));
            object name;
            CS7ADrvServer.Instance.GetPropertyValue(channel.Handle, "Name", out name);
            Assert.Equal("Line1", name);
            gui.WaitFor(() => gui.Ui(() => Root.Nodes[0].Text) == "Line1", what: "the renamed tree node");

            CICSFormDevCfg_Polled deviceForm = Open<CICSFormDevCfg_Polled>(device);
            Assert.Equal(device.Name, gui.Ui(() => Get<RadTextBox>(deviceForm, "txtDeviceName").Text));
            RadSpinEditor retries = gui.Ui(() => Get<RadSpinEditor>(deviceForm, "spinEditorPrimRetries"));
            // Setting a spin editor's Value writes through at once. PrimaryRetries is read back
            // right after, with no focus change in between.
            gui.Ui(() => retries.Value = 5);
            Assert.Equal(5, gui.Ui(() => device.PrimaryRetries));

            CICSFormDataBlockCfg_Phys blockForm = Open<CICSFormDataBlockCfg_Phys>(block);
            RadSpinEditor length = gui.Ui(() => Get<RadSpinEditor>(blockForm, "spinEditorLen"));
            gui.Ui(() => length.Value = 20);
            object driverLength;
            CS7ADrvServer.Instance.GetPropertyValue(block.Handle, "Length", out driverLength);
            Assert.Equal(20, Convert.ToInt32(driverLength));
            // The end index is start plus length minus one. With the new block starting at 0, a
            // length of 20 gives 19.
            Assert.Equal("19", gui.Ui(() => Get<RadTextBox>(blockForm, "txtEndIdx").Text));

            // a TIA channel is symbolic: its form is the common channel form
            channelForm = Open<CICSFormChanCfg_Phys>(channel);
            // Open found the already docked channel form again by the channel's id.
            RadDropDownList commWay = gui.Ui(() => Get<RadDropDownList>(channelForm, "dropDownListCommWay"));
            // Items carry their ECommWay_t value in Tag. Choosing TCP_TIA makes the driver replace
            // the channel with a CICSDrvChannelSymb.
            gui.Ui(() => commWay.SelectedIndex = commWay.Items.IndexOf(commWay.Items.First(x => Convert.ToInt32(x.Tag) == (int)CICSDrvChannel.ECommWay_t.TCP_TIA)));
            // ChannelList[0] is read again on each poll because the channel object is replaced.
            // The earlier channel variable no longer holds the TIA channel.
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList[0]) is CICSDrvChannelSymb, what: "the TIA channel");
            CICSFormChanCfg_Common tiaForm = Open<CICSFormChanCfg_Common>(gui.Ui(() => Drv.ChannelList[0]));
            // An exact type check: a form derived from CICSFormChanCfg_Common would pass Open's
            // OfType match but not this assert.
            Assert.Equal(typeof(CICSFormChanCfg_Common), tiaForm.GetType());
            // No step of this test may raise a message box.
            Assert.Empty(Boxes());
        }

        /// <summary>
        /// Types a text into a text box that has the focus and presses Tab there, as the keyboard does.
        /// </summary>
        private void TypeAndTab(RadTextBox textBox, string text)
        {
            gui.Ui(() =>
            {
                // The box must hold the focus for the Tab below to leave it and raise its
                // Validating as the keyboard would.
                textBox.Focus();
                textBox.Text = text;
                Message tab = Message.Create(textBox.Handle, 0x0100, (IntPtr)Keys.Tab, IntPtr.Zero);   // WM_KEYDOWN
                // PreProcessMessage runs the key through the form's dialog-key handling, which
                // moves the focus to the next control.
                textBox.PreProcessMessage(ref tab);
            });
        }

        [Fact]
        public void ObjectEditors_RefusedNameThenValidName_ShowsDriverTextOnceAndRenames()
        {
            // A name the driver refuses: its text is shown once, the focus and the name stay; the
            // valid name typed next is taken.
            NewConfigurationWithDataBlock();
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            string before = gui.Ui(() => channel.Name);
            CICSFormChanCfg_Phys channelForm = Open<CICSFormChanCfg_Phys>(channel);
            RadTextBox name = gui.Ui(() => Get<RadTextBox>(channelForm, "txtChannelName"));
            // OK answers the error box that the refused name brings up.
            gui.NextAnswer = DialogResult.OK;
            TypeAndTab(name, "bad name");
            // The refused name is not taken: the channel keeps its old name, and the cancelled
            // Validating leaves the focus in the name box.
            Assert.Equal(before, gui.Ui(() => channel.Name));
            Assert.Same(name, gui.Ui(() => channelForm.ActiveControl));
            // The expected text is the main form's message for the channel's first property in
            // error. It must not be empty, so that the Contains check below means something.
            string expected = gui.Ui(() => gui.Form.GetICSDrvErrorMessage(channel.PropertiesWithErrors[0]));
            Assert.False(string.IsNullOrEmpty(expected));
            // Exactly one box holds the driver's text, so the refused name raised its message once
            // and not again while the focus stayed.
            Assert.Single(Boxes(), x => x.Contains(expected));

            TypeAndTab(name, "LINE1A");
            Assert.Equal("LINE1A", gui.Ui(() => channel.Name));
            gui.WaitFor(() => gui.Ui(() => Root.Nodes[0].Text) == "LINE1A", what: "the renamed tree node");
            // Still one box: the valid name typed next raised none.
            Assert.Single(Boxes());
        }

        [Fact]
        public void ObjectEditors_ListsShowTheirChildrenAsTheFormsOpen()
        {
            // the driver form the main form opens has a row per channel, the channel form one per device.
            NewConfigurationWithDataBlock();
            gui.Ui(() => Tree.SelectedNode = Root);
            // A second channel, so the driver form's list is compared over two rows.
            gui.Call("buttonElementRibbonActionChannelAdd_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => Drv.ChannelList.Count == 2), what: "a second channel");
            // Closing all docked forms makes Open create new forms, which fill their lists as they
            // open.
            gui.Call("CloseAllDockWindows");
            RadGridView channels = gui.Ui(() => Get<RadGridView>(Open<CICSFormDrvConfig>(Drv), "gridViewChannels"));
            // The names must match the driver's channels in the same order, row by row.
            Assert.Equal(gui.Ui(() => Drv.ChannelList.Select(x => x.Name).ToList()), gui.Ui(() => channels.ChildRows.Select(x => Convert.ToString(x.Cells["ChanName"].Value)).ToList()));
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            RadGridView devices = gui.Ui(() => Get<RadGridView>(Open<CICSFormChanCfg_Phys>(channel), "gridViewDevices"));
            Assert.Equal(gui.Ui(() => channel.DeviceList.Select(x => x.Name).ToList()), gui.Ui(() => devices.ChildRows.Select(x => Convert.ToString(x.Cells["DevName"].Value)).ToList()));
            // the device list's headers show the columns' own texts (not their groups' captions)
            DataGridView shown = gui.Ui(() => devices.Controls.OfType<DataGridView>().Single());
            // The inner DataGridView is what is drawn. Its visible header texts must equal the
            // visible columns' HeaderText, in the same order.
            Assert.Equal(gui.Ui(() => devices.Columns.Where(c => c.IsVisible).Select(c => c.HeaderText).ToList()), gui.Ui(() => shown.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText).ToList()));
            Assert.Empty(Boxes());
        }

        [Fact]
        public void ObjectEditors_RadioButtonClick_ChecksItAndReachesTheDriver()
        {
            // a click on "Offset element" checks it instead of "Offset byte" and sets the channel's offset in the driver.
            NewConfigurationWithDataBlock();
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            CICSFormChanCfg_Phys channelForm = Open<CICSFormChanCfg_Phys>(channel);
            RadRadioButton element = gui.Ui(() => Get<RadRadioButton>(channelForm, "radioButtonOffsetElement"));
            RadRadioButton bytes = gui.Ui(() => Get<RadRadioButton>(channelForm, "radioButtonOffsetByte"));
            // OnClick is protected, so it is reached through reflection, as a mouse click would
            // reach it.
            Invoke(element, "OnClick", EventArgs.Empty);
            Assert.True(gui.Ui(() => element.IsChecked));
            Assert.False(gui.Ui(() => bytes.IsChecked));
            object offset;
            CS7ADrvServer.Instance.GetPropertyValue(channel.Handle, "RegOffsetAsc", out offset);
            // The channel's RegOffsetAsc at the driver becomes "E" once the element offset is
            // chosen.
            Assert.Equal("E", offset);
        }

        [Fact]
        public void DeviceForm_BackupEnabledTicked_TellsTheFormAndItsPanelFollows()
        {
            // the value the check box writes (with notify) raises PropertyValueChanged; the backup panel follows at once.
            NewConfigurationWithDataBlock();
            CICSDrvDevice device = gui.Ui(() => Drv.ChannelList[0].DeviceList[0]);
            string changed = null;
            // Records the name of the last property the device reports as changed.
            device.PropertyValueChanged += (sender, e) => { changed = e.Property.Name; return true; };
            CICSFormDevCfg_Polled form = Open<CICSFormDevCfg_Polled>(device);
            RadCheckBox backup = gui.Ui(() => Get<RadCheckBox>(form, "cbBackupEnabled"));
            RadCollapsiblePanel panel = gui.Ui(() => Get<RadCollapsiblePanel>(form, "collapsiblePanelBackupDevice"));
            // A new device has backup off, so its backup panel starts disabled.
            Assert.False(gui.Ui(() => panel.Enabled));
            Invoke(backup, "OnClick", EventArgs.Empty);
            // The tick writes BackupEnabledNum with notification; that name is what reaches the
            // handler.
            Assert.Equal(nameof(CICSDrvDevice.BackupEnabledNum), changed);
            Assert.True(gui.Ui(() => panel.Enabled));
            // A second click unticks the box, and the panel is disabled again.
            Invoke(backup, "OnClick", EventArgs.Empty);
            Assert.False(gui.Ui(() => panel.Enabled));
        }

        [Fact]
        public void DeviceForm_OpenedAndClosed_LeavesTheConfigurationSaved()
        {
            // a device form's fields left as they are change nothing, so a saved configuration stays saved.
            NewConfigurationWithDataBlock();
            // A unique file name in the temp folder, so runs do not clash; the file is deleted at
            // the end.
            string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "S7ADIDW_Test_" + Guid.NewGuid().ToString("N") + ".S7A");
            gui.Ui(() => gui.Field<SaveFileDialog>("saveFileDialog").FileName = file);
            // Sets the dialog's file name and calls its FileOk handler directly, so the
            // configuration is saved without showing the dialog.
            gui.Call("saveFileDialog_FileOk", null, new CancelEventArgs());
            Assert.True(gui.Ui(() => Drv.FileSaved));
            CICSFormDevCfg_Polled form = Open<CICSFormDevCfg_Polled>(gui.Ui(() => Drv.ChannelList[0].DeviceList[0]));
            // Focuses the delay field and then closes every docked form, so the field is left
            // untouched. FileSaved must still be true afterwards.
            gui.Ui(() => Get<RadTextBox>(form, "txtPrimDelay").Focus());
            gui.Call("CloseAllDockWindows");
            Assert.True(gui.Ui(() => Drv.FileSaved));
            System.IO.File.Delete(file);
        }

        [Fact]
        public void DataBlockForm_RateFieldEnteredAndLeftWithoutTyping_Keeps200ms()
        {
            // the rate field shows 200 ms as 0 s (no decimal places); entered and left untyped, the rate stays.
            NewConfigurationWithDataBlock();
            CICSDrvDataBlockPolled block = gui.Ui(() => (CICSDrvDataBlockPolled)Drv.ChannelList[0].DeviceList[0].DataBlockList[0]);
            // Sets the primary rate to 200 ms through the block's own property check, which must
            // accept it.
            Assert.True(gui.Ui(() => block.ValidatePropertyValue(true, () => block.PrimaryPollTimeAsMilliseconds, 200u)));
            CICSFormDataBlockCfg_Phys form = Open<CICSFormDataBlockCfg_Phys>(block);
            RadSpinEditor rate = gui.Ui(() => Get<RadSpinEditor>(form, "spinEditorPrimRate"));
            gui.Ui(() => rate.Focus());
            // The rate editor shows 200 ms as 0 s, because it has no decimal places. Moving the
            // focus on to the dead band leaves the rate editor without typing, and the driver must
            // still hold 200 ms rather than 0.
            gui.Ui(() => Get<RadSpinEditor>(form, "spinEditorDeadBand").Focus());
            object driverRate;
            CS7ADrvServer.Instance.GetPropertyValue(block.Handle, "PrimaryPollTime", out driverRate);
            Assert.Equal(200, Convert.ToInt32(driverRate));
        }

        [Fact]
        public void DataBlockForm_StartIndexAndMemoryArea_TakenByTheDriver()
        {
            // the S7A block form hands a new start as the block's address text, which the driver takes as its start
            // index; a memory area chosen by name is taken; a start that would end the block past 65535 is refused.
            NewConfigurationWithDataBlock();
            CICSDrvDataBlockPhys block = gui.Ui(() => (CICSDrvDataBlockPhys)Drv.ChannelList[0].DeviceList[0].DataBlockList[0]);
            // DBNo 10 and a length of 40 bytes are the values the start-index checks below rely
            // on.
            Assert.True(gui.Ui(() => block.ValidatePropertyValue(true, () => block.DBNo, 10) && block.ValidatePropertyValue(true, () => block.Length, 40)));
            CICSFormDataBlockCfg_Phys form = Open<CICSFormDataBlockCfg_Phys>(block);
            Func<string, int> driver = name => { object value; CS7ADrvServer.Instance.GetPropertyValue(block.Handle, name, out value); return Convert.ToInt32(value); };
            RadSpinEditor start = gui.Ui(() => Get<RadSpinEditor>(form, "spinEditorStartIdx"));
            // A start of 10 with a length of 40 ends the block at 10 + 40 − 1 = 49. The driver and
            // the end-index box both show 49.
            gui.Ui(() => start.Value = 10);
            Assert.Equal(10, driver("StartIndex"));
            Assert.Equal(49, driver("EndIndex"));
            Assert.Equal("49", gui.Ui(() => Get<RadTextBox>(form, "txtEndIdx").Text));

            RadDropDownList area = gui.Ui(() => Get<RadDropDownList>(form, "dropDownListMemoryArea"));
            // The memory area is picked by its item text "M". The driver's MemArea then holds the
            // MA_M value.
            gui.Ui(() => area.SelectedIndex = area.Items.IndexOf(area.Items.First(x => x.Text == "M")));
            Assert.Equal((int)CICSDrvDataBlock.EMemArea_t.MA_M, driver("MemArea"));

            // A start of 65530 would end the block at 65530 + 40 − 1 = 65569, past 65535. The
            // driver refuses it with one box, and the editor and the driver both keep 10.
            gui.Ui(() => start.Value = 65530);
            Assert.Single(Boxes());
            Assert.Equal(10, gui.Ui(() => (int)start.Value));
            Assert.Equal(10, driver("StartIndex"));
        }

        [Fact]
        public void Statistics_RefreshEverySecond_ResetCounters_AccessCharts()
        {
            // the driver form's statistics panel follows the driver's counters; the ribbon resets them.
            NewConfigurationWithDataBlock();
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            // The counters are only polled while the panel is expanded, hence the expand before
            // each wait.
            gui.Ui(() => Get<RadCollapsiblePanel>(driverForm, "collapsiblePanelStatistics").Expand());
            // The counter is set directly at the driver (handle 0). The text box must pick it up
            // within five seconds.
            CS7ADrvServer.Instance.SetPropertyValue(0, "TotalWriteRequests", 7);
            RadTextBox total = gui.Ui(() => Get<RadTextBox>(driverForm, "txtStatWriteReqTotal"));
            gui.WaitFor(() => gui.Ui(() => total.Text) == "7", 5000, "the counter read within the refresh");
            // The ribbon's reset clears the counter at the driver too, as read back below, and the
            // box then shows 0.
            gui.Call("buttonElementRibbonActionCounterReset_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => total.Text) == "0", 5000, "the reset counter");
            object value;
            CS7ADrvServer.Instance.GetPropertyValue(0, "TotalWriteRequests", out value);
            Assert.Equal(0, Convert.ToInt32(value));

            // the channel, device and data block forms show their counters in their statistics panels
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            CICSDrvDevice device = gui.Ui(() => channel.DeviceList[0]);
            CICSDrvDataBlock block = gui.Ui(() => device.DataBlockList[0]);
            // Pre-incremented in the loop: the channel gets 12, the device 13, the block 14. A
            // form showing another object's counter therefore fails its wait.
            int counter = 11;
            foreach (CICSDrvObjectBase obj in new CICSDrvObjectBase[] { channel, device, block })
            {
                CS7ADrvServer.Instance.SetPropertyValue(obj.Handle, "MsgTransmitCount", ++counter);
                // Open with the base form type matches whichever form is docked for this object's
                // id.
                CBaseCfgForm form = Open<CBaseCfgForm>(obj);
                RadCollapsiblePanel panel = gui.Ui(() => Get<RadCollapsiblePanel>(form, "collapsiblePanelStatistics"));
                gui.Ui(() => panel.Expand());
                BaseStatUserControl stat = gui.Ui(() => panel.PanelContainer.Controls.OfType<BaseStatUserControl>().Single());
                RadTextBox requests = gui.Ui(() => Get<RadTextBox>(stat, "txtStatRequests"));
                gui.WaitFor(() => gui.Ui(() => requests.Text) == counter.ToString(), 5000, "the requests counter of " + obj.Name);
                // The requests box is visible, and the expanded panel is taller than the bottom of
                // the statistics control, so the control is not cut off.
                Assert.True(gui.Ui(() => requests.Visible && panel.Height > stat.Bottom));
            }

            // the data block's access-time chart has one bar per byte of the block
            CICSFormDataBlockCfg_Phys blockForm = Open<CICSFormDataBlockCfg_Phys>(block);
            gui.Ui(() => Get<RadCollapsiblePanel>(blockForm, "collapsiblePanelAccessCharts").Expand());
            BindingList<CAccessInfoObject> bars = gui.Ui(() => Get<BindingList<CAccessInfoObject>>(blockForm, "accessChart1SeriesAccessTime"));
            // The chart series is a private BindingList on the form. The wait is for it to hold
            // ten entries.
            gui.WaitFor(() => gui.Ui(() => bars.Count) == 10, 5000, "the access chart");
            Assert.True(gui.Ui(() => Get<RadChartView>(blockForm, "chartView1").Bottom <= Get<RadPanel>(blockForm, "pnlParentAccessCharts").Height), "the chart within its panel");

            // started from the ribbon, the data block's statistics show its set poll time (its primary rate)
            gui.NextAnswer = DialogResult.OK;
            // OK answers the warnings that starting the driver raises, such as the per-channel
            // licence warnings checked in the runtime test.
            gui.Call("toggleButtonElementRibbonActionDriverStart_Click", null, EventArgs.Empty);
            RadTextBox pollTimeSet = gui.Ui(() => Get<RadTextBox>(Get<RadCollapsiblePanel>(blockForm, "collapsiblePanelStatistics").PanelContainer.Controls.OfType<BaseStatUserControl>().Single(), "txtStatPollTimeSet"));
            // Both sides are read again on each poll. The set poll time must show the block's
            // PrimaryPollTime as text.
            gui.WaitFor(() => gui.Ui(() => pollTimeSet.Text) == gui.Ui(() => ((CICSDrvDataBlockPolled)block).PrimaryPollTime.ToString()), 5000, "the set poll time");
            // Stops the driver that this test started.
            gui.Call("toggleButtonElementRibbonActionDriverStop_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void Statistics_DriverFormFirstPage_ShowsTheDriversChannelCount()
        {
            // the driver form's first statistics page holds the driver's totals and performance,
            // filled by the statistics read.
            NewConfigurationWithDataBlock();
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            gui.Ui(() => Get<RadCollapsiblePanel>(driverForm, "collapsiblePanelStatistics").Expand());
            RadPageViewPage page = gui.Ui(() => Get<RadPageView>(driverForm, "pageViewStat").Pages[0]);
            // The channel-count box sits on the driver statistics user control, which is the only
            // one of its type on the first page.
            RadTextBox channels = gui.Ui(() => Get<RadTextBox>(page.Controls.OfType<UserControlDrvStat>().Single(), "txtStatNoOfChannels"));
            gui.WaitFor(() => gui.Ui(() => channels.Text) == gui.Ui(() => Drv.ChannelList.Count.ToString()), 5000, "the channel count");
            // The box's rectangle goes to screen coordinates and then into the page's, so every
            // nesting offset counts. Its bottom must lie within the page's client height.
            Assert.True(gui.Ui(() => page.RectangleToClient(channels.RectangleToScreen(channels.ClientRectangle)).Bottom <= page.ClientSize.Height), "the channel count within its page");
        }

        [Fact]
        public void DataBlockForm_GroupsAndFieldsOneBelowTheOther()
        {
            // the data-block form's common fields and groups lie one below the other, each
            // within its split panel, none covering another.
            NewConfigurationWithDataBlock();
            CICSFormDataBlockCfg_Phys form = Open<CICSFormDataBlockCfg_Phys>(gui.Ui(() => Drv.ChannelList[0].DeviceList[0].DataBlockList[0]));
            foreach (string name in new[] { "splitPanel1", "splitPanel2" })
            {
                SplitPanel panel = gui.Ui(() => Get<SplitPanel>(form, name));
                // Only the panel's direct, visible children are checked, so all Bounds share the
                // panel's coordinates.
                Control[] controls = gui.Ui(() => panel.Controls.Cast<Control>().Where(x => x.Visible).ToArray());
                foreach (Control control in controls)
                {
                    // Each control must end within its split panel's height.
                    Assert.True(gui.Ui(() => control.Bottom <= panel.Height), control.Name + " within " + name);
                    // Every pair is compared. The message names the control that was found
                    // overlapping.
                    Control covered = controls.FirstOrDefault(x => x != control && gui.Ui(() => x.Bounds.IntersectsWith(control.Bounds)));
                    Assert.True(covered == null, control.Name + " covers " + covered?.Name);
                }
            }
        }

        [Fact]
        public void DataBlockForm_InPreviewTabWhileAnotherTabIsSelected_ShowsFromItsTop()
        {
            // a channel in the preview tab, the driver tab selected, then a data block
            // previewed: the reused tab shows the whole form from its top, with its scroll bar.
            NewConfigurationWithDataBlock();
            // Starting with no docked forms means the preview tab below is created empty.
            gui.Call("CloseAllDockWindows");
            CICSDrvChannel channel = gui.Ui(() => Drv.ChannelList[0]);
            CICSDrvDataBlock block = gui.Ui(() => channel.DeviceList[0].DataBlockList[0]);
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            // True opens the channel in the preview tab.
            gui.Call("TreeViewNode_EditSelected", gui.Ui(() => Find(Tree.Nodes, channel.DrvObjectID.ToString())), true);
            RadDock dock = gui.Field<RadDock>("dock");
            // Selecting the driver's tab leaves the preview tab in the background.
            gui.Ui(() => dock.ActiveWindow = dock.DockWindows.First(w => w.Controls.Contains(driverForm)));
            // The data block is previewed while another tab is selected, so it reuses the hidden
            // preview tab.
            gui.Call("TreeViewNode_EditSelected", gui.Ui(() => Find(Tree.Nodes, block.DrvObjectID.ToString())), true);
            CICSFormDataBlockCfg_Phys form = null;
            gui.WaitFor(() => (form = gui.Ui(() => dock.DockWindows.SelectMany(w => w.Controls.OfType<CICSFormDataBlockCfg_Phys>()).FirstOrDefault())) != null, what: "the data block's form");
            RadSplitContainer split = gui.Ui(() => Get<RadSplitContainer>(form, "splitContainer"));
            SplitPanel upper = gui.Ui(() => Get<SplitPanel>(form, "splitPanel1"));
            // A split container at Top 0 means the form shows from its top, not scrolled down.
            Assert.Equal(0, gui.Ui(() => split.Top));
            // The upper panel must be taller than its lowest control.
            Assert.True(gui.Ui(() => upper.Height > upper.Controls.Cast<Control>().Max(x => x.Bottom)), "the upper panel holds its groups");
            // The split container is taller than the base panel, so the vertical scroll bar must
            // be needed and shown.
            Assert.True(gui.Ui(() => Get<RadVScrollBar>(form, "vScrollBar").Visible && split.Height > Get<RadPanel>(form, "pnlBase").Height), "the scroll bar");
        }

        [Fact]
        public void SymbolTable_EditCopyPasteDeleteWatchAndOwnTab()
        {
            // the driver form's symbol table creates symbols at the driver, validates addresses,
            // duplicates by copy and paste, deletes, watches values and opens in a tab of its own.
            NewConfigurationWithDataBlock();
            CICSDrvDevice device = gui.Ui(() => Drv.ChannelList[0].DeviceList[0]);
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            CUserControlDrvSymbols symbols = gui.Ui(() => Get<CUserControlDrvSymbols>(driverForm, "userControlDrvSymbols"));
            RadGridView grid = gui.Ui(() => Get<RadGridView>(symbols, "gridViewSymbols"));
            gui.Ui(() => Get<RadCollapsiblePanel>(driverForm, "collapsiblePanelSymbols").Expand());
            // Append adds a row at the table's end and creates the symbol at the driver, which
            // gives it a non-zero handle.
            int count = gui.Ui(() => symbols.SymbolTable.Count);
            Invoke(symbols, "ListAction_Append", null, EventArgs.Empty);
            Assert.Equal(count + 1, gui.Ui(() => symbols.SymbolTable.Count));
            Assert.NotEqual(0u, gui.Ui(() => symbols.SymbolTable[count].Handle));
            const int row = 0;
            // Edit answers true when the cell kept the typed value.
            Assert.True(Edit(grid, row, "SymbolName", "Temp1"));
            uint handle = gui.Ui(() => symbols.SymbolTable[row].Handle);
            object driverName;
            // The symbol's handle is a uint in the table and is cast to int for the driver's
            // property calls.
            CS7ADrvServer.Instance.GetPropertyValue((int)handle, "Name", out driverName);
            Assert.Equal("Temp1", driverName);
            // the device as its drop-down column chooses it
            Assert.True(Edit(grid, row, "DeviceName", device.Name));
            // The address is entered after the device is chosen, since the device name becomes its
            // prefix.
            Assert.True(Edit(grid, row, "PhysAddress", "DB1,2"));
            Assert.True(gui.Ui(() => symbols.SymbolTable[row].IsValid));
            // an address the driver refuses: its text is shown, the driver keeps the valid one
            gui.NextAnswer = DialogResult.OK;
            // The return value is not checked. The refusal is seen through the E_INVALIDARG text,
            // which may arrive later and so is polled.
            Edit(grid, row, "PhysAddress", "DB1,99");
            gui.WaitFor(() => Boxes().Any(x => x.Contains(gui.Form.GetICSDrvErrorMessage(CS7ADrvServer.E_INVALIDARG))), what: "the address error");
            object address;
            CS7ADrvServer.Instance.GetPropertyValue((int)handle, "FullAddress", out address);
            // The driver still holds the earlier address, prefixed with the device name and a
            // colon.
            Assert.Equal(device.Name + ":DB1,2", address);
            Assert.True(Edit(grid, row, "PhysAddress", "DB1,2"));
            Assert.True(gui.Ui(() => symbols.SymbolTable[row].IsValid));

            // copy, then paste at the selected row: a duplicate is inserted there, the clipboard empties
            gui.Ui(() => { grid.ClearSelection(); grid.Rows[row].IsSelected = true; grid.CurrentRow = grid.Rows[row]; });
            // The row is selected and also made current before copying.
            Invoke(symbols, "ListAction_Copy", null, EventArgs.Empty);
            count = gui.Ui(() => symbols.SymbolTable.Count);
            // The paste inserts the copy at the selected row: the new Temp2 takes the row's place
            // and Temp1 moves one down.
            Invoke(symbols, "ListAction_Paste", null, EventArgs.Empty);
            Assert.Equal(count + 1, gui.Ui(() => symbols.SymbolTable.Count));
            Assert.Equal("Temp2", gui.Ui(() => symbols.SymbolTable[row].SymbolName));
            Assert.Equal("Temp1", gui.Ui(() => symbols.SymbolTable[row + 1].SymbolName));
            // The clipboard is empty after the paste, so the second paste below adds no row.
            Assert.Empty(gui.Ui(() => Get<System.Collections.IList>(symbols, "symbolClipBoard").Cast<object>().ToList()));
            Invoke(symbols, "ListAction_Paste", null, EventArgs.Empty);
            Assert.Equal(count + 1, gui.Ui(() => symbols.SymbolTable.Count));

            // delete the duplicate
            gui.Ui(() => { grid.ClearSelection(); grid.Rows[row].IsSelected = true; });
            // Row 0 is the pasted Temp2, which is deleted here.
            Invoke(symbols, "ListAction_Delete", null, EventArgs.Empty);
            Assert.Equal(count, gui.Ui(() => symbols.SymbolTable.Count));
            Assert.DoesNotContain(gui.Ui(() => symbols.SymbolTable.Select(x => x.SymbolName).ToList()), x => x == "Temp2");

            // drag reorder: the first row dropped on the lower half of the last row goes behind it,
            // in the grid and at the driver
            Invoke(symbols, "ListAction_Append", null, EventArgs.Empty);
            // With two more rows appended, the drag moves the first row past several others.
            Invoke(symbols, "ListAction_Append", null, EventArgs.Empty);
            List<CSymbolGridItemPhys> order = gui.Ui(() => symbols.SymbolTable.ToList());
            // Dropping on the lower half of the last row puts the first row behind it. The
            // expected order below moves entry 0 to the end.
            Drag(grid, row, order.Count - 1, true);
            order.Add(order[row]);
            order.RemoveAt(row);
            Assert.Equal(order, gui.Ui(() => grid.ChildRows.Select(r => r.DataBoundItem).ToList()));
            // The moved row becomes the current row, at the last index.
            Assert.Equal(order.Count - 1, gui.Ui(() => grid.CurrentRow.Index));
            int[] handles; string[] names, kinds;
            CS7ADrvServer.Instance.GetObjectList(gui.Ui(() => Drv.Handle), EDrvObjType.Symbol, out handles, out names, out kinds);
            // The driver's symbol list must follow the grid's new order, compared by handle.
            Assert.Equal(gui.Ui(() => order.Select(x => (int)x.Handle).ToList()), handles);

            // live watch: the value at the symbol's address while the driver reads its block
            CS7ADrvServer.Instance.StartDriver();
            // ParseAddress splits the symbol's full address. The data block number and byte index
            // it gives locate where SetMemoryValue puts 42.
            int db, index, bit, type, id;
            CS7ADrvServer.Instance.ParseAddress(device.Name + ":DB1,2", out db, out index, out bit, out type, out id);
            CS7ADrvServer.Instance.SetMemoryValue(db, index, 42);
            // The watch timer is started directly; the value is polled for up to five seconds.
            gui.Ui(() => Get<Timer>(symbols, "timerWatch").Start());
            gui.WaitFor(() => Convert.ToString(gui.Ui(() => symbols.SymbolTable.First(x => x.SymbolName == "Temp1").CurrentValue)) == "42", 5000, "the watched value");
            CS7ADrvServer.Instance.StopDriver();

            // loaded again from the driver (as after opening a file), the symbol's address stays valid
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            // InitializeData loads the table again from the driver, as after opening a file. The
            // symbol must stay valid and raise no box.
            gui.Ui(() => driverForm.InitializeData(Drv, Root));
            Assert.True(gui.Ui(() => symbols.SymbolTable.First(x => x.SymbolName == "Temp1").IsValid));
            Assert.Empty(Boxes());

            // the table in a tab of its own
            Invoke(driverForm, "btnSymbolDocWindow_Click", null, EventArgs.Empty);
            // The button docks the table as a form of its own.
            RadDock dock = gui.Field<RadDock>("dock");
            CFormDrvSymbols own = gui.Ui(() => dock.DockWindows.SelectMany(w => w.Controls.OfType<CFormDrvSymbols>()).Single());
            RadGridView ownGrid = gui.Ui(() => Get<CUserControlDrvSymbols>(own, "userControlDrvSymbols").gridViewSymbols);
            // The own tab's rows are the same symbol objects, in the same order, as the driver
            // form's table.
            Assert.Equal(gui.Ui(() => symbols.SymbolTable.Cast<object>().ToList()), gui.Ui(() => ownGrid.ChildRows.Select(r => r.DataBoundItem).ToList()));
            // The own tab shows more columns than the table inside the driver form.
            Assert.True(gui.Ui(() => ownGrid.Columns.Count(c => c.IsVisible)) > gui.Ui(() => grid.Columns.Count(c => c.IsVisible)));
            // its symbol names are shown at least as wide as the name column's minimum
            DataGridView shown = gui.Ui(() => ownGrid.Controls.OfType<DataGridView>().Single());
            // The drawn name column must be at least as wide as the column's MinWidth.
            Assert.True(gui.Ui(() => shown.Columns["SymbolNameColumn"].Width) >= gui.Ui(() => ownGrid.Columns["SymbolNameColumn"].MinWidth));
        }

        [Fact]
        public void SymbolTable_DuplicateAndOwnTabDragOfAnAddresslessSymbol_RaiseNoError()
        {
            // a symbol appended from the table has the driver's name and no address yet; its duplicate is accepted
            NewConfigurationWithDataBlock();
            // The symbols panel is not expanded in this test, so the driver form's table stays
            // folded.
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            CUserControlDrvSymbols symbols = gui.Ui(() => Get<CUserControlDrvSymbols>(driverForm, "userControlDrvSymbols"));
            RadGridView grid = gui.Ui(() => Get<RadGridView>(symbols, "gridViewSymbols"));
            Invoke(symbols, "ListAction_Append", null, EventArgs.Empty);
            // The appended row is the last one, and it has no address yet.
            int row = gui.Ui(() => symbols.SymbolTable.Count) - 1;
            gui.Ui(() => { grid.ClearSelection(); grid.Rows[row].IsSelected = true; grid.CurrentRow = grid.Rows[row]; });
            // Duplicating adds one row. The duplicate of an addressless symbol must raise no box.
            Invoke(symbols, "ListAction_Duplicate", null, EventArgs.Empty);
            Assert.Equal(row + 2, gui.Ui(() => symbols.SymbolTable.Count));
            Assert.Empty(Boxes());
            // dragged in the table's own tab (the driver form's table still folded) onto the last row's lower half: grid and driver keep one order
            Invoke(driverForm, "btnSymbolDocWindow_Click", null, EventArgs.Empty);
            // Reaches the own tab's grid through its CUserControlDrvSymbols.
            RadGridView ownGrid = gui.Ui(() => gui.Field<RadDock>("dock").DockWindows.SelectMany(w => w.Controls.OfType<CFormDrvSymbols>()).Single().Controls.OfType<CUserControlDrvSymbols>().Single().gridViewSymbols);
            // After the duplicate there are row + 2 rows, so row + 1 is the last one.
            Drag(ownGrid, 0, row + 1, true);
            int[] handles; string[] names, kinds;
            CS7ADrvServer.Instance.GetObjectList(gui.Ui(() => Drv.Handle), EDrvObjType.Symbol, out handles, out names, out kinds);
            // The driver's symbol order must equal the own grid's order, compared by handle.
            Assert.Equal(gui.Ui(() => ownGrid.ChildRows.Select(r => (int)((CSymbolGridItemPhys)r.DataBoundItem).Handle).ToList()), handles);
            Assert.Empty(Boxes());
        }

        [Fact]
        public void SymbolTable_DeviceRenamed_OnlyTheDevicePartOfItsAddressesChanges()
        {
            NewConfigurationWithDataBlock();
            CICSDrvDevice device = gui.Ui(() => Drv.ChannelList[0].DeviceList[0]);
            CICSFormDevCfg_Polled deviceForm = Open<CICSFormDevCfg_Polled>(device);
            // The device is named "DB1" on purpose. Its name matches the address's block part, so
            // renaming must not touch the "DB1" after the colon.
            Assert.False(Type(deviceForm, "txtDeviceName", "txtDeviceName_Validating", "DB1"));
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            CUserControlDrvSymbols symbols = gui.Ui(() => Get<CUserControlDrvSymbols>(driverForm, "userControlDrvSymbols"));
            RadGridView grid = gui.Ui(() => Get<RadGridView>(symbols, "gridViewSymbols"));
            gui.Ui(() => Get<RadCollapsiblePanel>(driverForm, "collapsiblePanelSymbols").Expand());
            Assert.True(Edit(grid, 0, "DeviceName", "DB1"));
            Assert.True(Edit(grid, 0, "PhysAddress", "DB1,2"));
            string symbol = gui.Ui(() => symbols.SymbolTable[0].SymbolName);
            // Reloading the table makes it hold the symbol with the device's address.
            gui.Ui(() => driverForm.InitializeData(Drv, Root));

            // Open finds the already docked device form, so deviceForm still refers to it.
            Open<CICSFormDevCfg_Polled>(device);
            Assert.False(Type(deviceForm, "txtDeviceName", "txtDeviceName_Validating", "PLC1"));

            // Only the device prefix changes: "DB1:DB1,2" becomes "PLC1:DB1,2", not "PLC1:PLC1,2".
            Assert.Equal("PLC1:DB1,2", gui.Ui(() => symbols.SymbolTable.First(x => x.SymbolName == symbol).FullAddress));
        }

        [Fact]
        public void SymbolTable_CutThenDragThenPaste_PutsTheCutSymbolBack()
        {
            NewConfigurationWithDataBlock();
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            CUserControlDrvSymbols symbols = gui.Ui(() => Get<CUserControlDrvSymbols>(driverForm, "userControlDrvSymbols"));
            RadGridView grid = gui.Ui(() => Get<RadGridView>(symbols, "gridViewSymbols"));
            gui.Ui(() => Get<RadCollapsiblePanel>(driverForm, "collapsiblePanelSymbols").Expand());
            Invoke(symbols, "ListAction_Append", null, EventArgs.Empty);
            Invoke(symbols, "ListAction_Append", null, EventArgs.Empty);
            int count = gui.Ui(() => symbols.SymbolTable.Count);
            string cut = gui.Ui(() => symbols.SymbolTable[0].SymbolName);
            gui.Ui(() => { grid.ClearSelection(); grid.Rows[0].IsSelected = true; });
            Invoke(symbols, "ListAction_Cut", null, EventArgs.Empty);

            // The drag happens while the cut symbol is waiting on the clipboard.
            Drag(grid, 0, count - 2, true);
            gui.Ui(() => { grid.ClearSelection(); grid.Rows[0].IsSelected = true; });
            // The paste goes to the selected row 0.
            Invoke(symbols, "ListAction_Paste", null, EventArgs.Empty);

            // The cut symbol is back at the top.
            Assert.Equal(cut, gui.Ui(() => symbols.SymbolTable[0].SymbolName));
            // Names are still distinct and there are as many as before the cut, so no row was lost
            // or doubled along the way.
            Assert.Equal(count, gui.Ui(() => symbols.SymbolTable.Select(x => x.SymbolName).Distinct().Count()));
        }

        [Fact]
        public void SymbolTable_PopupEditors_SignalConditioningArrayAndStringOptionsReachTheDriver()
        {
            // the popup on a symbol's signal conditioning cell edits its EGU range, the ones on
            // its data type cell an array's highest index and a string's length; each value goes
            // to the driver.
            NewConfigurationWithDataBlock();
            // The device whose name the symbol's device cell is given.
            CICSDrvDevice device = gui.Ui(() => Drv.ChannelList[0].DeviceList[0]);
            CICSFormDrvConfig driverForm = Open<CICSFormDrvConfig>(Drv);
            // in the table's own tab, which shows every column
            Invoke(driverForm, "btnSymbolDocWindow_Click", null, EventArgs.Empty);
            CFormDrvSymbols own = gui.Ui(() => gui.Field<RadDock>("dock").DockWindows.SelectMany(w => w.Controls.OfType<CFormDrvSymbols>()).Single());
            CUserControlDrvSymbols symbols = gui.Ui(() => Get<CUserControlDrvSymbols>(own, "userControlDrvSymbols"));
            RadGridView grid = gui.Ui(() => symbols.gridViewSymbols);
            CFormPopUpEditors popups = gui.Ui(() => Get<CFormPopUpEditors>(symbols, "popUpEditors"));
            // Counts the symbol objects the driver holds, to check that the appended row reaches
            // it once.
            Func<int> driverSymbols = () => { int[] handles; string[] names, kinds; CS7ADrvServer.Instance.GetObjectList(gui.Ui(() => Drv.Handle), EDrvObjType.Symbol, out handles, out names, out kinds); return handles.Length; };
            int before = driverSymbols();
            Invoke(symbols, "ListAction_Append", null, EventArgs.Empty);
            int row = gui.Ui(() => symbols.SymbolTable.Count) - 1;
            // The grid may show the new row later than the table has it, so the row is polled for.
            gui.WaitFor(() => gui.Ui(() => grid.Rows.Count) == row + 1, what: "the appended row");
            Assert.True(Edit(grid, row, "SymbolName", "Level"));
            // the driver form shows the same table: the new row reaches the driver once
            Assert.Equal(before + 1, driverSymbols());
            // The table itself holds exactly one new row too.
            Assert.Equal(row + 1, gui.Ui(() => symbols.SymbolTable.Count));
            Assert.True(Edit(grid, row, "DeviceName", device.Name));
            Assert.True(Edit(grid, row, "PhysAddress", "DB1,2"));
            Assert.True(Edit(grid, row, "DataTypeString", "INT"));
            Assert.True(Edit(grid, row, "SignalCondName", "LIN"));
            int handle = gui.Ui(() => (int)symbols.SymbolTable[row].Handle);

            Func<string, object> driverValue = name => { object value; CS7ADrvServer.Instance.GetPropertyValue(handle, name, out value); return value; };
            // Makes the cell current, begins editing and opens the editor's popup. It returns the
            // popup's single Panel, which Assert.Same compares with each container to tell which
            // popup the cell chose.
            Func<string, Panel> popupOn = column => gui.Ui(() =>
            {
                grid.CurrentRow = grid.Rows[row];
                grid.CurrentColumn = grid.Columns[column];
                grid.BeginEdit();
                popups.PopupEditor.PopupEditorElement.ShowPopup();
                return popups.PopupEditor.PopupEditorElement.PopupForm.Controls.OfType<Panel>().Single();
            });
            // The popup is closed before EndEdit, which commits the value that the driver reads
            // back.
            Action close = () => gui.Ui(() => { popups.PopupEditor.PopupEditorElement.ClosePopup(); grid.EndEdit(); });

            Assert.Same(gui.Ui(() => popups.popupContainerSignalCondId_RawAndEgu.PanelContainer), popupOn("SignalCondName"));
            gui.Ui(() => popups.spinEditorId_RawAndEgu_EguMax.Value = 100);
            close();
            // The EGU maximum of 100 reaches the driver.
            Assert.Equal(100.0, Convert.ToDouble(driverValue("EGUMax")));

            // ARRAY makes the symbol an array whose popup sets its highest index; one the driver
            // refuses shows its text and the index stays
            Edit(grid, row, "DataTypeString", "ARRAY");
            // The data type cell now opens the array popup.
            Assert.Same(gui.Ui(() => popups.popupContainerArrayType.PanelContainer), popupOn("DataTypeString"));
            gui.Ui(() => popups.spinEditorArrayPopupMaxIndex.Value = 9);
            gui.NextAnswer = DialogResult.OK;
            // 70000 is refused with DISP_E_OVERFLOW. The box is polled for, and the highest index
            // stays 9.
            gui.Ui(() => popups.spinEditorArrayPopupMaxIndex.Value = 70000);
            gui.WaitFor(() => Boxes().Any(x => x.Contains(gui.Form.GetICSDrvErrorMessage(CS7ADrvServer.DISP_E_OVERFLOW))), what: "the size error");
            Assert.Equal(9m, gui.Ui(() => popups.spinEditorArrayPopupMaxIndex.Value));
            close();
            // The highest index 9 gives an array of 9 + 1 = 10 elements, shown as "ARRAY [0..9] OF
            // INT".
            Assert.Equal(10u, Convert.ToUInt32(driverValue("ArraySize")));
            Assert.Equal("ARRAY [0..9] OF INT", gui.Ui(() => symbols.SymbolTable[row].DataTypeString));

            // a string symbol's popup shows its own options, not the last popup's
            Assert.True(Edit(grid, row, "EguTypeStr", "String"));
            // The EGU type is set to String first, and the STRING data type is chosen after it.
            Assert.True(Edit(grid, row, "DataTypeString", "STRING"));
            // The string options container must come up, not the array popup that was shown last.
            Assert.Same(gui.Ui(() => popups.popupContainerStringOptions.PanelContainer), popupOn("DataTypeString"));
            gui.Ui(() => popups.spinEditorStringOptionPopupStringLen.Value = 20);
            close();
            // The string length of 20 reaches the driver.
            Assert.Equal(20u, Convert.ToUInt32(driverValue("StringLen")));
            // Closes the own tab this test opened.
            gui.Ui(() => gui.Field<RadDock>("dock").DockWindows.First(w => w.Controls.Contains(own)).Close());
        }

        /// <summary>
        /// Edits a cell as a user does (begin edit, type, end edit); answers whether the value stayed.
        /// </summary>
        private bool Edit(RadGridView grid, int row, string column, object value)
        {
            // Begins editing, sets the active editor's value and ends the edit to commit it. The
            // check compares text, so an int 10 and the text "10" count as equal. A refused value
            // leaves another value in the cell and gives false.
            return gui.Ui(() =>
            {
                grid.CurrentRow = grid.Rows[row];
                grid.CurrentColumn = grid.Columns[column];
                grid.BeginEdit();
                grid.ActiveEditor.Value = value;
                grid.EndEdit();
                return Equals(Convert.ToString(grid.Rows[row].Cells[column].Value), Convert.ToString(value));
            });
        }

        /// <summary>
        /// Drags a row onto another as the grid's drag service does once WinForms carries the drag:
        /// a mouse down on the row starts it, the row under the mouse is the hit target.
        /// </summary>
        private void Drag(RadGridView grid, int from, int to, bool lowerHalf)
        {
            // Everything runs inside gui.Ui. The private row elements are taken by reflection, and
            // the drag source is set as a mouse down on the row would set it.
            gui.Ui(() =>
            {
                const BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
                grid.ClearSelection();
                grid.Rows[from].IsSelected = true;
                RadDragDropService service = grid.GridViewElement.GetService<RadDragDropService>();
                GridRowElement source = (GridRowElement)typeof(RadGridView).GetMethod("RowElementAt", any).Invoke(grid, new object[] { from });
                GridRowElement target = (GridRowElement)typeof(RadGridView).GetMethod("RowElementAt", any).Invoke(grid, new object[] { to });
                typeof(RadDragDropService).GetProperty("DragInstance").SetValue(service, source);
                // DragOver must accept the target row before the drop.
                Assert.True((bool)typeof(RadDragDropService).GetMethod("DragOver", any).Invoke(service, new object[] { target }));
                // The drop point is 5 pixels in from the left edge. It is 2 pixels from the bottom
                // for the lower half, or 2 from the top otherwise.
                typeof(RadDragDropService).GetMethod("Drop", any).Invoke(service, new object[] { target, new System.Drawing.Point(5, lowerHalf ? target.Size.Height - 2 : 2) });
                // Ends the drag service's session after the drop.
                service.Stop(true);
            });
        }

        [Fact]
        public void DriverRuntime_StartWarnsPerUnlicensedChannel_StopAndStatus()
        {
            // start from the ribbon: one warning per unlicensed channel, the driver runs anyway;
            // the status timer shows it; stop from the ribbon.
            NewConfigurationWithDataBlock();
            // A second channel, so two licence warnings are expected.
            gui.Ui(() => Tree.SelectedNode = Root);
            gui.Call("buttonElementRibbonActionChannelAdd_Click", null, EventArgs.Empty);
            gui.WaitFor(() => gui.Ui(() => Root.Nodes.Count == 2), what: "a second channel");
            // Clears the boxes from setup, so only those raised by the start are counted.
            lock (gui.MessageBoxTexts) gui.MessageBoxTexts.Clear();
            // OK answers each warning. The driver starts anyway, and DriverStarted is read right
            // after the call.
            gui.NextAnswer = DialogResult.OK;
            gui.Call("toggleButtonElementRibbonActionDriverStart_Click", null, EventArgs.Empty);
            Assert.True(DriverStarted());
            foreach (CICSDrvChannel channel in gui.Ui(() => Drv.ChannelList.ToList()))
            {
                string warning = string.Format(LanbeVio.Properties.Strings.NoApprLicExtHTML, channel.Name);
                // Each warning ends with the formatted text naming its channel, so EndsWith
                // matches even with other text in front. The wait message lists the boxes seen.
                gui.WaitFor(() => Boxes().Count(x => x.EndsWith(warning)) == 1, what: "the warning for " + channel.Name + " in: " + string.Join(" / ", Boxes()));
            }
            // Exactly one box per channel, with nothing else raised.
            Assert.Equal(2, Boxes().Length);
            RadToggleButtonElement start = gui.Field<RadToggleButtonElement>("toggleButtonElementRibbonActionDriverStart");
            // The toggle's state follows the status timer, so it is polled.
            gui.WaitFor(() => gui.Ui(() => start.ToggleState == Telerik.WinControls.Enumerations.ToggleState.On), what: "the started state");
            gui.Call("toggleButtonElementRibbonActionDriverStop_Click", null, EventArgs.Empty);
            Assert.False(DriverStarted());
            gui.WaitFor(() => gui.Ui(() => start.ToggleState == Telerik.WinControls.Enumerations.ToggleState.Off), what: "the stopped state");
        }

        [Fact]
        public void DriverRuntime_DriverWentAway_OffersReconnectAndReconnects()
        {
            // the driver process ends; the status timer sees RPC_S_SERVER_UNAVAILABLE, asks, and
            // on Yes connects to the new driver and loads its tree again.
            NewConfigurationWithDataBlock();
            // Keeps the running driver instance, to check below that a new one replaces it.
            CS7ADrvServer old = CS7ADrvServer.Instance;
            // Yes answers the reconnect question.
            gui.NextAnswer = DialogResult.Yes;
            string question = string.Format(LanbeVio.Properties.Strings.BackgroundReconnectQuestion, CICSDrv.DrvAcronym);
            // Ends the driver process. The status timer then finds the driver gone.
            old.Exit();
            // Waits up to 30 seconds for the question naming the driver's acronym.
            gui.WaitFor(() => Boxes().Contains(question), 30000, "the reconnect question");
            // Drv is read again on each poll. Reconnecting loads the tree again, which then holds
            // one top node.
            gui.WaitFor(() => gui.Ui(() => Drv != null && Drv.IsConnected && Drv.Last_COM_HResult == 0 && Tree.Nodes.Count == 1), 30000, "the reconnected driver");
            Assert.NotSame(old, CS7ADrvServer.Instance);
            // The ribbon's connection button must show the "Connected" text again.
            gui.WaitFor(() => gui.Ui(() => gui.Field<RadButtonElement>("buttonElementRibbonActionDriverConnected").Text) == LanbeVio.Properties.Strings.Connected, what: "the connected state");
        }
    }
}
