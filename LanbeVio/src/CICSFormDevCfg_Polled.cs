/*
 * Configures polled devices in a data block grid: it adds polling-rate, access-time, dead-band,
 * block-write-mode and flag columns to the inherited grid and keeps those cells in step with each
 * polled data block. Data moves two ways. SetCommonDataBlockProperties and
 * DataBlock_PropertyValueChanged copy block properties into row cells through the Initialize*Cell
 * helpers, while the ValueChanging, CellBeginEdit and SelectedIndexChanging handlers check user
 * edits against the block and cancel the ones it rejects. The shared initialization flag, saved
 * and restored through ourStack, marks programmatic cell writes so ValueChanging ignores them. Row
 * cells are found by the CN_DB_* names, so AddSpecificColumnsToGridView must have built the
 * columns before any row is filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.Data;

using ICSDrvClassLibrary;
using ICSForms;
using L = LanbeVio.Properties.Strings;

namespace LanbeVio
{
	//####################################################################
	//####################################################################
	//### Note that my namespace has to match the top level windows      ###
	//### project so that Visual Studio will show these controls in      ###
	//### design mode.                                                   ###
	//####################################################################
	//####################################################################

	public class CICSFormDevCfg_Polled : CICSFormDevCfg_Common
	{
		#region Static Constants
		/// <summary>
		/// Each CN_DB_* constant is used both as a grid column Name and as a switch label in the
		/// edit handlers, so every value must stay unique among the grid's columns, including those
		/// the base form adds.
		/// </summary>
		protected const string CN_DB_PRIMARY_RATE_ENAB = "PrimRateEnab";
		protected const string CN_DB_PRIMARY_RATE = "PrimRate";

		/// <summary>
		/// The enable/value pairs work together: the *_ENAB checkbox column decides whether the
		/// matching value column is editable or blank.
		/// </summary>
		protected const string CN_DB_SECONDARY_RATE_ENAB = "SecRateEnab";
		protected const string CN_DB_SECONDARY_RATE = "SecRate";

		protected const string CN_DB_ACCESS_TIME_ENAB = "AccessTimeEnab";
		protected const string CN_DB_ACCESS_TIME = "AccessTime";

		protected const string CN_DB_DEAD_BAND = "DeadBand";

		/// <summary>
		/// The cell holds a display name from BlockWriteMode_Name2FlagDictionary, not the numeric
		/// flag.
		/// </summary>
		protected const string CN_DB_BW_MODE = "BlockWriteMode";

		/// <summary>
		/// The three flag columns below are checkboxes whose edits are validated as short values, 1
		/// for checked and 0 for unchecked.
		/// </summary>
		protected const string CN_DB_LATCH_DATA = "LatchData";

		protected const string CN_DB_DIS_OUTPUT = "DisableOutputs";

		protected const string CN_DB_SUPP_COMM_ALM = "SuppressCOMMAlarms";
		#endregion


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Grid View Columns
		/// <summary>
		/// Column objects are created in AddPollingSetupColumsToGridView, not in the designer, so
		/// they are null until the base form asks for its specific columns.
		/// </summary>
		protected global::Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumnPrimaryRateEnabled;
		protected global::Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumnPrimaryRate;
		protected global::Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumnSecondaryRateEnabled;
		protected global::Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumnSecondaryRate;
		protected global::Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumnAccessTimeEnabled;
		protected global::Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumnAccessTime;
		protected global::Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumnDeadBand;
		protected global::Telerik.WinControls.UI.GridViewComboBoxColumn gridViewComboBoxColumnBlockWriteMode;
		protected global::Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumnLatchData;
		protected global::Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumnDisableOutputs;
		protected global::Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumnSuppressCOMMAlarms;
		#endregion


		#region Initialization Code

		/// <summary>
		/// The designer uses this constructor; it builds the controls without a main form.
		/// </summary>
		public CICSFormDevCfg_Polled()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Passes the main form to the base constructor; the error dialogs in the edit handlers go
		/// through the inherited parent.
		/// </summary>
		public CICSFormDevCfg_Polled(CICSFormMain parent)
			: base(parent)
		{
			InitializeComponent();
		}


		/// <summary>
		/// Runs base initialization with the initialization flag set, so cell writes made while the
		/// grid is being filled are not treated as user edits.
		/// </summary>
		public override void Initialize(uint deviceID, RadTreeNode objectTreeViewNode, RadControl backupPanel)
		{
			try
			{
				// The previous flag value is pushed rather than simply reset, so a nested call
				// leaves an outer guard in place when it finishes.
				ourStack.Push(initialization);
				initialization = true;

				base.Initialize(deviceID, objectTreeViewNode, backupPanel);
			}
			catch(Exception e)
			{
				// Failures are logged and not rethrown; the finally block still restores the flag.
				CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), e);
			}
			finally
			{
				initialization = (bool)ourStack.Pop();
			}
		}


		#endregion Initialization Code

		#region Callback Functions

		/// <summary>
		/// The base handles every request type first; only ReadStatistics results are also
		/// forwarded to the polled statistics control.
		/// </summary>
		public override void ProcessStatisticsObject(CICSDrvObjectBase lantaviaDrvObject, CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType requestType)
		{
			base.ProcessStatisticsObject(lantaviaDrvObject, requestType);

			if(requestType == CICSDrvThreadMsgQueueRequests.COnlineRequest.EOnlineRequestType.ReadStatistics)
			{
				userControlDevStat_Polled.ProcessStatisticsObject(lantaviaDrvObject, requestType);
			}
		}

		#endregion Callback Functions


		#region Grid View Processing
		/// <summary>
		/// Hook called by the base form when it builds the grid; the polled form's extra columns
		/// all come from one method.
		/// </summary>
		protected override void AddSpecificColumnsToGridView()
		{
			AddPollingSetupColumsToGridView();
		}			// protected override void AddSpecificColumnsToGridView()


		/// <summary>
		/// Empty here so that derived forms can fill a data type cell for their own block types.
		/// </summary>
		protected virtual void Initialize_DataType_Cell(GridViewCellInfo cell, CICSDrvDataBlockPhys dataBlock)
		{
		}			// protected virtual void Initialize_DataType_Cell(GridViewCellInfo cell, CICSDrvDataBlockPhys dataBlock)


		/// <summary>
		/// Empty here so that derived forms can fill a memory area cell for their own block types.
		/// </summary>
		protected virtual void Initialize_MemArea_Cell(GridViewCellInfo cell, CICSDrvDataBlockPhys dataBlock)
		{     
		}			// protected virtual void Initialize_MemArea_Cell(GridViewCellInfo cell, CICSDrvDataBlockPhys dataBlock)


		/// <summary>
		/// The base prepares the editor first; only the block write mode column then needs its
		/// dropdown set up by the inherited helper.
		/// </summary>
		protected override void gridViewDataBlocks_CellEditorInitialized(object sender, GridViewCellEventArgs e)
		{
			try
			{
				base.gridViewDataBlocks_CellEditorInitialized(sender, e);

				switch(e.Column.Name)
				{
					case CN_DB_BW_MODE:
						InitializeGridViewDropDown(e);
            break;

          // Other cells will always have a specific editor type that is created based on the column definition.
        }
      }
      catch(Exception ex)
      {
        // Errors are logged and swallowed, so a failed editor setup does not reach the grid's
        // event loop.
        CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex);
      }
		}			// protected override void gridViewDataBlocks_CellEditorInitialized(object sender, GridViewCellEventArgs e)


		/// <summary>
		/// Mirrors the block's primary poll state into the cell pair. When polling is enabled the
		/// value shows seconds and is editable; when disabled the value is cleared and locked, so a
		/// disabled rate never shows a stale number.
		/// </summary>
		protected void InitializePrimRateCell(GridViewCellInfo enableCell, GridViewCellInfo valueCell, CICSDrvDataBlockPolled dataBlock)
		{
			if(!dataBlock.PrimaryPollTimeDisabled)
			{
				enableCell.Value = true;

				// Writes only when the cell is empty or holds a different number; an equal value,
				// for example 2.5 against 2.5, is left untouched.
				if(((valueCell.Value == null) || (Convert.ToDecimal(valueCell.Value) != dataBlock.PrimaryPollTimeInSeconds)))
				{
					valueCell.Value = dataBlock.PrimaryPollTimeInSeconds;
				}
        valueCell.ReadOnly = false;
        // Do not do valudCell.InvalidateCell() here because it will result in having many invalid cell operations in progress in a recursive manner that will crash wintel.
      }
			else
			{
				enableCell.Value = false;

				if(valueCell.Value != null)
				{
					valueCell.Value = null;
				}
        valueCell.ReadOnly = true;
        // Do not do valudCell.InvalidateCell() here because it will result in having many invalid cell operations in progress in a recursive manner that will crash wintel.
      }
		}			// protected void InitializePrimRateCell(GridViewCellInfo enableCell, GridViewCellInfo valueCell, CICSDrvDataBlockPolled dataBlock)


		/// <summary>
		/// Same pattern as the primary rate, driven by the secondary poll properties.
		/// </summary>
		protected void InitializeSecRateCell(GridViewCellInfo enableCell, GridViewCellInfo valueCell, CICSDrvDataBlockPolled dataBlock)
		{
			if(!dataBlock.SecondaryPollTimeDisabled)
			{
				enableCell.Value = true;

				if(((valueCell.Value == null) || (Convert.ToDecimal(valueCell.Value) != dataBlock.SecondaryPollTimeInSeconds)))
				{
					valueCell.Value = dataBlock.SecondaryPollTimeInSeconds;
				}
        valueCell.ReadOnly = false;
        // Do not do valudCell.InvalidateCell() here because it will result in having many invalid cell operations in progress in a recursive manner that will crash wintel.
      }
			else
			{
				enableCell.Value = false;

				if(valueCell.Value != null)
				{
					valueCell.Value = null;
				}
        valueCell.ReadOnly = true;
        // Do not do valudCell.InvalidateCell() here because it will result in having many invalid cell operations in progress in a recursive manner that will crash wintel.
      }
		}			// protected void InitializeSecRateCell(GridViewCellInfo enableCell, GridViewCellInfo valueCell, CICSDrvDataBlockPolled dataBlock)


		/// <summary>
		/// Same pattern as the rate cells, driven by the access time properties; the column shows
		/// whole seconds.
		/// </summary>
		protected void InitializeAccessTimeCell(GridViewCellInfo enableCell, GridViewCellInfo valueCell, CICSDrvDataBlockPolled dataBlock)
		{
			if(!dataBlock.AccessTimeDisabled)
			{
				enableCell.Value = true;

				if(((valueCell.Value == null) || (Convert.ToDecimal(valueCell.Value) != dataBlock.AccessTimeInSeconds)))
				{
					valueCell.Value = dataBlock.AccessTimeInSeconds;
				}
        valueCell.ReadOnly = false;
        // Do not do valudCell.InvalidateCell() here because it will result in having many invalid cell operations in progress in a recursive manner that will crash wintel.
      }
			else
			{
				enableCell.Value = false;

				if(valueCell.Value != null)
				{
					valueCell.Value = null;
				}
        valueCell.ReadOnly = true;
        // Do not do valudCell.InvalidateCell() here because it will result in having many invalid cell operations in progress in a recursive manner that will crash wintel.
      }
		}			// protected void InitializeAccessTimeCell(GridViewCellInfo enableCell, GridViewCellInfo valueCell, CICSDrvDataBlockPolled dataBlock)


		/// <summary>
		/// Shows the display name for the block's flag by a reverse lookup in the name-to-flag
		/// dictionary. When no name matches, the cell keeps whatever it held before.
		/// </summary>
		protected void InitializeBlockWriteModeCell(GridViewCellInfo bwModeCell, CICSDrvDataBlockPolled dataBlock)
		{
			string strBlockWriteModeFlag = string.Empty;

			// If empty or not one of the four known possible flag settings this statement will fail to find it in the dictionary, but it's a constant so ignore it.
			if(CICSDrvDataBlockPolled.BlockWriteMode_Name2FlagDictionary.TryGetKey(dataBlock.BlockWriteModeFlag, out strBlockWriteModeFlag))
			{
        bwModeCell.Value = strBlockWriteModeFlag;
        // Do not do valudCell.InvalidateCell() here because it will result in having many invalid cell operations in progress in a recursive manner that will crash wintel.
      }
    }			// protected void InitializeBlockWriteModeCell(GridViewCellInfo bwModeCell, CICSDrvDataBlockPolled dataBlock)

    #region Callback Functions

    /// <summary>
    /// Refreshes one grid row after a data block property changes. The initialization flag is
    /// raised so the cell writes here do not come back through ValueChanging as user edits.
    /// </summary>
    protected override bool DataBlock_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)
    {
      bool handled = true;

      ourStack.Push(initialization);
      initialization = true;

      // The sender object may have been cloned right before this happens so we have to locate the parent object in question using the object ID and not
      // relying on the sender object properly providing what we are looking for.  This is especially true for the tag objet of the RadTreeView.
      CICSDrvDataBlockPolled dataBlock = CICSFormMain.GetObjectByIDStatic(e.ObjectID) as CICSDrvDataBlockPolled;
      // The row is found by reference: only a row whose Tag is the same instance returned by the
      // object lookup matches.
      GridViewRowInfo row = null;

      foreach(GridViewRowInfo rw in gridViewDataBlocks.Rows)
      {
        if(rw.Tag == dataBlock)
        {
          row = rw;
          break;
        }
      }			// foreach(GridViewRowInfo rw in gridViewDataBlocks.Rows)

      // When no row matches, nothing is updated and the method still reports true.
      if(row != null)
      {
        // The base handles common properties first; only when it returns false are the
        // polled-specific properties checked.
        if(!base.DataBlock_PropertyValueChanged(sender, e))
        {
          // Both the disabled flag and the millisecond value refresh the same cell pair, because
          // either one changes what the pair shows.
          if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.PrimaryPollTimeDisabled))
          {
            InitializePrimRateCell(row.Cells[CN_DB_PRIMARY_RATE_ENAB], row.Cells[CN_DB_PRIMARY_RATE], dataBlock);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.PrimaryPollTimeAsMilliseconds))
          {
            InitializePrimRateCell(row.Cells[CN_DB_PRIMARY_RATE_ENAB], row.Cells[CN_DB_PRIMARY_RATE], dataBlock);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.SecondaryPollTimeDisabled))
          {
            InitializeSecRateCell(row.Cells[CN_DB_SECONDARY_RATE_ENAB], row.Cells[CN_DB_SECONDARY_RATE], dataBlock);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.SecondaryPollTimeAsMilliseconds))
          {
            InitializeSecRateCell(row.Cells[CN_DB_SECONDARY_RATE_ENAB], row.Cells[CN_DB_SECONDARY_RATE], dataBlock);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.AccessTimeDisabled))
          {
            InitializeAccessTimeCell(row.Cells[CN_DB_ACCESS_TIME_ENAB], row.Cells[CN_DB_ACCESS_TIME], dataBlock);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.AccessTimeAsMilliseconds))
          {
            InitializeAccessTimeCell(row.Cells[CN_DB_ACCESS_TIME_ENAB], row.Cells[CN_DB_ACCESS_TIME], dataBlock);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.DeadBand))
          {
            row.Cells[CN_DB_DEAD_BAND].Value = dataBlock.DeadBand;
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.BlockWriteModeNum))
          {
            InitializeBlockWriteModeCell(row.Cells[CN_DB_BW_MODE], dataBlock);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.LatchDataNum))
          {
            // The numeric flags are turned into booleans for the checkbox; only 1 counts as
            // checked, so any other number shows unchecked.
            row.Cells[CN_DB_LATCH_DATA].Value = (dataBlock.LatchDataNum == 1 ? true : false);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.OutputDisabledNum))
          {
            row.Cells[CN_DB_DIS_OUTPUT].Value = (dataBlock.OutputDisabledNum == 1 ? true : false);
          }
          else if(e.Property.Name == CICSDrvObjectBase.GetPropertyName(() => dataBlock.CommAlarmingNum))
          {
            row.Cells[CN_DB_SUPP_COMM_ALM].Value = (dataBlock.CommAlarmingNum == 1 ? true : false);
          }
          else
          {
            // False tells the caller the property was not one this form or its base displays.
            handled = false;
          }
        }
      }

      // Restores the flag saved at entry, so nesting inside Initialize keeps its guard.
      initialization = (bool)ourStack.Pop();

      return handled;
    }			// protected override bool DataBlock_PropertyValueChanged(object sender, CPropertyValueChangedEventArgs e)


		/// <summary>
		/// Fills every polled column of a new or reloaded row after the base fills the common ones.
		/// The cast to the polled type assumes each row in this form holds a polled block.
		/// </summary>
		protected override void SetCommonDataBlockProperties(GridViewRowInfo row, CICSDrvDataBlock dataBlock)
		{
			base.SetCommonDataBlockProperties(row, dataBlock);

			InitializePrimRateCell(row.Cells[CN_DB_PRIMARY_RATE_ENAB], row.Cells[CN_DB_PRIMARY_RATE], dataBlock as CICSDrvDataBlockPolled);
			InitializeSecRateCell(row.Cells[CN_DB_SECONDARY_RATE_ENAB], row.Cells[CN_DB_SECONDARY_RATE], dataBlock as CICSDrvDataBlockPolled);
			InitializeAccessTimeCell(row.Cells[CN_DB_ACCESS_TIME_ENAB], row.Cells[CN_DB_ACCESS_TIME], dataBlock as CICSDrvDataBlockPolled);

			row.Cells[CN_DB_DEAD_BAND].Value = (dataBlock as CICSDrvDataBlockPolled).DeadBand;

			InitializeBlockWriteModeCell(row.Cells[CN_DB_BW_MODE], dataBlock as CICSDrvDataBlockPolled);

			// These three cells get the raw numeric flags here, while
			// DataBlock_PropertyValueChanged writes booleans for the same columns.
			row.Cells[CN_DB_LATCH_DATA].Value = (dataBlock as CICSDrvDataBlockPolled).LatchDataNum;
			row.Cells[CN_DB_DIS_OUTPUT].Value = (dataBlock as CICSDrvDataBlockPolled).OutputDisabledNum;
			row.Cells[CN_DB_SUPP_COMM_ALM].Value = (dataBlock as CICSDrvDataBlockPolled).CommAlarmingNum;
    }			// protected override void SetCommonDataBlockProperties(GridViewRowInfo row, CICSDrvDataBlock dataBlock)


    /// <summary>
    /// Fills the block write mode dropdown each time an edit starts. Every name in the dictionary
    /// becomes an item with the flag's integer in its Tag, and the item matching the block's
    /// current flag becomes the selection.
    /// </summary>
    protected override void gridViewDataBlocks_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
    {
      try
      {
        if(gridViewDataBlocks.ActiveEditor is RadDropDownListEditor)
        {
          CICSDrvDataBlock dataBlock = gridViewDataBlocks.CurrentRow.Tag as CICSDrvDataBlock;

          // The block is looked up again by its object ID, so the edit works on the registered
          // instance and not on whatever the row Tag holds.
          dataBlock = (CICSDrvDataBlock)CICSFormMain.GetObjectByIDStatic(dataBlock.DrvObjectID);

          if(dataBlock != null)
          {
            RadDropDownListEditor editor = gridViewDataBlocks.ActiveEditor as RadDropDownListEditor;
            RadDropDownListEditorElement listEditorElement = editor.EditorElement as RadDropDownListEditorElement;

            switch(e.Column.Name)
            {
              case CN_DB_BW_MODE:
                string currentValue = string.Empty;

                // Without a device and channel no items are added and the selection is set to an
                // empty string.
                if((dataBlock.Device != null) && (dataBlock.Device.Channel != null))
                {
                  foreach(KeyValuePair<string, CICSDrvDataBlockPolled.EBlockWriteModeFlags_t> entry in CICSDrvDataBlockPolled.BlockWriteMode_Name2FlagDictionary)
                  {
                    RadListDataItem item = new RadListDataItem();
                    item.Text = entry.Key;
                    item.Tag = (int)entry.Value;
                    listEditorElement.Items.Add(item);

                    if((dataBlock as CICSDrvDataBlockPolled).BlockWriteModeFlag == entry.Value)
                    {
                      currentValue = entry.Key;
                    }
                  }
                }
                // If no entry matched the block's flag, the empty string leaves nothing selected.
                listEditorElement.SelectedValue = currentValue;
                break;

              // Other cells will always have a specific editor type that is created based on the column definition.
            }
          }
        }
      }
      catch(Exception ex)
      {
        CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex);
      }
    }		// protected override void gridViewDataBlocks_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)


    #endregion Callback Functions


    /// <summary>
    /// Checks each user edit against the data block before the grid accepts it; setting e.Cancel
    /// keeps the old cell value. Edits made while initialization is set are ignored completely,
    /// which is what lets the refresh methods write cells freely.
    /// </summary>
    protected override void gridViewDataBlocks_ValueChanging(object sender, ValueChangingEventArgs e)
    {
      try
      {
        if(initialization == false)
        {
          // The column name is taken from the sender, which is the active editor, not from the
          // event args.
          string CN = CGuiUtils.GetGridViewColumnName(sender);

          if(gridViewDataBlocks.CurrentRow != null)
          {
            CICSDrvDataBlockPolled dataBlock = gridViewDataBlocks.CurrentRow.Tag as CICSDrvDataBlockPolled;

            dataBlock = (CICSDrvDataBlockPolled)CICSFormMain.GetObjectByIDStatic(dataBlock.DrvObjectID);

            if(dataBlock != null)
            {
              switch(CN)
              {
                case CN_DB_ENABLED:
                  // The checkbox value is converted to the short form the block stores, checked
                  // giving 1; on success the enable state change is announced by name.
                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.EnabledNum, Convert.ToBoolean(e.NewValue) ? (short)1 : (short)0))
                  {
                    parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                    e.Cancel = true;
                  }
                  else
                  {
                    OnObjectEnableStateChanged(dataBlock.Name, dataBlock.EnabledNum);
                  }
                  break;

                // A null new value comes from clearing the cell when the rate is disabled, and it
                // is skipped. Unlike the checkbox cases, a rejected rate cancels the edit without
                // showing the error list.
                case CN_DB_PRIMARY_RATE:
                  if(e.NewValue != null)
                  {
                    // The grid edits seconds with one decimal place while the block stores
                    // milliseconds: 2.5 becomes (uint)(2.5 × 1000) = 2500.
                    if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.PrimaryPollTimeAsMilliseconds, (uint)(Convert.ToDecimal(e.NewValue) * 1000)))
                    {
                      e.Cancel = true;
                    }
                    else
                    {
                      dataBlock.SetPropertyValue(() => dataBlock.PrimaryPollTimeAsMilliseconds, dataBlock.PrimaryPollTimeAsMilliseconds);
                    }
                  }
                  break;

                case CN_DB_PRIMARY_RATE_ENAB:
                  // The checkbox means enabled but the property means disabled, so the value is
                  // inverted: checking the box validates PrimaryPollTimeDisabled = false.
                  bool newValue = (Convert.ToBoolean(e.NewValue) ? false : true);

                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.PrimaryPollTimeDisabled, newValue))
                  {
                    e.Cancel = true;
                  }
                  else
                  {
                    // When re-enabled, the value cell is refilled from the block and unlocked;
                    // when disabled it is cleared and locked, matching InitializePrimRateCell.
                    if(newValue == false)
                    {
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_PRIMARY_RATE].Value = dataBlock.PrimaryPollTimeInSeconds;
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_PRIMARY_RATE].ReadOnly = false;
                    }
                    else
                    {
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_PRIMARY_RATE].Value = null;
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_PRIMARY_RATE].ReadOnly = true;
                    }

                    // The whole row is redrawn here so the value cell's new content and read-only
                    // state appear at once.
                    gridViewDataBlocks.CurrentRow.InvalidateRow();
                    dataBlock.SetPropertyValue(() => dataBlock.PrimaryPollTimeAsMilliseconds, dataBlock.PrimaryPollTimeAsMilliseconds);
                  }
                  break;

                case CN_DB_SECONDARY_RATE:
                  if(e.NewValue != null)
                  {
                    if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.SecondaryPollTimeAsMilliseconds, (uint)(Convert.ToDecimal(e.NewValue) * 1000)))
                    {
                      e.Cancel = true;
                    }
                    else
                    {
                      dataBlock.SetPropertyValue(() => dataBlock.SecondaryPollTimeAsMilliseconds, dataBlock.SecondaryPollTimeAsMilliseconds);
                    }
                  }
                  break;

                case CN_DB_SECONDARY_RATE_ENAB:
                  // Reuses the bool declared in the primary case, since all switch sections share
                  // one scope; the inversion is the same.
                  newValue = (Convert.ToBoolean(e.NewValue) ? false : true);

                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.SecondaryPollTimeDisabled, newValue))
                  {
                    e.Cancel = true;
                  }
                  else
                  {
                    if(newValue == false)
                    {
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_SECONDARY_RATE].Value = dataBlock.SecondaryPollTimeInSeconds;
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_SECONDARY_RATE].ReadOnly = false;
                    }
                    else
                    {
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_SECONDARY_RATE].Value = null;
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_SECONDARY_RATE].ReadOnly = true;
                    }

                    gridViewDataBlocks.CurrentRow.InvalidateRow();
                    dataBlock.SetPropertyValue(() => dataBlock.SecondaryPollTimeAsMilliseconds, dataBlock.SecondaryPollTimeAsMilliseconds);
                  }
                  break;

                case CN_DB_ACCESS_TIME:
                  if(e.NewValue != null)
                  {
                    // Access time is converted to a whole number before scaling, so 90 seconds
                    // becomes 90000 ms.
                    if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.AccessTimeAsMilliseconds, (uint)(Convert.ToUInt32(e.NewValue) * 1000)))
                    {
                      e.Cancel = true;
                    }
                    else
                    {
                      dataBlock.SetPropertyValue(() => dataBlock.AccessTimeAsMilliseconds, dataBlock.AccessTimeAsMilliseconds);
                    }
                  }
                  break;

                case CN_DB_ACCESS_TIME_ENAB:
                  // Same inversion as the rate checkboxes: checked means AccessTimeDisabled =
                  // false.
                  newValue = (Convert.ToBoolean(e.NewValue) ? false : true);

                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.AccessTimeDisabled, newValue))
                  {
                    e.Cancel = true;
                  }
                  else
                  {
                    if(newValue == false)
                    {
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_ACCESS_TIME].Value = dataBlock.AccessTimeInSeconds;
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_ACCESS_TIME].ReadOnly = false;
                    }
                    else
                    {
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_ACCESS_TIME].Value = null;
                      gridViewDataBlocks.CurrentRow.Cells[CN_DB_ACCESS_TIME].ReadOnly = true;
                    }

                    gridViewDataBlocks.CurrentRow.InvalidateRow();
                    dataBlock.SetPropertyValue(() => dataBlock.AccessTimeDisabled, dataBlock.AccessTimeDisabled);
                  }
                  break;

                case CN_DB_DEAD_BAND:
                  // The decimal cell value is converted to float for the block's dead band.
                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.DeadBand, Convert.ToSingle(e.NewValue)))
                  {
                    e.Cancel = true;
                  }
                  else
                  {
                    dataBlock.SetPropertyValue(() => dataBlock.DeadBand, dataBlock.DeadBand);
                  }
                  break;

                case CN_DB_LATCH_DATA:
                  // A checkbox value converts to 1 or 0 here; a rejected value shows the block's
                  // error list and cancels the edit.
                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.LatchDataNum,  Convert.ToInt16(e.NewValue)))
                  {
                    parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                    e.Cancel = true;
                  }
                  break;

                case CN_DB_DIS_OUTPUT:
                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.OutputDisabledNum, Convert.ToInt16(e.NewValue)))
                  {
                    parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                    e.Cancel = true;
                  }
                  break;

                case CN_DB_SUPP_COMM_ALM:
                  if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.CommAlarmingNum, Convert.ToInt16(e.NewValue)))
                  {
                    parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                    e.Cancel = true;
                  }
                  break;

                  // Other cells that can be changed directly will always have a specific editor type that is created based on the column definition, so nothing to do here.
              }
            }
            else
            {
              // Reached when the row's object ID no longer resolves to a polled data block.
              CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(false) + L.DataBlockObjInvalid_Error);
            }
          }
        }			// if(initialization == false)
      }
      catch(Exception ex)
      {
        CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex);
      }
    }			// protected override void gridViewDataBlocks_ValueChanging(object sender, ValueChangingEventArgs e)


		/// <summary>
		/// Checks a new block write mode choice before the dropdown accepts it. The item text is
		/// mapped to a flag through the name dictionary, then the flag to a mode number through the
		/// number dictionary, and that number is validated; a rejection shows the errors and
		/// cancels the change.
		/// </summary>
		protected override void gridViewDataBlocks_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)
		{
			try
			{
        base.gridViewDataBlocks_SelectedIndexChanging(sender, e);

				// Nothing is checked while the dropdown has no selected item.
				if((sender as RadDropDownListEditorElement).SelectedItem != null)
				{
					CICSDrvDataBlockPolled dataBlock = gridViewDataBlocks.CurrentRow.Tag as CICSDrvDataBlockPolled;

          dataBlock = (CICSDrvDataBlockPolled)CICSFormMain.GetObjectByIDStatic(dataBlock.DrvObjectID);

					if(dataBlock != null)
					{
            // A negative position means no item is being chosen, so there is nothing to map.
            if(e.Position >= 0)
            {
              CICSDrvDataBlockPolled.EBlockWriteModeFlags_t flag;

              switch(gridViewDataBlocks.CurrentCell.ColumnInfo.Name)
              {
                case CN_DB_BW_MODE:
                  if(CICSDrvDataBlockPolled.BlockWriteMode_Name2FlagDictionary.TryGetValue((sender as RadDropDownListEditorElement).Items[e.Position].Text, out flag))
                  {
                    CICSDrvDataBlockPolled.EBlockWriteModeNum_t num;

                    // If either lookup fails, the change goes through without validation.
                    if(CICSDrvDataBlockPolled.BlockWriteMode_Num2FlagDictionary.TryGetKey(flag, out num))
                    {
                      if(!dataBlock.ValidatePropertyValue(true, () => dataBlock.BlockWriteModeNum, num))
                      {
                        parent.ShowPropertyErrorMessage(dataBlock.PropertiesWithErrors);
                        e.Cancel = true;
                      }

                    }
                  }
                  break;
              }
            }					// if(e.Position >= 0)
					}
					else
					{
						CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(false) + L.ChannelObjInvalid_Error);
					}
        }
      }
      catch(Exception ex)
      {
        CICSFormMain.Write2LogViewer(ICSErrorLogger.LOG_ENTRY_TYPES.Error, ICSErrorLogger.CErrorLogger.GetGenericError(true), ex);
      }
    }			// protected override void gridViewDataBlocks_SelectedIndexChanging(object sender, PositionChangingCancelEventArgs e)


    /// <summary>
    /// Builds the polled columns and two column groups. The first group holds the three
    /// enable/value pairs; the second holds dead band, block write mode and the three flag
    /// checkboxes. Columns must be added to the template before a group names them, because the
    /// names are read back through gridViewDataBlocks.Columns.
    /// </summary>
    protected void AddPollingSetupColumsToGridView()
    {
      #region Add Primary Rate Columns to Grid View

      gridViewCheckBoxColumnPrimaryRateEnabled = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
      gridViewCheckBoxColumnPrimaryRateEnabled.HeaderText = L.PrimRateEnab_HeaderText;
      gridViewCheckBoxColumnPrimaryRateEnabled.Name = CN_DB_PRIMARY_RATE_ENAB;
      gridViewCheckBoxColumnPrimaryRateEnabled.Width = 40;

      gridViewDecimalColumnPrimaryRate = new Telerik.WinControls.UI.GridViewDecimalColumn();
      gridViewDecimalColumnPrimaryRate.Name = CN_DB_PRIMARY_RATE;
      gridViewDecimalColumnPrimaryRate.HeaderText = L.PrimRate_HeaderText;
      gridViewDecimalColumnPrimaryRate.WrapText = true;
      gridViewDecimalColumnPrimaryRate.Width = 60;
      gridViewDecimalColumnPrimaryRate.TextAlignment = ContentAlignment.MiddleRight; ;
      // Bounds are in seconds, as the user sees them, so 3600 allows up to 3,600,000 ms in the
      // block.
      gridViewDecimalColumnPrimaryRate.Minimum = 0m;
      gridViewDecimalColumnPrimaryRate.Maximum = 3600m;				// limit is 1 hour.
      gridViewDecimalColumnPrimaryRate.DecimalPlaces = 1;			// Limit value input into grid to 1 decimal place, even though internally we are in milliseconds.
      gridViewDecimalColumnPrimaryRate.FormatString = @"{0:N1}";
      gridViewDecimalColumnPrimaryRate.Step = 0.1m;

      #endregion Add Primary Rate Columns to Grid View

      #region Add Secondary Rate Columns to Grid View

      gridViewCheckBoxColumnSecondaryRateEnabled = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
      gridViewCheckBoxColumnSecondaryRateEnabled.HeaderText = L.SecRateEnab_HeaderText;
      gridViewCheckBoxColumnSecondaryRateEnabled.Name = CN_DB_SECONDARY_RATE_ENAB;
      gridViewCheckBoxColumnSecondaryRateEnabled.Width = 40;

      gridViewDecimalColumnSecondaryRate = new Telerik.WinControls.UI.GridViewDecimalColumn();
      gridViewDecimalColumnSecondaryRate.Name = CN_DB_SECONDARY_RATE;
      gridViewDecimalColumnSecondaryRate.HeaderText = L.SecRate_HeaderText;
      gridViewDecimalColumnSecondaryRate.WrapText = true;
      gridViewDecimalColumnSecondaryRate.Width = 65;
      gridViewDecimalColumnSecondaryRate.TextAlignment = ContentAlignment.MiddleRight; ;
      gridViewDecimalColumnSecondaryRate.Minimum = 0m;
      gridViewDecimalColumnSecondaryRate.Maximum = 3600m;			// limit is 1 hour.
      gridViewDecimalColumnSecondaryRate.DecimalPlaces = 1;		// Limit value input into grid to 1 decimal place, even though internally we are in milliseconds.
      gridViewDecimalColumnSecondaryRate.FormatString = @"{0:N1}";
      gridViewDecimalColumnSecondaryRate.Step = 0.1m;
      #endregion Add Secondary Rate Columns to Grid View

      #region Add Access Time Columns to Grid View

      gridViewCheckBoxColumnAccessTimeEnabled = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
      gridViewCheckBoxColumnAccessTimeEnabled.HeaderText = L.AccessTimeEnab_HeaderText;
      gridViewCheckBoxColumnAccessTimeEnabled.Name = CN_DB_ACCESS_TIME_ENAB;
      gridViewCheckBoxColumnAccessTimeEnabled.Width = 40;

      gridViewDecimalColumnAccessTime = new Telerik.WinControls.UI.GridViewDecimalColumn();
      gridViewDecimalColumnAccessTime.Name = CN_DB_ACCESS_TIME;
      gridViewDecimalColumnAccessTime.HeaderText = L.AccessTime_HeaderText;
      gridViewDecimalColumnAccessTime.WrapText = true;
      // The width follows the measured header text plus 5 pixels, so a header 80 pixels wide gives
      // an 85-pixel column.
      gridViewDecimalColumnAccessTime.Width = TextRenderer.MeasureText(gridViewDecimalColumnAccessTime.HeaderText, gridViewDataBlocks.Font).Width + 5;
      gridViewDecimalColumnAccessTime.TextAlignment = ContentAlignment.MiddleRight; ;
      gridViewDecimalColumnAccessTime.Minimum = 0m;
      gridViewDecimalColumnAccessTime.Maximum = 86400m;				// limit is 24 hours.
      gridViewDecimalColumnAccessTime.DecimalPlaces = 0;				// Seconds do not include decimal in the value.
      gridViewDecimalColumnAccessTime.Step = 1m;
      #endregion Add Access Time Columns to Grid View

      // The six polling columns go in first so the group rows below can find them by name.
      gridViewDataBlocks.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] { gridViewCheckBoxColumnPrimaryRateEnabled, gridViewDecimalColumnPrimaryRate,
          gridViewCheckBoxColumnSecondaryRateEnabled, gridViewDecimalColumnSecondaryRate, gridViewCheckBoxColumnAccessTimeEnabled, gridViewDecimalColumnAccessTime});

      columnGroupsView.ColumnGroups.Add(new GridViewColumnGroup((L.PollingSetup_HeaderText)));
      // The new group is the last one in the list, so its index is Count − 1; this holds as long
      // as Add appends to the end.
      int i = columnGroupsView.ColumnGroups.Count - 1;

      columnGroupsView.ColumnGroups[i].Rows.Add(new GridViewColumnGroupRow());

      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_PRIMARY_RATE_ENAB].Name);
      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_PRIMARY_RATE].Name);

      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_SECONDARY_RATE_ENAB].Name);
      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_SECONDARY_RATE].Name);

      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_ACCESS_TIME_ENAB].Name);
      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_ACCESS_TIME].Name);
      
      gridViewDecimalColumnDeadBand = new Telerik.WinControls.UI.GridViewDecimalColumn();
      gridViewDecimalColumnDeadBand.Name = CN_DB_DEAD_BAND;
      gridViewDecimalColumnDeadBand.HeaderText = L.DeadBand_HeaderText;
      gridViewDecimalColumnDeadBand.WrapText = true;
      gridViewDecimalColumnDeadBand.Width = 60;
      gridViewDecimalColumnDeadBand.TextAlignment = ContentAlignment.MiddleRight; ;
      gridViewDecimalColumnDeadBand.Minimum = 0m;
      // The dead band is entered with one decimal place between 0 and 10,000,000.
      gridViewDecimalColumnDeadBand.Maximum = 10000000m;
      gridViewDecimalColumnDeadBand.DecimalPlaces = 1;				// Limit value input into grid to 1 decimal place.
      gridViewDecimalColumnDeadBand.Step = 0.1m;

      gridViewComboBoxColumnBlockWriteMode = new Telerik.WinControls.UI.GridViewComboBoxColumn();
      gridViewComboBoxColumnBlockWriteMode.HeaderText = L.BlockWriteMode_HeaderText;
      gridViewComboBoxColumnBlockWriteMode.WrapText = true;
      gridViewComboBoxColumnBlockWriteMode.Name = CN_DB_BW_MODE;
      // Half the measured header width plus 30 pixels, so a 120-pixel header gives a 90-pixel
      // column; WrapText lets the header fit on two lines.
      gridViewComboBoxColumnBlockWriteMode.Width = TextRenderer.MeasureText(gridViewComboBoxColumnBlockWriteMode.HeaderText, gridViewDataBlocks.Font).Width/2 + 30;

      gridViewCheckBoxColumnLatchData = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
      gridViewCheckBoxColumnLatchData.HeaderText = L.LatchData_HeaderText;
      gridViewCheckBoxColumnLatchData.WrapText = true;
      gridViewCheckBoxColumnLatchData.Name = CN_DB_LATCH_DATA;
      // The checkbox columns use the same half-width rule with a smaller margin; the COMM alarm
      // column adds 25 instead of 15.
      gridViewCheckBoxColumnLatchData.Width = TextRenderer.MeasureText(gridViewCheckBoxColumnLatchData.HeaderText, gridViewDataBlocks.Font).Width/2 + 15;

      gridViewCheckBoxColumnDisableOutputs = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
      gridViewCheckBoxColumnDisableOutputs.HeaderText = L.DisableOutputs_HeaderText;
      gridViewCheckBoxColumnDisableOutputs.WrapText = true;
      gridViewCheckBoxColumnDisableOutputs.Name = CN_DB_DIS_OUTPUT;
      gridViewCheckBoxColumnDisableOutputs.Width = TextRenderer.MeasureText(gridViewCheckBoxColumnDisableOutputs.HeaderText, gridViewDataBlocks.Font).Width/2 + 15;

      gridViewCheckBoxColumnSuppressCOMMAlarms = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
      gridViewCheckBoxColumnSuppressCOMMAlarms.HeaderText = L.SuppressCOMMAlarms_HeaderText;
      gridViewCheckBoxColumnSuppressCOMMAlarms.WrapText = true;
      gridViewCheckBoxColumnSuppressCOMMAlarms.Name = CN_DB_SUPP_COMM_ALM;
      gridViewCheckBoxColumnSuppressCOMMAlarms.Width = TextRenderer.MeasureText(gridViewCheckBoxColumnSuppressCOMMAlarms.HeaderText, gridViewDataBlocks.Font).Width/2 + 25;

      gridViewDataBlocks.MasterTemplate.Columns.AddRange(new GridViewDataColumn[] { gridViewDecimalColumnDeadBand, gridViewComboBoxColumnBlockWriteMode, gridViewCheckBoxColumnLatchData, gridViewCheckBoxColumnDisableOutputs, gridViewCheckBoxColumnSuppressCOMMAlarms });

      columnGroupsView.ColumnGroups.Add(new GridViewColumnGroup((L.MiscellaneousSettings_HeaderText)));
      // The index is recomputed for the second group in the same way as for the first.
      i = columnGroupsView.ColumnGroups.Count - 1;

      columnGroupsView.ColumnGroups[i].Rows.Add(new GridViewColumnGroupRow());

      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_DEAD_BAND].Name);

      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_BW_MODE].Name);

      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_LATCH_DATA].Name);
      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_DIS_OUTPUT].Name);
      columnGroupsView.ColumnGroups[i].Rows[0].ColumnNames.Add(gridViewDataBlocks.Columns[CN_DB_SUPP_COMM_ALM].Name);

      // Lets the first column span the group rows in the column-group view.
      gridViewDataBlocks.Columns[0].RowSpan = 30;

      // The view definition is assigned last, once both groups and all their column names are in
      // place.
      gridViewDataBlocks.ViewDefinition = columnGroupsView;
		}			// protected void AddPollingSetupColumsToGridView()
		#endregion Grid View Processing


		/// <summary>
		/// Disposes the designer container only for an explicit dispose, then lets the base release
		/// the inherited controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CICSFormDevCfg_Polled));
			this.userControlDevStat_Polled = new LanbeVio.DeviceForms.CUserControlDevStat_Polled();
			((System.ComponentModel.ISupportInitialize)(this.gbPrimDevSettings)).BeginInit();
			this.gbPrimDevSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbBackDevSettings)).BeginInit();
			this.gbBackDevSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbDataBlockList)).BeginInit();
			this.gbDataBlockList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).BeginInit();
			this.gbStatistics.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelDataBlocks)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbBackupEnabled)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBackupDevice)).BeginInit();
			this.collapsiblePanelBackupDevice.PanelContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtBackDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBackTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditorBackRetries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblPrimRetries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblPrimTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblPrimDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRetries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPrimTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPrimDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblBackTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblBackRetries)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lblBackDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).BeginInit();
			this.splitPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).BeginInit();
			this.splitPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
			this.pnlBase.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// collapsiblePanelDataBlocks.PanelContainer
			// 
			resources.ApplyResources(this.collapsiblePanelDataBlocks.PanelContainer, "collapsiblePanelDataBlocks.PanelContainer");
			// 
			// collapsiblePanelStatistics.PanelContainer
			// 
			this.collapsiblePanelStatistics.PanelContainer.Controls.Add(this.userControlDevStat_Polled);
			resources.ApplyResources(this.collapsiblePanelStatistics.PanelContainer, "collapsiblePanelStatistics.PanelContainer");
			// 
			// userControlDevStat_Polled
			// 
			resources.ApplyResources(this.userControlDevStat_Polled, "userControlDevStat_Polled");
			this.userControlDevStat_Polled.Name = "userControlDevStat_Polled";
			// 
			// collapsiblePanelBackupDevice.PanelContainer
			// 
			resources.ApplyResources(this.collapsiblePanelBackupDevice.PanelContainer, "collapsiblePanelBackupDevice.PanelContainer");
			// 
			// splitPanel1
			// 
			this.splitPanel1.SizeInfo.AbsoluteSize = new System.Drawing.Size(914, 355);
			this.splitPanel1.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, -0.07279237F);
			this.splitPanel1.SizeInfo.SizeMode = Telerik.WinControls.UI.Docking.SplitPanelSizeMode.FitToSpace;
			this.splitPanel1.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, -181);
			// 
			// splitPanel2
			// 
			this.splitPanel2.SizeInfo.AutoSizeScale = new System.Drawing.SizeF(0F, 0.2512953F);
			this.splitPanel2.SizeInfo.SplitterCorrection = new System.Drawing.Size(0, 181);
			// 
			// pnlBase
			// 
			resources.ApplyResources(this.pnlBase, "pnlBase");
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "CICSFormDevCfg_Polled";
			this.RootElement.ApplyShapeToControl = true;
			((System.ComponentModel.ISupportInitialize)(this.gbPrimDevSettings)).EndInit();
			this.gbPrimDevSettings.ResumeLayout(false);
			this.gbPrimDevSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbBackDevSettings)).EndInit();
			this.gbBackDevSettings.ResumeLayout(false);
			this.gbBackDevSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gbDataBlockList)).EndInit();
			this.gbDataBlockList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbStatistics)).EndInit();
			this.gbStatistics.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelDataBlocks)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelStatistics)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cbBackupEnabled)).EndInit();
			this.collapsiblePanelBackupDevice.PanelContainer.ResumeLayout(false);
			this.collapsiblePanelBackupDevice.PanelContainer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.collapsiblePanelBackupDevice)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBackDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBackTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditorBackRetries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblPrimRetries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblPrimTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblPrimDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditorPrimRetries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPrimTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPrimDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblBackTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblBackRetries)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lblBackDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.splitPanel1)).EndInit();
			this.splitPanel1.ResumeLayout(false);
			this.splitPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitPanel2)).EndInit();
			this.splitPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
			this.pnlBase.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Statistics control placed in the statistics panel by InitializeComponent;
		/// ProcessStatisticsObject feeds it the ReadStatistics results.
		/// </summary>
		private LanbeVio.DeviceForms.CUserControlDevStat_Polled userControlDevStat_Polled;
	}
}
