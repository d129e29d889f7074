/*
 * Edits a grid cell's scan time, held as text in a popup editor's text box. Accepted forms are a
 * digit, a comma or period and one or two digits for fractions of a second; one or two digits for
 * seconds; or one or two digits followed by M for minutes or H for hours. Opening the popup reads
 * the text to pick the unit radio button and the spin editor's range and value. Each radio button
 * resets the range for its unit, and closing writes the spin value plus the unit suffix back as
 * text. Typed text is checked by ValidateScanTimeString. CreateEditorElement must run before any
 * popup use because it connects the controls and event handlers. ValidationSuccEventArgs carries a
 * grid item and a Handled flag for an event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Globalization;

using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;

namespace LanbeVio
{
    /// <summary>
    /// Event Args that is used to raise the event for the validation success for Name and Label properties acrosss the Symbol grid views.
    /// </summary>
    public class ValidationSuccEventArgs : EventArgs
    {
        /// <summary>
        /// Grid item the event refers to; set only by the constructor and exposed read-only through
        /// GridDataItem.
        /// </summary>
        private CSymbolGridItemBase gridDataItem;

        public ValidationSuccEventArgs(CSymbolGridItemBase gridDataItem)
        {
            this.gridDataItem = gridDataItem;
        }

        /// <summary>
        /// Set to true, if this event has been handled.
        /// </summary>
        public bool Handled { get; set; }


        #region Getter

        public CSymbolGridItemBase GridDataItem
        {
            get
            {
                return gridDataItem;
            }
        }

        #endregion

    }



    /// <summary>
    /// Summary description for CICSiFIXScanTimePopupEditor.
    /// </summary>
    public class CICSiFIXScanTimePopupEditor : BaseGridEditor
    {

        #region Declaration of class members

        private CICSFormMain parent;

        private RadGridView gridView;

        /// <summary>
        /// Supplies the panel, radio buttons, spin editor and OK button shown in the popup; created
        /// once in the constructor, so every edit made with this editor reuses the same controls.
        /// </summary>
        private CFormPopUpEditors popUpEditors;

        /// <summary>
        /// Created with the editor; CreateEditorElement attaches the container as its popup content
        /// and wraps it for the grid.
        /// </summary>
        private RadPopupEditor popupEditor = new RadPopupEditor();

        private RadPopupContainer container = new RadPopupContainer();

        #endregion

        #region constructor

        public CICSiFIXScanTimePopupEditor(CICSFormMain _parent, RadGridView _gridView)
        {
            parent = _parent;

            gridView = _gridView;

            popUpEditors = new CFormPopUpEditors(parent, gridView);
        }

        #endregion


        #region Getter / Setter

        public string DisplayMember { get; set; }

        #endregion


        #region Editing related overrides and event handlings for this custom grid PopupEditor

        /// <summary>
        /// Focuses the text box after the base setup so typing goes straight into the cell text.
        /// </summary>
        public override void BeginEdit()
        {
            base.BeginEdit();   

            popupEditor.TextBoxElement.TextBoxItem.TextBoxControl.Focus();         
        }


        public override bool EndEdit()
        {
            return base.EndEdit();
        }


        /// <summary>
        /// The cell value is the raw text of the box, so the grid receives strings such as "0.25",
        /// "12", "30M" or "6H".
        /// </summary>
        public override object Value
        {
            get
            {
                return popupEditor.TextBoxElement.TextBoxItem.TextBoxControl.Text;
            }
            set
            {
                // Null becomes "1". This is how invalid input from ValidateScanTimeString, and a
                // close with no unit selected, end up as one second.
                if (value == null)
                {
                    popupEditor.TextBoxElement.TextBoxItem.TextBoxControl.Text = "1";
                }
                else
                {
                    popupEditor.TextBoxElement.TextBoxItem.TextBoxControl.Text = value.ToString();
                }
            }
        }


        /// <summary>
        /// Creating a editor (PopupEdior) for this grid cell
        /// </summary>
        protected override RadElement CreateEditorElement()
        {
            // Apply Container to the PopupEditor
            popupEditor.AssociatedControl = this.container;

            // Set dropdown style
            popupEditor.DropDownStyle = RadDropDownStyle.DropDownList;

            // update size of popup window
            this.container.Width = popUpEditors.popupContainerScanTime.Width;
            // The popup container copies the prepared panel's width, height and back colour so the
            // hosted panel fits exactly.
            this.container.Height = popUpEditors.popupContainerScanTime.Size.Height;


            // Set backcolor of popup container to backcolor of grid row cell
            this.container.BackColor = popUpEditors.popupContainerScanTime.BackColor;

            // Pass the popup panel to Container.
            container.Controls.Add(popUpEditors.popupContainerScanTime.PanelContainer);


            // Event for popup editor
            popupEditor.TextBoxElement.TextChanged += popupEditor_TextChanged;

            // Opening loads the spin editor from the current text; closing writes the spin editor
            // back to the text.
            popupEditor.PopupOpening += popupEditorScanTime_PopupOpening;

            popupEditor.PopupClosing += popupEditorScanTime_PopupClosing;

            
            // Event handling for the controls on popupContainerScanTime panel
            popUpEditors.radioButtonSTSecondsFraction.ToggleStateChanged += radioButtonSTSecondsFraction_ToggleStateChanged;

            // These handlers only adjust the spin editor's range for the selected unit.
            popUpEditors.radioButtonSTSeconds.ToggleStateChanged += radioButtonSTSeconds_ToggleStateChanged;
            popUpEditors.radioButtonSTMinutes.ToggleStateChanged += radioButtonSTMinutes_ToggleStateChanged;
            popUpEditors.radioButtonSTHours.ToggleStateChanged += radioButtonSTHours_ToggleStateChanged;

            // OK only closes the popup; the closing handler does the write-back.
            popUpEditors.btnScanTimeOk.Click += btnScanTimeOk_Click;

            // Wraps the popup editor control in a RadHostItem so the grid can host it as an
            // element.
            RadHostItem adapter = new RadHostItem(this.popupEditor);
            return adapter;
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Typing "1X" makes validation return null, so the Value setter writes "1". Setting the
        /// text raises this handler again, and it stops there because "1" is valid.
        /// </summary>
        private void popupEditor_TextChanged(object sender, EventArgs e)
        {
            string value = popupEditor.TextBoxElement.TextBoxItem.TextBoxControl.Text;
            Value = ValidateScanTimeString(value);
        }

        private void popupEditorScanTime_PopupOpening(object sender, CancelEventArgs e)
        {
            try
            {
                // Any exception in this block, including a sender that is not a
                // RadPopupEditorElement or a failed conversion, is swallowed by the catch. In that
                // case the popup opens with whatever the spin editor last held.
                RadPopupEditorElement radPopupEditorElement = sender as RadPopupEditorElement;

                // The spin editor is loaded only once the popup form exists and contains the
                // panel.
                if ( (radPopupEditorElement.PopupContainerForm != null) && (radPopupEditorElement.PopupContainerForm.Controls.Count > 0)) 
                { 

                string valueString = Value.ToString();
                // Empty text opens as 1 second.
                if (String.IsNullOrEmpty(valueString))
                {
                    popUpEditors.spinEditorScanTime.Minimum = 1;
                    popUpEditors.spinEditorScanTime.Maximum = 59;
                    popUpEditors.spinEditorScanTime.Increment = 1;

                    popUpEditors.spinEditorScanTime.DecimalPlaces = 0;

                    popUpEditors.radioButtonSTSeconds.ToggleState = ToggleState.On;
                    popUpEditors.spinEditorScanTime.Value = 1;
                }
                else if (Regex.IsMatch(valueString, @"^\d[,.]\d\d?$", RegexOptions.Multiline))
                {
                    // For "0,25" the range becomes 0.05 to 0.99 in steps of 0.01, with Fraction
                    // selected and the value 0.25.
                    popUpEditors.spinEditorScanTime.Minimum = 0.05M;
                    popUpEditors.spinEditorScanTime.Maximum = 0.99M;
                    popUpEditors.spinEditorScanTime.Increment = 0.01M;

                    popUpEditors.spinEditorScanTime.DecimalPlaces = 2;

                    popUpEditors.radioButtonSTSecondsFraction.ToggleState = ToggleState.On;
                    // The separator is turned into a period and parsed with InvariantCulture, so a
                    // fraction reads back the same whichever decimal separator it was written with.
                    popUpEditors.spinEditorScanTime.Value = Convert.ToDecimal(valueString.Replace(',', '.'), CultureInfo.InvariantCulture);
                }
                else if (Regex.IsMatch(valueString, @"^\d\d?$", RegexOptions.Multiline))
                {
                    // For "12" the range becomes 1 to 59, with Seconds selected and the value 12.
                    popUpEditors.spinEditorScanTime.Minimum = 1;
                    popUpEditors.spinEditorScanTime.Maximum = 59;
                    popUpEditors.spinEditorScanTime.Increment = 1;

                    popUpEditors.spinEditorScanTime.DecimalPlaces = 0;

                    popUpEditors.radioButtonSTSeconds.ToggleState = ToggleState.On;
                    popUpEditors.spinEditorScanTime.Value = Convert.ToDecimal(valueString);
                }
                else if (Regex.IsMatch(valueString, @"^\d\d?M$", RegexOptions.Multiline))
                {
                    // For "30M" the suffix is removed, giving 30 with Minutes selected and the
                    // range 1 to 59.
                    popUpEditors.spinEditorScanTime.Minimum = 1;
                    popUpEditors.spinEditorScanTime.Maximum = 59;
                    popUpEditors.spinEditorScanTime.Increment = 1;

                    popUpEditors.spinEditorScanTime.DecimalPlaces = 0;

                    popUpEditors.radioButtonSTMinutes.ToggleState = ToggleState.On;
                    popUpEditors.spinEditorScanTime.Value = Convert.ToDecimal(valueString.Replace("M", ""));
                }
                else if (Regex.IsMatch(valueString, @"^\d\d?H$", RegexOptions.Multiline))
                {
                   // For "6H" the suffix is removed, giving 6 with Hours selected and the range 1
                   // to 24.
                   popUpEditors.spinEditorScanTime.Minimum = 1;
                    popUpEditors.spinEditorScanTime.Maximum = 24;
                    popUpEditors.spinEditorScanTime.Increment = 1;

                    popUpEditors.spinEditorScanTime.DecimalPlaces = 0;

                    popUpEditors.radioButtonSTHours.ToggleState = ToggleState.On;
                    popUpEditors.spinEditorScanTime.Value = Convert.ToDecimal(valueString.Replace("H", ""));
                }

                    }

            }
            catch (Exception)
            {
             
            }


        }

        /// <summary>
        /// Builds the new text from whichever unit radio button is on; exceptions are swallowed, so
        /// a failure leaves the cell text unchanged.
        /// </summary>
        private void popupEditorScanTime_PopupClosing(object sender, CancelEventArgs e)
        {
            try
            {
                RadPopupEditorElement radPopupEditorElement = sender as RadPopupEditorElement;

                if ((radPopupEditorElement.PopupContainerForm != null) && (radPopupEditorElement.PopupContainerForm.Controls.Count > 0))
                {
                    // If no radio button is on, this stays null and the Value setter turns it into
                    // "1".
                    string newValues = null;

                    if (popUpEditors.radioButtonSTHours.ToggleState == ToggleState.On)
                    {
                        // A spin value of 6 with Hours selected gives "6H"; minutes work the same
                        // way with "M".
                        newValues = popUpEditors.spinEditorScanTime.Value.ToString() + "H";
                    }
                    else if (popUpEditors.radioButtonSTMinutes.ToggleState == ToggleState.On)
                    {
                        newValues = popUpEditors.spinEditorScanTime.Value.ToString() + "M";
                    }
                    else if (popUpEditors.radioButtonSTSeconds.ToggleState == ToggleState.On)
                    {
                        newValues = popUpEditors.spinEditorScanTime.Value.ToString();
                    }
                    else if (popUpEditors.radioButtonSTSecondsFraction.ToggleState == ToggleState.On)
                    {
                        // N2 gives two decimals with the installed UI culture's separator, for
                        // example "0.25" or "0,25". The fraction pattern accepts both, and opening
                        // parses either back.
                        newValues = popUpEditors.spinEditorScanTime.Value.ToString("N2", CultureInfo.InstalledUICulture);
                    }

                    // The text is replaced and the current cell redrawn only when the result
                    // differs, so reopening and closing without changes leaves the cell untouched.
                    if (Value.ToString() != newValues)
                    {
                        Value = newValues;
                        this.gridView.CurrentCell.Invalidate();
                    }
                }

            }
            catch (Exception)
            {

            }
        }

        private void btnScanTimeOk_Click(object sender, System.EventArgs e)
        {
            // Closing raises PopupClosing, which writes the spin value back to the cell text.
            this.popupEditor.PopupEditorElement.ClosePopup();
        }

        /// <summary>
        /// This range matches the one used when opening fraction text. Handlers ignore the Off
        /// transition, so only the newly selected button sets the range.
        /// </summary>
        private void radioButtonSTSecondsFraction_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (args.ToggleState == ToggleState.On)
            {
                popUpEditors.spinEditorScanTime.Minimum = 0.05M;
                popUpEditors.spinEditorScanTime.Maximum = 0.99M;
                popUpEditors.spinEditorScanTime.Increment = 0.01M;

                popUpEditors.spinEditorScanTime.DecimalPlaces = 2;
            }
        }
        private void radioButtonSTSeconds_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (args.ToggleState == ToggleState.On)
            {
                // Seconds use 1 to 59 whole units, as when opening plain digits.
                popUpEditors.spinEditorScanTime.Minimum = 1;
                popUpEditors.spinEditorScanTime.Maximum = 59;
                popUpEditors.spinEditorScanTime.Increment = 1;

                popUpEditors.spinEditorScanTime.DecimalPlaces = 0;
            }
        }

        private void radioButtonSTMinutes_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (args.ToggleState == ToggleState.On)
            {
                // Minutes use the same 1 to 59 whole-unit range as seconds.
                popUpEditors.spinEditorScanTime.Minimum = 1;
                popUpEditors.spinEditorScanTime.Maximum = 59;
                popUpEditors.spinEditorScanTime.Increment = 1;

                popUpEditors.spinEditorScanTime.DecimalPlaces = 0;
            }
        }
        private void radioButtonSTHours_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            if (args.ToggleState == ToggleState.On)
            {
                // Hours are limited to 1 to 24.
                popUpEditors.spinEditorScanTime.Minimum = 1;
                popUpEditors.spinEditorScanTime.Maximum = 24;
                popUpEditors.spinEditorScanTime.Increment = 1;

                popUpEditors.spinEditorScanTime.DecimalPlaces = 0;
            }
        }

        #endregion


        #region Private methods

        // Returns the given string if it is empty or a valid scan time value, otherwise null
        private string ValidateScanTimeString(string enteredScanTime)
        {
            // "0.5", "12", "12M" and "3H" are returned unchanged, while "100", "1.234" and "5S"
            // give null. With RegexOptions.Multiline, ^ and $ also match at line breaks, so text
            // passes when any one of its lines has an accepted form.
            bool bIsScanTimeStringValid = false;

            // Empty text is kept as it is, so the box can be cleared; opening the popup then
            // treats it as 1 second.
            if (String.IsNullOrEmpty(enteredScanTime))
            {
                bIsScanTimeStringValid = true;
            }
            else if (Regex.IsMatch(enteredScanTime, @"^\d[,.]\d\d?$", RegexOptions.Multiline))
            {
                bIsScanTimeStringValid = true;
            }
            else if (Regex.IsMatch(enteredScanTime, @"^\d\d?$", RegexOptions.Multiline))
            {
                bIsScanTimeStringValid = true;
            }
            else if (Regex.IsMatch(enteredScanTime, @"^\d\d?M$", RegexOptions.Multiline))
            {
                bIsScanTimeStringValid = true;
            }
            else if (Regex.IsMatch(enteredScanTime, @"^\d\d?H$", RegexOptions.Multiline))
            {
                bIsScanTimeStringValid = true;
            }
            
            if (bIsScanTimeStringValid)
            {
                return enteredScanTime;
            }
            else
            {
                // The caller stores this through the Value setter, which replaces null with "1".
                return null;
            }
        }

        #endregion
    }
}
