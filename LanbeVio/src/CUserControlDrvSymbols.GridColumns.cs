/*
 * Builds the columns of the symbol grid from a set of flags, adding one Telerik column for each
 * requested flag in a fixed order and binding each column to a property of the symbol grid item
 * type. The method first clears the grid and sets its layout, so every call rebuilds the column
 * set rather than adding to it. Each column built from a flag is named after that flag, so other
 * code can find it by the flag's name. The symbol-name and address headers come from the hosting
 * form, and three link columns depend on a service-mode bit in the application configuration
 * rather than on the flags.
 */
namespace LanbeVio
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Telerik.WinControls.UI;
	using System.Collections.Concurrent;
	using System.Linq.Expressions;
	using ICSForms;

	#endregion

	public partial class CUserControlDrvSymbols : UserControl
	{
		/// <summary>
		/// The order of the checks below sets the left-to-right order of the columns. HasFlag is
		/// true only when every bit of the tested value is also set in columnMap. If columnMap has
		/// none of the tested flags, only the service-mode link columns can appear.
		/// </summary>
		private void InitializeGridViewColums(EGridColumns columnMap)
		{
			// Columns are defined by hand below; with auto-generation on, the grid would also
			// create columns of its own from the bound data source.
			this.gridViewSymbols.AutoGenerateColumns = false;
			this.gridViewSymbols.MultiSelect = true;
			// Clearing first means a second call replaces the columns instead of adding a
			// duplicate of each one.
			this.gridViewSymbols.MasterTemplate.Columns.Clear();

			this.gridViewSymbols.ShowRowHeaderColumn = false;
			this.gridViewSymbols.TableElement.TableHeaderHeight = 50;
			this.gridViewSymbols.AutoSize = true;
			this.gridViewSymbols.MasterTemplate.AllowAutoSizeColumns = true;
			// In Fill mode the columns stretch to the grid's width, bounded by each column's
			// MinWidth and MaxWidth. Where the two values are equal, such as 65 and 65, the width
			// is fixed.
			this.gridViewSymbols.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;

			if (columnMap.HasFlag(EGridColumns.ValidityIconColumn))
			{
				var col = new GridViewImageColumn();
				// Enum.GetName gives the flag's own name as text, e.g. "ValidityIconColumn", which
				// becomes the column's Name.
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.ValidityIconColumn);
				// The property name is read from the lambda expression, so the binding follows the
				// property if it is renamed through refactoring.
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.ValidityIcon);
				col.HeaderText = Properties.Strings.Valid_HeaderText;
				col.Width = 30;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.EguTypeColumn))
			{
				// ValueMember and DisplayMember name the same property, so the value stored in the
				// cell and the text shown in the list are the same string.
				var col = new GridViewComboBoxColumn();
				col.DataType = typeof(string);
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.EguTypeColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.EguTypeStr);
				col.HeaderText = Properties.Strings.HeaderText_EguType;
				col.ValueMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.EguTypeStr);
				col.DisplayMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.EguTypeStr);
				col.MinWidth = 65;
				col.MaxWidth = 65;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			// The symbol-name and address columns are the only ones that allow filtering; all
			// other columns set AllowFiltering to false.
			if (columnMap.HasFlag(EGridColumns.SymbolNameColumn))
			{
				var col = new GridViewTextBoxColumn();
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.SymbolNameColumn);
				// The header text comes from the hosting form. If the control has no parent form
				// yet, ParentForm is null and neither test matches, so HeaderText keeps the
				// column's default.
				if (this.ParentForm is CBaseSymForm)
				{
					col.HeaderText = (this.ParentForm as CFormDrvSymbols).ParentCfgForm.SymbolTableSymbolColumnHeaderText;
				}
				else if (this.ParentForm is CBaseCfgForm)
				{
					col.HeaderText = (this.ParentForm as CBaseCfgForm).SymbolTableSymbolColumnHeaderText;
				}
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.SymbolName);
				// MaxLength caps how many characters the cell editor accepts; 50 here, 256 for the
				// address column.
				col.MaxLength = 50;
				col.TextAlignment = ContentAlignment.MiddleLeft;
				col.MinWidth = 120;
				// HeaderCells best-fit sizes the column to its header text, with MinWidth as the
				// lower bound.
				col.AutoSizeMode = BestFitColumnMode.HeaderCells;
				col.AllowFiltering = true;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}
			// These three columns are controlled by a bit in the service-mode flags of the
			// application configuration, not by columnMap. When shown, they sit between the
			// symbol-name column and the device column.
			if ((parent.AppConfig.ServiceMode & CICSAppConfig.EServiceFlags.showSymTableLinking) != 0)
			{     //Zeig mal die Symboltabellen Linkview

				// Unlike the flag-driven columns, these use fixed names and fixed English header
				// texts that are not taken from the string resources.
				var colSymHandle = new GridViewTextBoxColumn();
				colSymHandle.Name = "HandleColumn";
				colSymHandle.HeaderText = "Handle";
				colSymHandle.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.Handle);
				colSymHandle.MaxLength = 45;
				colSymHandle.MinWidth = 45;
				colSymHandle.AutoSizeMode = BestFitColumnMode.HeaderCells;
				this.gridViewSymbols.MasterTemplate.Columns.Add(colSymHandle);

				var colLinkBackward = new GridViewTextBoxColumn();
				colLinkBackward.Name = "LinkBackwardColumn";
				colLinkBackward.HeaderText = "Back Link";
				colLinkBackward.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.LinkBackward);
				colLinkBackward.MaxLength = 45;
				colLinkBackward.MinWidth = 45;
				colLinkBackward.AutoSizeMode = BestFitColumnMode.HeaderCells;
				this.gridViewSymbols.MasterTemplate.Columns.Add(colLinkBackward);

				var colLinkForward = new GridViewTextBoxColumn();
				colLinkForward.Name = "LinkForwardColumn";
				colLinkForward.HeaderText = "Forward Link";
				colLinkForward.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.LinkForward);
				colLinkForward.MaxLength = 45;
				colLinkForward.MinWidth = 45;
				colLinkForward.AutoSizeMode = BestFitColumnMode.HeaderCells;
				this.gridViewSymbols.MasterTemplate.Columns.Add(colLinkForward);
			}
			if (columnMap.HasFlag(EGridColumns.DeviceNameColumn))
			{
				// Device, data block and memory area columns share the same layout: string combo
				// boxes between 80 and 100 pixels wide, with no filtering.
				var col = new GridViewComboBoxColumn();
				col.DataType = typeof(string);
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.DeviceNameColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DeviceName);
				col.HeaderText = Properties.Strings.Device_HeaderText;
				col.ValueMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DeviceName);
				col.DisplayMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DeviceName);
				col.MinWidth = 80;
				col.MaxWidth = 100;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.DataBlockNameColumn))
			{
				var col = new GridViewComboBoxColumn();
				col.DataType = typeof(string);
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.DataBlockNameColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DataBlockName);
				col.HeaderText = Properties.Strings.DataBlock_HeaderText;
				col.ValueMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DataBlockName);
				col.DisplayMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DataBlockName);
				col.MinWidth = 80;
				col.MaxWidth = 100;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			// Same header-text lookup as the symbol-name column, reading the address header from
			// the hosting form instead.
			if (columnMap.HasFlag(EGridColumns.PhysAddressColumn))
			{
				var col = new GridViewTextBoxColumn();
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.PhysAddressColumn);
				if (this.ParentForm is CBaseSymForm)
				{
					col.HeaderText = (this.ParentForm as CFormDrvSymbols).ParentCfgForm.SymbolTableAddressColumnHeaderText;
				}
				else if (this.ParentForm is CBaseCfgForm)
				{
					col.HeaderText = (this.ParentForm as CBaseCfgForm).SymbolTableAddressColumnHeaderText;
				}
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.PhysAddress);
				col.MaxLength = 256;
				col.TextAlignment = ContentAlignment.MiddleLeft;
				col.MinWidth = 120;
				col.AutoSizeMode = BestFitColumnMode.HeaderCells;
				col.AllowFiltering = true;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.MemAreaColumn))
			{
				var col = new GridViewComboBoxColumn();
				col.DataType = typeof(string);
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.MemAreaColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.MemAreaStr);
				col.HeaderText = Properties.Strings.MemoryArea_HeaderText;
				col.ValueMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.MemAreaStr);
				col.DisplayMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.MemAreaStr);
				col.MinWidth = 80;
				col.MaxWidth = 100;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.DataTypeColumn))
			{
				// Unlike the other combo columns, this one sets no ValueMember or DisplayMember.
				var col = new GridViewComboBoxColumn();
				col.DataType = typeof(string);
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.DataTypeColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DataTypeString);
				col.HeaderText = Properties.Strings.DataType_HeaderText;
				col.MinWidth = 60;
				col.MaxWidth = 140;
				// DropDownList style lets the user pick only an entry from the list and not type
				// free text.
				col.DropDownStyle = Telerik.WinControls.RadDropDownStyle.DropDownList;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.DbNoColumn))
			{
				// Decimal columns edit their cells as numbers; IsVisible is set explicitly, while
				// the other columns keep the default.
				var col = new GridViewDecimalColumn();
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.DbNoColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DbNo);
				col.HeaderText = Properties.Strings.HeaderText_DBNo;
				col.IsVisible = true;
				col.MinWidth = 55;
				col.MaxWidth = 75;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.ObNoColumn))
			{
				var col = new GridViewDecimalColumn();
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.ObNoColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.DbNo);
				col.HeaderText = Properties.Strings.HeaderText_OBNo;
				col.IsVisible = true;
				col.MinWidth = 55;
				col.MaxWidth = 75;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.ByteIndexColumn))
			{
				var col = new GridViewDecimalColumn();
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.ByteIndexColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.ByteIndex);
				col.HeaderText = Properties.Strings.ByteIndex_HeaderText;
				// Numeric columns are right-aligned so digits line up. Byte index and bit number
				// have fixed widths of 55 and 35 pixels.
				col.TextAlignment = ContentAlignment.MiddleRight;
				col.MinWidth = 55;
				col.MaxWidth = 55;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.BitNoColumn))
			{
				var col = new GridViewDecimalColumn();
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.BitNoColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.BitNo);
				col.HeaderText = Properties.Strings.Bit_HeaderText;
				col.TextAlignment = ContentAlignment.MiddleRight;
				col.MinWidth = 35;
				col.MaxWidth = 35;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.SignalCondColumn))
			{
				// The signal condition and hardware option columns are string combo boxes. Each
				// binds one property for value, display and field, like the other combo columns.
				var col = new GridViewComboBoxColumn();
				col.DataType = typeof(string);
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.SignalCondColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.SignalCondName);
				col.HeaderText = Properties.Strings.SignalCond_HeaderText;
				col.ValueMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.SignalCondName);
				col.DisplayMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.SignalCondName);
				col.MinWidth = 85;
				col.MaxWidth = 85;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}

			if (columnMap.HasFlag(EGridColumns.HardwareOptionColumn))
			{
				var col = new GridViewComboBoxColumn();
				col.DataType = typeof(string);
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.HardwareOptionColumn);
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.HardwareOptionName);
				col.HeaderText = Properties.Strings.HeaderText_HardwareOption;
				col.ValueMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.HardwareOptionName);
				col.DisplayMember = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.HardwareOptionName);
				col.MinWidth = 65;
				col.MaxWidth = 85;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}


			if (columnMap.HasFlag(EGridColumns.CurrentValueColumn))
			{
				// The current value column is the last in the order, so it appears rightmost.
				var col = new GridViewTextBoxColumn();
				col.Name = Enum.GetName(typeof(EGridColumns), EGridColumns.CurrentValueColumn);
				col.HeaderText = Properties.Strings.CurrentValue_HeaderText;
				col.FieldName = this.gridViewSymbols.GetPropertyName(() => CSymbolGridItemPhys.dummy.CurrentValue);
				col.MaxLength = 50;
				col.TextAlignment = ContentAlignment.MiddleRight;
				col.MinWidth = 75;
				// The column is read-only, so the grid shows the value but does not let the user
				// edit it.
				col.ReadOnly = true;
				col.AllowFiltering = false;
				this.gridViewSymbols.MasterTemplate.Columns.Add(col);
			}
		}
	}

}
