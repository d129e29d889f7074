using System;
using System.Drawing;
using System.Linq.Expressions;
using ICSClassLibrary;
using System.Windows.Forms;
using ICSErrorLogger;
using static OPCUAClassLibrary.OPCUAErrors;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace ICSForms
{
    /// <summary>
    /// Small helpers shared by the forms: grid colours of disabled rows, the column an edit belongs
    /// to, toggle switch texts and the display of OPC UA errors.
    /// </summary>
    public static class CGuiUtils
    {
        public static Color GridViewBackColor_Disabled { get; } = Color.Gainsboro;
        public static Color GridViewBackColor_SelectedDisabled { get; } = Color.DarkGray;

        /// <summary>
        /// The name of the column whose cell is being edited; sender is the grid or its editor.
        /// </summary>
        public static string GetGridViewColumnName(object sender)
        {
            if (sender is RadGridView gridView)
            {
                return gridView.CurrentColumn != null ? gridView.CurrentColumn.Name : string.Empty;
            }
            if (sender is BaseGridEditor editor && editor.OwnerElement is GridCellElement cell)
            {
                return cell.ColumnInfo.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// The name of the property a grid column is bound to, e.g.
        /// gridView.GetPropertyName(() => item.Name) gives "Name".
        /// </summary>
        public static string GetPropertyName<T>(this RadGridView gridView, Expression<Func<T>> propertyExpression)
        {
            return CExtensionMethods.GetPropertyName(gridView, propertyExpression);
        }

        /// <summary>
        /// Gives every toggle switch below the controls its On/Off texts.
        /// </summary>
        public static void ApplyToggleSwitchLocalization(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is RadToggleSwitch toggleSwitch)
                {
                    toggleSwitch.OnText = "On";
                    toggleSwitch.OffText = "Off";
                }
                ApplyToggleSwitchLocalization(control.Controls);
            }
        }

        public static string GetOPCUAErrorText(CServiceError serviceError)
        {
            string text = string.Format("OPC UA server call failed: {0} ({1}, {2}).", serviceError.Status, serviceError.ServiceStatus, serviceError.ServerStatus);
            return string.IsNullOrEmpty(serviceError.ServerText) ? text : text + " " + serviceError.ServerText;
        }

        /// <summary>
        /// Logs the error and shows it to the user.
        /// </summary>
        public static void HandleOPCUAError(CServiceError serviceError, Form owner)
        {
            string text = GetOPCUAErrorText(serviceError);
            CErrorLogger.LogError(text);
            RadMessageBox.Show(owner, text, "", MessageBoxButtons.OK, RadMessageIcon.Error);
        }
    }
}
