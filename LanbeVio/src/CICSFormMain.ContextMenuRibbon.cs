/*
 * Runs the main form's document docking, object-tree context menu, ribbon buttons and options
 * panel. Tree nodes are handled by level: 0 is the root, 1 a channel, 2 a device and 3 a data
 * block, and a node's Tag is converted to a UInt32 object id before it is passed to the add,
 * insert, duplicate and delete helpers. The generic ribbon action buttons only forward to
 * delegates held in ActiveRibbonContext. Opening a data block's configuration creates a docked
 * document window, or reuses one found by the data block's name. The options buttons swap a single
 * options panel into the right-hand scrollable panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;

using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.Primitives;

using ICSDrvClassLibrary;
using ICSErrorLogger;
using ICSForms;
using LanbeVio.Properties;
using System.Security.Policy;
using Microsoft.Win32;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using System.Linq;
using GalvaVan.Utilities.UI;
using GalvaVan.Utilities;
using System.ServiceProcess;
using OPCUAClassLibrary;
using ICSOPCUAClassLibrary;

namespace LanbeVio
{
	public partial class CICSFormMain : RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
	{
		#region private functions

		#region toolstrip tree view functions
		/// #################################################################################################################
		/// <summary>
		/// show config props
		/// </summary>	
		private void ShowDataBlockConfigProps(RadTreeNode node, CICSDrvDataBlock dataBlock, bool preview)
		{
			// A data block gets at most one document window, found by its Name. If one exists it
			// is only selected. Otherwise a window and a configuration form are built, the form is
			// initialised with the block's id and tree node, and its change events are wired to
			// this form. Any exception is logged to the log viewer and not rethrown.
			try
			{
				#region build document window
				// The cast of a null result stays null, so a null dockWindowTemp means no window
				// exists yet for this data block.
				DockWindow dockWindowTemp = (DockWindow)
				                            dock.DockWindows.FirstOrDefault(X => X.Name == dataBlock.Name);

				DockWindow dockWindowPreview=null;
				// The preview window returned here is later passed both to BuildNewDockWindow and
				// to CheckIfPreviewFormCanBeReused.
				CheckPreviewedDockWindow(dockWindowTemp, preview, out dockWindowPreview);

				if (dockWindowTemp == null)
				{
					#region build new document window
					DocumentWindow dockWindow = null;
					CBaseCfgForm dataBlockConfigTemp = null;

					BuildNewDockWindow(dataBlock, preview, dockWindowPreview,
					                   out dockWindow, out dataBlockConfigTemp);

					// dock_DockWindowAdded clears IsPreview on every added window, so the
					// requested preview state is set explicitly here, after the window has been
					// built.
					dockWindow.TabStripItem.IsPreview = preview;
					dockWindow.Image = IconsFormMain.DataBlock_16x16;

					#endregion
					#region instantiate UserControl

					CBaseCfgForm dataBlockConfig = null;
					// The form type depends on the data block's channel, and a null result means
					// that channel's communication way has no form; the else branch then reports
					// this as an error.
					BuildNewDataBlockForm(dataBlock.Device.Channel, out dataBlockConfig);

					if (dataBlockConfig != null)
					{
						#region controls which need a MessageBox while initializing will show the Box in main thread

						string captionMessageBox;
						string textMessageBox;
						bool eventstarted = false;

						// A form that needs a wait message while it initialises supplies a caption
						// and text. The box is shown only when both are non-empty.
						dataBlockConfig.GetWaitMessageBoxCaptionAndMessageText(out captionMessageBox, out textMessageBox);

						if ((!string.IsNullOrEmpty(captionMessageBox)) && (!string.IsNullOrEmpty((textMessageBox))))
						{
							DisplayWaitMessageBox(CLogViewerServer.EDisplayActions.displayWaitMsg,
							                      captionMessageBox, textMessageBox);
							// This flag makes sure the wait box is cleared later with the same
							// caption, and only if it was actually shown.
							eventstarted = true;
						}

						#endregion

						// This call may replace dataBlockConfig through ref. When it returns true
						// the control is already inside the window, so adding it again is skipped.
						bool ControlExsists = CheckIfPreviewFormCanBeReused(preview, dockWindow, dockWindowPreview, ref dataBlockConfig, dataBlockConfigTemp);


						if (!ControlExsists)
						{
							dockWindow.Controls.Add(dataBlockConfig);
						}

						// Initialize runs after the control has been placed in the window, and it
						// gets the driver object id narrowed to UInt32 together with the tree node
						// that was clicked.
						dataBlockConfig.Initialize((UInt32)dataBlock.DrvObjectID, node);

						// Storing the form in the data block's Tag gives other code a way to reach
						// the open form from the driver object.
						dataBlock.Tag = dataBlockConfig;

						// The handlers are attached only when a new form is created. Reselecting
						// an existing window does not attach them again.
						dataBlockConfig.ObjectNameChanged += new CBaseCfgForm.ObjectNameChangedEventHandler(Object_NameChanged);
						dataBlockConfig.ObjectEnableStateChanged += new CBaseCfgForm.ObjectEnableStateChangedEventHandler(Object_EnableStateChanged);
						dataBlockConfig.StatisticPanelDisplayStateChanged += new CBaseCfgForm.StatisticPanelDisplayStateChangedEventHandler(StatisticsPanelDisplayStateChanged);

						dataBlockConfig.Show();
						dockWindow.BringToFront();

						if (eventstarted)
						{
							DisplayWaitMessageBox(CLogViewerServer.EDisplayActions.clearWaitMsg,
							                      captionMessageBox, "");
						}
					}
					else
					{
						// The message names the channel and the driver acronym, and no window
						// content is added.
						RadMessageBox.Show(this, string.Format(Strings.CommWayNotSupported,
						                                       dataBlock.Device.Channel.Name,
						                                       CICSDrv.DrvAcronym),
						                   "",
						                   MessageBoxButtons.OK, RadMessageIcon.Error,
						                   MessageBoxDefaultButton.Button1);
					}

					#endregion
				}
				else
				{
					CFormDataBlockCfg_Common df = dataBlock.Tag as CFormDataBlockCfg_Common;
					// An existing window is only brought to the front, and its form is not
					// initialised again.
					dockWindowTemp.Select();
				}

				#endregion
			}
			catch (Exception x)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), x);
			}
		}

		/// <summary>
		/// Every window added to the dock starts as a normal (non-preview) tab. Callers that want a
		/// preview tab set the flag again afterwards.
		/// </summary>
		private void dock_DockWindowAdded(object sender, DockWindowEventArgs e)
		{
			e.DockWindow.TabStripItem.IsPreview = false;
		}


		/// <summary>
		/// The driver configuration window cannot be closed: a closing event for it, or one with no
		/// window, is cancelled. For any other window the first hosted control is removed. If that
		/// control is a RadForm it is closed first, while this form's AutoValidate is disabled.
		/// </summary>
		private void dock_DockWindowClosing(object sender, DockWindowCancelEventArgs e)
		{
			try
			{
				if ((e.NewWindow != null) && (e.NewWindow.Name != Strings.DockWindowNameDriverConfig))
				{
					if (e.NewWindow.Controls.Count > 0)
					{
						Control c = e.NewWindow.Controls[0];

						if (c != null)
						{
							if (c is RadForm)
							{
								// The current AutoValidate value is pushed on ourStack and popped
								// back after the Close call, so closing the hosted form runs
								// without this form's automatic validation and the previous mode
								// is restored.
								ourStack.Push(this.AutoValidate);
								this.AutoValidate = AutoValidate.Disable;
								(c as RadForm).Close();
								this.AutoValidate = (AutoValidate) ourStack.Pop();
							}

							// The control is taken out of the window whether or not it was a
							// RadForm.
							e.NewWindow.Controls.Remove(c);
						}
					}
				}
				else
				{
					e.Cancel = true;
				}
			}
			catch (Exception x)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), x);
			}
		}

		/// <summary>
		/// Keeps the tree selection in step with the active tab, using the tab's text as a tree
		/// path. The driver configuration tab maps to the root node's name.
		/// </summary>
		private void dock_ActiveWindowChanged(object sender, DockWindowEventArgs e)
		{
			string path = e.DockWindow.TabStripItem.Text;

			if (path == Strings.DockWindowNameDriverConfig)
			{
				path = treeViewRootNodeName;
			}

			RadTreeNode node = treeViewObjects.Find(path);

			// If no node matches the path, the tree selection is left as it is. The statistics
			// panel update below still runs.
			if (node!=null)
			{
				if (treeViewObjects.SelectedNode != null)
				{
					// The old node is deselected explicitly before the new one is set, so that
					// only one node stays marked as selected.
					treeViewObjects.SelectedNode.Selected = false;
				}
				treeViewObjects.SelectedNode = node;
			}
			this.StatisticsPanelDisplayStateChanged(sender, new EventArgs());
		}

		/// <summary>
		/// Only the context menus of document tabs are changed. Tool windows and other menu types
		/// keep their default menus.
		/// </summary>
		private void dockWindowContextMenuService_ContextMenuDisplaying(object sender, ContextMenuDisplayingEventArgs e)
		{
			if (e.MenuType == ContextMenuType.DockWindow &&
			    e.DockWindow.DockTabStrip is DocumentTabStrip)
			{
				// Three items starting at index 3 are removed, which is indexes 3, 4 and 5. With
				// eight items, for example, the items left are 0, 1, 2, 6 and 7. Menus with fewer
				// than six items are left whole.
				if (e.MenuItems.Count >= 6)
				{
					e.MenuItems.RemoveRange(3, 3);
				}

				for (int i = 0; i < e.MenuItems.Count; i++)
				{
					var item = e.MenuItems[i];

					// Every remaining item is enabled first. Only the close item of the driver
					// configuration window is then disabled again.
					item.Enabled = true;

					switch (item.Name)
					{
						case "CloseWindow":
							item.Text = Strings.DockWindowMenuItemClose;

							if (e.DockWindow.Name == Strings.DockWindowNameDriverConfig)
							{ item.Enabled = false; }
							break;
						case "CloseAllButThis":
							item.Text = Strings.DockWindowMenuItemCloseAllButThis;
							break;
						case "CloseAll":
							item.Text = Strings.DockWindowMenuItemCloseAll;
							break;
					}
				}
			}
		}

		/// <summary>
		/// With enable true, each of the six action buttons is enabled only if
		/// objectTreeRibbonActionDelegates holds a handler for it. With false, all six are disabled
		/// and the three add buttons are collapsed. A later call with true does not make the add
		/// buttons visible again.
		/// </summary>
		private void EnableObjectTreeActions(bool enable)
		{
			if (enable)
			{
				buttonElementRibbonActionAppend.Enabled = (objectTreeRibbonActionDelegates.RibbonActionButtonAppend_Click != null);
				buttonElementRibbonActionEdit.Enabled = (objectTreeRibbonActionDelegates.RibbonActionButtonEdit_Click != null);
				buttonElementRibbonActionDuplicate.Enabled = (objectTreeRibbonActionDelegates.RibbonActionButtonDuplicate_Click != null);
				buttonElementRibbonActionInsertAbove.Enabled = (objectTreeRibbonActionDelegates.RibbonActionButtonInsertAbove_Click != null);
				buttonElementRibbonActionInsertBelow.Enabled = (objectTreeRibbonActionDelegates.RibbonActionButtonInsertBelow_Click != null);
				buttonElementRibbonActionDelete.Enabled = (objectTreeRibbonActionDelegates.RibbonActionButtonDelete_Click != null);
			}
			else
			{
				buttonElementRibbonActionAppend.Enabled = enable;
				buttonElementRibbonActionEdit.Enabled = enable;
				buttonElementRibbonActionDuplicate.Enabled = enable;
				buttonElementRibbonActionInsertAbove.Enabled = enable;
				buttonElementRibbonActionInsertBelow.Enabled = enable;
				buttonElementRibbonActionDelete.Enabled = enable;

				buttonElementRibbonActionChannelAdd.Visibility = ElementVisibility.Collapsed;
				buttonElementRibbonActionDeviceAdd.Visibility = ElementVisibility.Collapsed;
				buttonElementRibbonActionDataBlockAdd.Visibility = ElementVisibility.Collapsed;
			}
		}

		/// <summary>
		/// Searches depth-first in pre-order and returns the first node whose Tag has the same text
		/// as the given tag, or null if there is none. Because the comparison is textual, an int
		/// tag 5 matches a node tagged with the string "5". Every visited node needs a non-null
		/// Tag.
		/// </summary>
		private RadTreeNode GetTreeNodeByTag(RadTreeNodeCollection treeNodecollection, object tag)
		{
			foreach (RadTreeNode item in treeNodecollection)
			{
				if (item.Tag.ToString() == tag.ToString())
				{
					return item;
				}

				if (item.Nodes != null && item.Nodes.Count > 0)
				{
					var t = GetTreeNodeByTag(item.Nodes, tag);

					if (t != null)
					{
						return t;
					}
				}
			}

			return null;
		}

		#region context menu functions

		/// <summary>
		/// The selected node is passed unchecked, so TreeViewNode_EditSelected receives null when
		/// nothing is selected.
		/// </summary>
		private void radContextMenuTreeView_ObjectEdit_Click(object sender, EventArgs e)
		{
			try
			{
				TreeViewNode_EditSelected(treeViewObjects.SelectedNode, false);
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// For a channel or a device the user picks Yes, No or Cancel. Yes and No call the same
		/// duplicate method and differ only in its second argument, and Cancel duplicates nothing.
		/// A data block is duplicated without a prompt, and the root is ignored.
		/// </summary>
		private void radContextMenuTreeView_ObjectDuplicate_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode != null)
				{
					switch (treeViewObjects.SelectedNode.Level)
					{
						case 1:
							DialogResult result1 = RadMessageBox.Show(this, Strings.DuplicateChannelDeviceDataBlock,
							                                          "",
							                                          MessageBoxButtons.YesNoCancel,
							                                          RadMessageIcon.Question,
							                                          MessageBoxDefaultButton.Button1);

							switch (result1)
							{
								case DialogResult.Yes:
									DuplicateChannel(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true, true);
									break;
								case DialogResult.No:
									DuplicateChannel(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), false, true);
									break;
							}
							break;
						case 2:

							DialogResult result2 = RadMessageBox.Show(this, Strings.DuplicateDeviceDataBlock,
							                                          "",
							                                          MessageBoxButtons.YesNoCancel,
							                                          RadMessageIcon.Question,
							                                          MessageBoxDefaultButton.Button1);

							switch (result2)
							{
								case DialogResult.Yes:
									DuplicateDevice(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true, true);
									break;
								case DialogResult.No:
									DuplicateDevice(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), false, true);
									break;
							}
							break;
						case 3:
							DuplicateDataBlock(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// Before deleting, the node to select afterwards is chosen: the next sibling, else the
		/// previous one, else none. It must be taken now because the siblings of the deleted node
		/// cannot be read once it is gone.
		/// </summary>
		private void radContextMenuTreeView_ObjectDelete_Click(object sender, EventArgs e)
		{
			RadTreeNode nodeReselect = null;

			try
			{
				if (treeViewObjects.SelectedNode != null)
				{
					// BeginUpdate and EndUpdate bracket the deletion and the new selection, so the
					// tree is refreshed once.
					treeViewObjects.BeginUpdate();

					if (treeViewObjects.SelectedNode.NextNode != null)
					{
						nodeReselect = treeViewObjects.SelectedNode.NextNode;
					}
					else if (treeViewObjects.SelectedNode.PrevNode != null)
					{
						nodeReselect = treeViewObjects.SelectedNode.PrevNode;
					}

					// A selected root (level 0) deletes nothing, but the selection still moves to
					// its sibling or to nothing.
					switch (treeViewObjects.SelectedNode.Level)
					{
						case 1:
							DeleteChannel(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag));

							break;
						case 2:
							DeleteDevice(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag));

							break;
						case 3:
							DeleteDataBlock(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag));

							break;
					}

					treeViewObjects.SelectedNode = nodeReselect;
					treeViewObjects.EndUpdate();
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// Adds a child of the selected node: a channel under the root, a device under a channel,
		/// or a data block under a device. A data block has no children, so level 3 does nothing.
		/// </summary>
		private void radContextMenuTreeView_ObjectAdd_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode != null)
				{
					switch (treeViewObjects.SelectedNode.Level)
					{
						case 0:
							// The root's Tag is not read here, and 0 is passed as the parent id.
							AddChannel(0, true);

							break;
						case 1:
							AddDevice(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);

							break;
						case 2:
							AddDataBlock(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);

							break;
						case 3:

							break;
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// Appends a sibling of the selected node. A device or data block therefore uses the parent
		/// node's Tag (the channel or device) as the owner id. A selected root does nothing.
		/// </summary>
		private void radContextMenuTreeView_ObjectAppend_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode != null)
				{
					switch (treeViewObjects.SelectedNode.Level)
					{
						case 0:

							break;
						case 1:

							#region append channel

							AddChannel(0, true);

							#endregion
							break;
						case 2:

							#region append device

							AddDevice(Convert.ToUInt32(treeViewObjects.SelectedNode.Parent.Tag), true);

							#endregion
							break;
						case 3:

							#region append data blocks

							AddDataBlock(Convert.ToUInt32(treeViewObjects.SelectedNode.Parent.Tag), true);

							#endregion
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// Channels need only their own id. Devices and data blocks also pass the parent's id, so
		/// the new object is created in the same owner just above the selected one. The root has no
		/// siblings and only shows a message.
		/// </summary>
		private void radContextMenuTreeView_ObjectInsertAbove_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode != null)
				{
					switch (treeViewObjects.SelectedNode.Level)
					{
						case 0:
							RadMessageBox.Show("Function not yet implemented!");

							break;
						case 1:

							#region insert channel above

							InsertChannel(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE, Convert.ToUInt32(treeViewObjects.SelectedNode.Tag),
							              true);

							#endregion
							break;
						case 2:

							#region insert device above

							InsertDevice(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE, Convert.ToUInt32(treeViewObjects.SelectedNode.Parent.Tag),
							             Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);

							#endregion
							break;
						case 3:

							#region insert data block above

							InsertDataBlock(CICSDrvObjectBase.EAdd_Positions.INSERT_ABOVE, Convert.ToUInt32(treeViewObjects.SelectedNode.Parent.Tag),
							                Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);

							#endregion
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// This mirrors the insert-above handler, with INSERT_BELOW as the position.
		/// </summary>
		private void radContextMenuTreeView_ObjectInsertBelow_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode != null)
				{
					switch (treeViewObjects.SelectedNode.Level)
					{
						case 0:
							RadMessageBox.Show("Function not yet implemented!");

							break;
						case 1:

							#region insert channel below

							InsertChannel(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW, Convert.ToUInt32(treeViewObjects.SelectedNode.Tag),
							              true);

							#endregion
							break;
						case 2:

							#region insert device below

							InsertDevice(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW, Convert.ToUInt32(treeViewObjects.SelectedNode.Parent.Tag),
							             Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);

							#endregion
							break;
						case 3:

							#region insert data block below

							InsertDataBlock(CICSDrvObjectBase.EAdd_Positions.INSERT_BELOW, Convert.ToUInt32(treeViewObjects.SelectedNode.Parent.Tag),
							                Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);

							#endregion
							break;
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		#endregion context menu functions
		#endregion toolstrip tree view functions
		#region functions to react on events in ribbon toolstrip
		/// <summary>
		/// The ribbon edit action runs whatever delegate the active ribbon context holds. If no
		/// delegate is set, the click does nothing. The other five action buttons below work the
		/// same way.
		/// </summary>
		private void buttonElementRibbonActionEdit_Click(object sender, EventArgs e)
		{
			ActiveRibbonContext.RibbonActionButtonEdit_Click?.Invoke(sender, e);
		}

		private void buttonElementRibbonActionAppend_Click(object sender, EventArgs e)
		{
			ActiveRibbonContext.RibbonActionButtonAppend_Click?.Invoke(sender, e);
		}

		private void buttonElementRibbonActionInsertAbove_Click(object sender, EventArgs e)
		{
			ActiveRibbonContext.RibbonActionButtonInsertAbove_Click?.Invoke(sender, e);
		}

		private void buttonElementRibbonActionInsertBelow_Click(object sender, EventArgs e)
		{
			ActiveRibbonContext.RibbonActionButtonInsertBelow_Click?.Invoke(sender, e);
		}

		private void buttonElementRibbonActionDuplicate_Click(object sender, EventArgs e)
		{
			ActiveRibbonContext.RibbonActionButtonDuplicate_Click?.Invoke(sender, e);
		}

		private void buttonElementRibbonActionDelete_Click(object sender, EventArgs e)
		{
			ActiveRibbonContext.RibbonActionButtonDelete_Click?.Invoke(sender, e);
		}

		/// <summary>
		/// The channel add button acts only while the root is selected, and passes the root's Tag
		/// as the id. With no selection, the exception from SelectedNode.Level is caught and
		/// logged.
		/// </summary>
		private void buttonElementRibbonActionChannelAdd_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode.Level == 0)
				{
					AddChannel(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// The device add button acts only while a channel is selected, and adds the device under
		/// that channel's id.
		/// </summary>
		private void buttonElementRibbonActionDeviceAdd_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode.Level == 1)
				{
					AddDevice(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// The data block add button acts only while a device is selected, and adds the data block
		/// under that device's id.
		/// </summary>
		private void buttonElementRibbonActionDataBlockAdd_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeViewObjects.SelectedNode.Level == 2)
				{
					AddDataBlock(Convert.ToUInt32(treeViewObjects.SelectedNode.Tag), true);
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// The statistics reset is not done on the UI thread. A ResetStatistics request holding the
		/// driver object and its form is queued for the background threads. The active document's
		/// first control must be a CBaseCfgForm, otherwise the cast throws and the error is logged.
		/// </summary>
		private void buttonElementRibbonActionCounterReset_Click(object sender, EventArgs e)
		{
			try
			{
				if (dock.DocumentManager.ActiveDocument != null)
				{
					DockWindow dw = dock.DocumentManager.ActiveDocument;
					CBaseCfgForm form = (CBaseCfgForm)dw.Controls[0];

					if (form != null)
					{
						CICSDrvObjectBase cicsObject = GetObjectByID(form.GetObjectID());

						CICSDrvThreadMsgQueueRequests.COnlineRequest newCOnlineRequestUpdate =
							new CICSDrvThreadMsgQueueRequests.COnlineRequest(
							                                                 CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ResetStatistics,
							                                                 cicsObject, form);
						backgroundThreads.ICSDrvThreadMsgQueueRequests.Add(newCOnlineRequestUpdate);
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// The driver is started first. Then a separate warning box is shown for each channel whose
		/// LicensedNum is 0. The warnings do not stop the start or undo it.
		/// </summary>
		private void toggleButtonElementRibbonActionDriverStart_Click(object sender, EventArgs e)
		{
			try
			{
				icsDrv.StartDriver();

				foreach (CICSDrvChannel channel in icsDrv.ChannelList)
				{
					if (channel.LicensedNum == 0)
					{
						RadMessageBox.Show(this,
						                   string.Format(Strings.NoApprLicExtHTML, channel.Name),
						                   Strings.NoApprLicExtHTMLCaption,
						                   MessageBoxButtons.OK, RadMessageIcon.Exclamation);
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		private void toggleButtonElementRibbonActionDriverStop_Click(object sender, EventArgs e)
		{
			try
			{
				icsDrv.StopDriver();
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		/// <summary>
		/// The argument false selects the service account, as the existing comment states.
		/// </summary>
		private void buttonElementRibbonActionOPCUARestart_Click(object sender, EventArgs e)
		{
			// start in LocalSystem Privilege
			ChangeSvcAccount(false);
		}

		/// <summary>
		/// The restart form is shown modally with the restart-to-network type, and nothing further
		/// happens whatever result it returns.
		/// </summary>
		private void buttonElementRibbonActionOPCUARestart_Click_1(object sender, EventArgs e)
		{
			FormRestartBackground form = new FormRestartBackground(this, FormRestartBackground.ERestartType.eRestartAppToNet);
			if (form.ShowDialog() == DialogResult.OK)
			{
			}
		}

		#endregion functions to react on events in ribbon toolstrip

		#region functions to react on events in command bar view

		/// <summary>
		/// The drop-down works as a command list and not as a selection: the change is always
		/// cancelled on the normal path, so the shown item stays the same. Position 1 collapses
		/// each child of the selected node including its descendants (Collapse(true)). Position 0
		/// expands each direct child. The selected node itself is not expanded or collapsed.
		/// </summary>
		private void treeViewCommandBarDropDownListView_SelectedIndexChanging(object sender, Telerik.WinControls.UI.Data.PositionChangingCancelEventArgs e)
		{
			try
			{
				RadTreeNode node = treeViewObjects.SelectedNode;

				if (node != null)
				{
					switch (e.Position)
					{
						case 1: //compact
							foreach (RadTreeNode item in node.Nodes)
							{
								item.Collapse(true);
							}

							break;
						case 0: //expand
							foreach (RadTreeNode item in node.Nodes)
							{
								item.Expand();
							}

							break;
					}
				}

				e.Cancel = true;
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex);
			}
		}

		#endregion functions to react on events in command bar view
		/// #################################################################################################################
		
		/// #################################################################################################################
		/// <summary>
		/// Function overwrites Panel in Options with passed Control UserControlOptions
		/// </summary>
		private void AddOptionToRightPanel(CUserControlOptionsBase userControlOptions)

		{
			// All eight option toggle buttons are unchecked before the new panel is shown.
			try
			{
				#region Delete all button control "pressed" indicators

				toggleButtonOptionsDriver.CheckState = CheckState.Unchecked;
				toggleButtonOptionsCertificate.CheckState = CheckState.Unchecked;
                toggleButtonOptionsTrustList.CheckState = CheckState.Unchecked;
                toggleButtonOptionsSetupRunMode.CheckState = CheckState.Unchecked;
				toggleButtonOptionsSetupPaths.CheckState = CheckState.Unchecked;
				toggleButtonOptionsSetupAdvanced.CheckState = CheckState.Unchecked;
				toggleButtonOptionsSetupLogging.CheckState = CheckState.Unchecked;
				toggleButtonOptionsGeneral.CheckState = CheckState.Unchecked;

				#endregion

				Panel p = scrollablePanelRight.PanelContainer;

				// When a panel is already shown and its Tag holds an options control, that
				// control's CheckOptionsDirty runs before the panel is cleared, so pending changes
				// are handled before it is discarded.
				if (p.Controls.Count == 1)
				{
					if (p.Controls[0] is RadPanel)
					{
						if ((p.Controls[0] as RadPanel).Tag is CUserControlOptionsBase)
						{
							(((RadPanel)p.Controls[0]).Tag as CUserControlOptionsBase).CheckOptionsDirty();
						}
					}
					p.Controls.Clear();
				}

				userControlOptions.pnlBase.Dock = DockStyle.None;
				// Turning AutoSize on and then off sizes the panel to its content and then fixes
				// that size, while the width is set next to match the scrollable panel.
				userControlOptions.pnlBase.AutoSize = true;
				userControlOptions.pnlBase.AutoSize = false;
				userControlOptions.pnlBase.Padding = new Padding(0, 0, 0, 10);
				userControlOptions.pnlBase.PanelElement.PanelBorder.Visibility = ElementVisibility.Collapsed;
				userControlOptions.pnlBase.Width = ((Control)scrollablePanelRight).Width;

				scrollablePanelRight.Controls.Add(userControlOptions.pnlBase);

				// The options control is initialised with whether the process runs elevated.
				userControlOptions.Initialize(CServiceManager.AreWeStartetElevated());
			}
			catch (Exception x)
			{
				// Unlike the other handlers here, a failure is logged with CErrorLogger and also
				// shown to the user in a message box.
				CErrorLogger.LogException(x, string.Empty);
				RadMessageBox.Show(this, CErrorLogger.GetGenericError(true),
				                   "", MessageBoxButtons.OK, RadMessageIcon.Exclamation,
				                   MessageBoxDefaultButton.Button1);
			}
		}


		/// <summary>
		/// Keeps the one hosted options panel as wide as the scrollable panel, matching the width
		/// set when it was added.
		/// </summary>
		private void scrollablePanelRight_SizeChanged(object sender, EventArgs e)
		{
			Panel p = scrollablePanelRight.PanelContainer;

			if (p.Controls.Count == 1)
			{
				p.Controls[0].Width = scrollablePanelRight.Width;
			}
		}
		/// #################################################################################################################
		private void toggleButtonGeneral_Click(object sender, EventArgs e)
		{
			// The general options control comes from a factory method, while the run-mode control
			// below is created directly with this form as its parent.
			AddOptionToRightPanel(CreateUserControlOptionsSetupGeneral());

		}

		private void toggleButtonOptionsSetupRunMode_Click(object sender, EventArgs e)
		{
			AddOptionToRightPanel(new CUserControlOptionsSetupRunMode(this));
		}

		#endregion private functions
	}
}
