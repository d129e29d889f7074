/*
 * Implements the main form's add, insert, duplicate, edit and delete actions for devices and data
 * blocks, keeping the object tree view in step with the driver objects. Each method resolves its
 * target through GetObjectByID and asks the owning driver object (a channel for devices, a device
 * for data blocks) to make the change. Only when that call succeeds does it update the tree, the
 * driver's name and ID dictionaries or the object lists. New tree nodes come from walking the
 * driver's list in order and creating a node for each name the parent collection lacks, placed
 * right after the last existing sibling seen. Driver failures show a message box built from
 * Last_COM_HResult, and exceptions are logged and turned into a false result.
 */
using ICSDrvClassLibrary;
using ICSErrorLogger;
using LanbeVio.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;

namespace LanbeVio
{
	public partial class CICSFormMain : RadForm, IFormUpdate, ICSForms.IParentInterface, OPCUAClassLibrary.IParentInterface
	{
		/// <summary>
		/// Removes a device together with its data blocks. The name and ID dictionary entries of
		/// the data blocks are removed and their document windows are closed before the driver
		/// call, so they are gone even when RemoveDevice fails and the device is kept. Returns
		/// false on any failure; exceptions are logged and never propagated. The device's own
		/// document window is closed first, while the driver still holds the device.
		/// </summary>
		public bool DeleteDevice(uint deviceID)
		{
			DockWindow dockWindow = null;
			bool result = true;
			try
			{
				// The cast throws for an ID that belongs to another object type; the catch block
				// logs it and the method returns false.
				CICSDrvDevice deviceObject = (CICSDrvDevice)this.GetObjectByID(deviceID);
				if (deviceObject != null && deviceObject.Channel != null)
				{
					// The channel is looked up again by its ID, so a channel reference that no
					// longer resolves ends in the logged ChannelObjInvalid error and nothing is
					// removed.
					CICSDrvChannel channelObject = (CICSDrvChannel)this.GetObjectByID(deviceObject.Channel.DrvObjectID);
					if (channelObject != null)
					{
						// Closing the window validates its form, which writes to the device.
						dockWindow = this.dock.DockWindows.DocumentWindows.FirstOrDefault((DockWindow X) => X.Name == deviceObject.Name);
						if (dockWindow != null)
						{
							dockWindow.Close();
						}
						// Windows are matched by object name, so every open data block window of
						// this device is closed before the driver call as well.
						foreach (CICSDrvDataBlock dataBlockObject in deviceObject.DataBlockList)
						{
							dockWindow = this.dock.DockWindows.DocumentWindows.FirstOrDefault((DockWindow X) => X.Name == dataBlockObject.Name);
							if (dockWindow != null)
							{
								dockWindow.Close();
							}
						}
						// The data blocks leave the dictionaries and the list only once the driver
						// has removed the device.
						if (channelObject.RemoveDevice(deviceObject))
						{
							foreach (CICSDrvDataBlock dataBlockObject in deviceObject.DataBlockList)
							{
								this.icsDrv.ObjectNameDictionary.Remove(dataBlockObject.Name);
								this.icsDrv.RemoveObjectFromIdDictionary(dataBlockObject.DrvObjectID, CICSDrv.EObjectTypes_t.DataBlock);
							}
							// The list is cleared only after each block's name and ID entries have
							// been removed in the loop above.
							deviceObject.DataBlockList.Clear();
							RadTreeNode channelNode = this.treeViewObjects.Find(channelObject.Name);
							if (channelNode != null)
							{
								channelNode.Nodes.Remove(deviceObject.Name);
							}
							// The ItemDeleted notification is raised while the device is still in
							// the name and ID dictionaries and in DeviceList; those entries go
							// only after it.
							channelObject.OnObjectListChanged(CObjectListChangedEventArgs.EListChangedAction.ItemDeleted, deviceObject.DrvObjectID, 0u, 0u);
							this.icsDrv.ObjectNameDictionary.Remove(deviceObject.Name);
							this.icsDrv.RemoveObjectFromIdDictionary(deviceObject.DrvObjectID, CICSDrv.EObjectTypes_t.Device);
							channelObject.DeviceList.Remove(deviceObject);
						}
						else
						{
							// Nothing is removed from the tree, dictionaries or lists on this
							// path, but the windows closed above stay closed.
							string errorMessage = this.GetICSDrvErrorMessage(channelObject.Last_COM_HResult);
							RadMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
							result = false;
						}
					}
					else
					{
						Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.ChannelObjInvalid_Error, null, false, false);
						result = false;
					}
				}
				else
				{
					Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.DeviceChannelObjInvalid_Error, null, false, false);
					result = false;
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}

		public bool AddDevice(uint channelID, bool showForm = true)
		{
			bool result = true;
			// Holds the tree index of the most recent device that already has a node, so a missing
			// device is inserted right after its predecessor instead of at the end.
			int lastIndex = -1;
			RadTreeNodeCollection parentNodes = null;
			try
			{
				CICSDrvChannel channelObject = (CICSDrvChannel)this.GetObjectByID(channelID);
				if (channelObject != null)
				{
					// BOTTOM is passed with 0 in the position where InsertDevice passes the handle
					// of the reference device.
					if (channelObject.AddDevice(CICSDrvObjectBase.EAdd_Positions.BOTTOM, 0))
					{
						// Level 1 is treated as a channel node and level 2 as a device node under
						// a channel. Any other selected level leaves parentNodes null, so no node
						// is added yet the method still returns true.
						if (this.treeViewObjects.SelectedNode == null)
						{
							// If no node has the channel's name, reading Nodes on the null result
							// throws and the catch block returns false.
							parentNodes = this.treeViewObjects.Find(channelObject.Name).Nodes;
						}
						else if (this.treeViewObjects.SelectedNode.Level == 1)
						{
							parentNodes = this.treeViewObjects.SelectedNode.Nodes;
						}
						else if (this.treeViewObjects.SelectedNode.Level == 2)
						{
							parentNodes = this.treeViewObjects.SelectedNode.Parent.Nodes;
						}
						// Example: DeviceList is [A, B, C] and the tree holds A and B. A sets
						// lastIndex to 0, B sets it to 1, and C is inserted at index 2. A missing
						// device seen before any existing one is appended with Add.
						foreach (CICSDrvDevice device in channelObject.DeviceList)
						{
							if (parentNodes != null)
							{
								if (!parentNodes.Contains(device.Name))
								{
									RadTreeNode newNode = new RadTreeNode(device.Name);
									newNode.Tag = device.DrvObjectID;
									device.GetPropertyValue(() => device.EnabledNum);
									newNode.Image = IconsFormMain.Device_16x16;
									newNode.ContextMenu = this.ctMenuDevice;
									if (lastIndex == -1)
									{
										parentNodes.Add(newNode);
									}
									else
									{
										parentNodes.Insert(lastIndex + 1, newNode);
									}
									// Selecting the new node and calling TreeViewNode_EditSelected
									// opens the editor for the new device.
									if (showForm)
									{
										this.treeViewObjects.SelectedNode = newNode;
										this.TreeViewNode_EditSelected(this.treeViewObjects.SelectedNode, false);
									}
								}
								else
								{
									// IndexOf is looked up by name, the same key Contains uses.
									lastIndex = parentNodes.IndexOf(device.Name);
								}
							}
						}
					}
					else
					{
						string errorMessage = this.GetICSDrvErrorMessage(channelObject.Last_COM_HResult);
						RadMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
						result = false;
					}
				}
				else
				{
					Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.ChannelObjInvalid_Error, null, false, false);
					result = false;
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}

		public bool InsertDevice(CICSDrvObjectBase.EAdd_Positions insertPos, uint channelID, uint insertPosDeviceID, bool showForm = true)
		{
			bool result = true;
			int lastIndex = -1;
			try
			{
				// Both objects are read without a cast and the type is tested below, so a wrong
				// object type returns false without a log entry or message.
				CICSDrvObjectBase channelObject = this.GetObjectByID(channelID);
				CICSDrvObjectBase insertPosObject = this.GetObjectByID(insertPosDeviceID);
				if (channelObject != null && insertPosObject != null)
				{
					if (channelObject is CICSDrvChannel)
					{
						// insertPos is interpreted relative to the reference device, which the
						// channel receives as its Handle.
						if ((channelObject as CICSDrvChannel).AddDevice(insertPos, insertPosObject.Handle))
						{
							// The new node goes among the siblings of the reference device's node,
							// found by its tag. If GetTreeNodeByTag returns null, reading Parent
							// throws and the catch block returns false.
							RadTreeNodeCollection parentNodes = this.GetTreeNodeByTag(this.treeViewObjects.Nodes, insertPosObject.DrvObjectID).Parent.Nodes;
							foreach (CICSDrvDevice device in (channelObject as CICSDrvChannel).DeviceList)
							{
								if (!parentNodes.Contains(device.Name))
								{
									RadTreeNode newNode = new RadTreeNode(device.Name);
									newNode.Tag = device.DrvObjectID;
									device.GetPropertyValue(() => device.EnabledNum);
									newNode.Image = IconsFormMain.Device_16x16;
									newNode.ContextMenu = this.ctMenuDevice;
									// Unlike AddDevice, this path always inserts. Example:
									// DeviceList [A, N, B] with A and B in the tree gives
									// lastIndex 0 after A, so N goes to index 1. A new device at
									// the head of the list goes to index 0.
									parentNodes.Insert(lastIndex + 1, newNode);
									if (showForm)
									{
										this.treeViewObjects.SelectedNode = newNode;
										this.TreeViewNode_EditSelected(this.treeViewObjects.SelectedNode, false);
									}
								}
								else
								{
									lastIndex = parentNodes.IndexOf(device.Name);
								}
							}
						}
						else
						{
							string errorMessage = this.GetICSDrvErrorMessage(channelObject.Last_COM_HResult);
							RadMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
							result = false;
						}
					}
					else
					{
						// A non-channel object or a missing object returns false silently, with no
						// log entry or message box.
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}

		public bool DuplicateDevice(uint deviceID, bool withChilds, bool showForm = true)
		{
			int lastIndex = -1;
			bool result = true;
			try
			{
				CICSDrvDevice deviceObject = (CICSDrvDevice)this.GetObjectByID(deviceID);
				if (deviceObject != null && deviceObject.Channel != null)
				{
					CICSDrvChannel channelObject = (CICSDrvChannel)this.GetObjectByID(deviceObject.Channel.DrvObjectID);
					if (channelObject != null)
					{
						// withChilds is passed to the driver, which decides whether the copy gets
						// the data blocks too.
						if (channelObject.DuplicateDevice(deviceObject, withChilds))
						{
							// New nodes are placed among the siblings of the original device's
							// node.
							RadTreeNodeCollection parentNodes = this.GetTreeNodeByTag(this.treeViewObjects.Nodes, deviceObject.DrvObjectID).Parent.Nodes;
							foreach (CICSDrvDevice device in channelObject.DeviceList)
							{
								if (!parentNodes.Contains(device.Name))
								{
									RadTreeNode newNode = new RadTreeNode(device.Name);
									newNode.Tag = device.DrvObjectID;
									device.GetPropertyValue(() => device.EnabledNum);
									newNode.Image = IconsFormMain.Device_16x16;
									newNode.ContextMenu = this.ctMenuDevice;
									if (lastIndex == -1)
									{
										parentNodes.Add(newNode);
									}
									else
									{
										parentNodes.Insert(lastIndex + 1, newNode);
									}
									// A copied device with data blocks gets one empty child node
									// tagged -1 instead of real data block nodes. No uint object
									// ID stored in Tag can take that value.
									if (withChilds && device.DataBlockCount > 0)
									{
										RadTreeNode placeholderNode = new RadTreeNode("");
										placeholderNode.Tag = -1;
										newNode.Nodes.Add(placeholderNode);
									}
									if (showForm)
									{
										this.treeViewObjects.SelectedNode = newNode;
										this.TreeViewNode_EditSelected(this.treeViewObjects.SelectedNode, false);
									}
								}
								else
								{
									lastIndex = parentNodes.IndexOf(device.Name);
								}
							}
						}
						else
						{
							string errorMessage = this.GetICSDrvErrorMessage(channelObject.Last_COM_HResult);
							RadMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
							result = false;
						}
					}
					else
					{
						Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.ChannelObjInvalid_Error, null, false, false);
						result = false;
					}
				}
				else
				{
					Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.DeviceChannelObjInvalid_Error, null, false, false);
					result = false;
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Selects the node whose text equals the object's name and opens its editor. Any object
		/// type is accepted, and a missing object or node still returns true.
		/// </summary>
		public bool EditDataBlock(uint objectID)
		{
			bool result = true;
			try
			{
				CICSDrvObjectBase drvObject = this.GetObjectByID(objectID);
				if (drvObject != null)
				{
					RadTreeNode objectNode = this.treeViewObjects.Find(drvObject.Name);
					if (objectNode != null)
					{
						this.treeViewObjects.SelectedNode = objectNode;
						this.TreeViewNode_EditSelected(this.treeViewObjects.SelectedNode, false);
					}
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Removes a data block. Its window is closed first, while the driver still holds the data
		/// block; its tree node is cleared only after the driver removal succeeds. The ID and name
		/// dictionaries are not changed here.
		/// </summary>
		public bool DeleteDataBlock(uint dataBlockID)
		{
			DockWindow dockWindow = null;
			bool result = true;
			try
			{
				// A wrong object type throws on this cast and ends in the catch block with a false
				// result.
				CICSDrvDataBlock dataBlockObject = (CICSDrvDataBlock)this.GetObjectByID(dataBlockID);
				if (dataBlockObject != null && dataBlockObject.Device != null)
				{
					CICSDrvDevice deviceObject = (CICSDrvDevice)this.GetObjectByID(dataBlockObject.Device.DrvObjectID);
					if (deviceObject != null)
					{
						// Closing the window validates its form, which writes to the data block.
						dockWindow = this.dock.DockWindows.DocumentWindows.FirstOrDefault((DockWindow X) => X.Name == dataBlockObject.Name);
						if (dockWindow != null)
						{
							dockWindow.Close();
						}
						// On failure the window stays closed, but the tree node and DataBlockList
						// entry are kept.
						if (deviceObject.RemoveDataBlock(dataBlockObject))
						{
							RadTreeNode deviceNode = this.treeViewObjects.Find(deviceObject.Name);
							if (deviceNode != null)
							{
								// The device node and its child are both matched by name.
								deviceNode.Nodes.Remove(dataBlockObject.Name);
							}
							deviceObject.DataBlockList.Remove(dataBlockObject);
						}
						else
						{
							// The error text comes from the device's Last_COM_HResult, since the
							// device made the failed call.
							string errorMessage = this.GetICSDrvErrorMessage(deviceObject.Last_COM_HResult);
							RadMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
							result = false;
						}
					}
					else
					{
						Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.DeviceObjInvalid_Error, null, false, false);
						result = false;
					}
				}
				else
				{
					Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.DataBlockDeviceobjInvalid_Error, null, false, false);
					result = false;
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}

		public bool DuplicateDataBlock(uint dataBlockID, bool showForm = true)
		{
			int lastIndex = -1;
			bool result = true;
			try
			{
				CICSDrvDataBlock dataBlockObject = (CICSDrvDataBlock)this.GetObjectByID(dataBlockID);
				if (dataBlockObject != null && dataBlockObject.Device != null)
				{
					CICSDrvDevice deviceObject = (CICSDrvDevice)this.GetObjectByID(dataBlockObject.Device.DrvObjectID);
					if (deviceObject != null)
					{
						if (deviceObject.DuplicateDataBlock(dataBlockObject))
						{
							// The copy's node goes among the siblings of the original data block's
							// node, placed with the same lastIndex walk used for devices.
							RadTreeNodeCollection parentNodes = this.GetTreeNodeByTag(this.treeViewObjects.Nodes, dataBlockObject.DrvObjectID).Parent.Nodes;
							foreach (CICSDrvDataBlock dataBlock in deviceObject.DataBlockList)
							{
								if (!parentNodes.Contains(dataBlock.Name))
								{
									RadTreeNode newNode = new RadTreeNode(dataBlock.Name);
									newNode.Tag = dataBlock.DrvObjectID;
									dataBlock.GetPropertyValue(() => dataBlock.EnabledNum);
									newNode.Image = IconsFormMain.DataBlock_16x16;
									newNode.ContextMenu = this.ctMenuDataBlock;
									if (lastIndex == -1)
									{
										parentNodes.Add(newNode);
									}
									else
									{
										parentNodes.Insert(lastIndex + 1, newNode);
									}
									if (showForm)
									{
										this.treeViewObjects.SelectedNode = newNode;
										this.TreeViewNode_EditSelected(this.treeViewObjects.SelectedNode, false);
									}
								}
								else
								{
									lastIndex = parentNodes.IndexOf(dataBlock.Name);
								}
							}
						}
						else
						{
							// On failure the tree is left as it was.
							string errorMessage = this.GetICSDrvErrorMessage(deviceObject.Last_COM_HResult);
							RadMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
							result = false;
						}
					}
					else
					{
						Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.DeviceObjInvalid_Error, null, false, false);
						result = false;
					}
				}
				else
				{
					Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(false) + Strings.DataBlockDeviceobjInvalid_Error, null, false, false);
					result = false;
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}

		public bool AddDataBlock(uint deviceID, bool showForm = true)
		{
			bool result = true;
			int lastIndex = -1;
			RadTreeNodeCollection parentNodes = null;
			try
			{
				// Read without a cast and tested with is below, so a non-device ID returns false
				// without a log entry.
				CICSDrvObjectBase deviceObject = this.GetObjectByID(deviceID);
				if (deviceObject != null)
				{
					if (deviceObject is CICSDrvDevice)
					{
						int newDataBlockIndex = -1;
						// BOTTOM with 0 appends the block. The driver fills newDataBlockIndex
						// through the ref parameter.
						if ((deviceObject as CICSDrvDevice).AddDataBlock(CICSDrvObjectBase.EAdd_Positions.BOTTOM, 0, ref newDataBlockIndex))
						{
							// Level 2 is treated as a device node and level 3 as a data block node
							// under a device. Other levels leave parentNodes null, so nothing is
							// added but the result stays true.
							if (this.treeViewObjects.SelectedNode == null)
							{
								// A device name with no tree node makes this throw, and the catch
								// block returns false.
								parentNodes = this.treeViewObjects.Find(deviceObject.Name).Nodes;
							}
							else if (this.treeViewObjects.SelectedNode.Level == 2)
							{
								parentNodes = this.treeViewObjects.SelectedNode.Nodes;
							}
							else if (this.treeViewObjects.SelectedNode.Level == 3)
							{
								parentNodes = this.treeViewObjects.SelectedNode.Parent.Nodes;
							}
							// Example: DataBlockList [D1, D2] with only D1 in the tree sets
							// lastIndex to 0, so D2 is inserted at index 1.
							foreach (CICSDrvDataBlock dataBlock in (deviceObject as CICSDrvDevice).DataBlockList)
							{
								if (parentNodes != null)
								{
									if (!parentNodes.Contains(dataBlock.Name))
									{
										RadTreeNode newNode = new RadTreeNode(dataBlock.Name);
										newNode.Tag = dataBlock.DrvObjectID;
										dataBlock.GetPropertyValue(() => dataBlock.EnabledNum);
										newNode.Image = IconsFormMain.DataBlock_16x16;
										newNode.ContextMenu = this.ctMenuDataBlock;
										if (lastIndex == -1)
										{
											parentNodes.Add(newNode);
										}
										else
										{
											parentNodes.Insert(lastIndex + 1, newNode);
										}
										if (showForm)
										{
											this.treeViewObjects.SelectedNode = newNode;
											this.TreeViewNode_EditSelected(this.treeViewObjects.SelectedNode, false);
										}
									}
									else
									{
										lastIndex = parentNodes.IndexOf(dataBlock.Name);
									}
								}
							}
						}
						else
						{
							// The message uses the device's Last_COM_HResult, and the tree is left
							// as it was.
							string errorMessage = this.GetICSDrvErrorMessage(deviceObject.Last_COM_HResult);
							RadMessageBox.Show(this, errorMessage, "", MessageBoxButtons.OK, RadMessageIcon.Error, MessageBoxDefaultButton.Button1);
							result = false;
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			catch (Exception ex)
			{
				Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), ex, false, false);
				result = false;
			}
			return result;
		}
	}
}
