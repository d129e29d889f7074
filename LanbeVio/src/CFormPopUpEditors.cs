/*
 * Builds one popup editor and seven popup containers for editing symbol table and scan time cells,
 * each container holding labels and input controls stacked top to bottom by NewContainer. The
 * constructor creates every control and sets the spin editor ranges and decimal places. Callers
 * reach the controls through public fields, except the two engineering range text boxes, which are
 * read as parsed doubles. Change handlers on the engineering controls raise ValidationSuccessfull
 * only while Initialization is false, so code that fills the controls should set Initialization
 * first and clear it afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// The popup editors of the symbol table and of the scan time cells: one popup editor whose
    /// popup form shows one of the containers below (array, string options, scan time and the
    /// signal conditioning parameter sets). The grid's handlers move a container's panel into the
    /// popup when it opens and read the values back when it closes.
    /// </summary>
    public class CFormPopUpEditors
    {
        public delegate void ValidationSuccEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised when the values of the open container were checked and can be taken over.
        /// </summary>
        public event ValidationSuccEventHandler ValidationSuccessfull;

        private readonly CICSFormMain parent;
        private readonly RadGridView gridView;

        /// <summary>
        /// Created empty in the constructor and given no container there, so the caller chooses
        /// which container it shows.
        /// </summary>
        public RadPopupEditor PopupEditor;

        // array: data type and highest index
        public RadPopupContainer popupContainerArrayType;
        public RadDropDownList dropDownListArrayPopupDataType;
        public RadSpinEditor spinEditorArrayPopupMaxIndex;

        // string: length and option
        public RadPopupContainer popupContainerStringOptions;
        public RadSpinEditor spinEditorStringOptionPopupStringLen;
        public RadDropDownList dropDownListStringOptions;

        // scan time: value and unit
        public RadPopupContainer popupContainerScanTime;
        public RadSpinEditor spinEditorScanTime;
        public RadRadioButton radioButtonSTHours;
        public RadRadioButton radioButtonSTMinutes;
        public RadRadioButton radioButtonSTSeconds;
        public RadRadioButton radioButtonSTSecondsFraction;
        public RadButton btnScanTimeOk;

        // signal conditioning: engineering range only
        public RadPopupContainer popupContainerEguOnly2;
        /// <summary>
        /// Kept private and reached through EguOnly2EguMin, EguOnly2EguMax and their IsValid
        /// properties, which parse the text.
        /// </summary>
        private RadTextBox txtEguOnly2EguMin;
        private RadTextBox txtEguOnly2EguMax;

        // signal conditioning: raw and engineering points
        public RadPopupContainer popupContainerSignalCondId_RawAndEgu;
        public RadSpinEditor spinEditorId_RawAndEgu_EguMin;
        public RadSpinEditor spinEditorId_RawAndEgu_EguMax;
        public RadSpinEditor spinEditorId_RawAndEgu_RawMin;
        public RadSpinEditor spinEditorId_RawAndEgu_RawMax;

        // signal conditioning: sign and magnitude (shift and mask)
        public RadPopupContainer popupContainerSignalCondSm;
        public RadSpinEditor spinEditorShift;
        /// <summary>
        /// The mask boxes are added to their container highest index first, with each hex box
        /// followed by its binary box (4, 3, 2, 1).
        /// </summary>
        public RadTextBox txtMaskHex1, txtMaskHex2, txtMaskHex3, txtMaskHex4;
        public RadTextBox txtMaskBin1, txtMaskBin2, txtMaskBin3, txtMaskBin4;

        // signal conditioning: deadband
        public RadPopupContainer popupContainerSignalCondDeadband;
        public RadRadioButton radioButtonDeadbandAbs;
        public RadRadioButton radioButtonDeadbandRel;
        public RadSpinEditor spinEditorDeadbandValue;

        public CFormPopUpEditors(CICSFormMain parent, RadGridView gridView)
        {
            this.parent = parent;
            this.gridView = gridView;

            this.PopupEditor = new RadPopupEditor();

            this.dropDownListArrayPopupDataType = new RadDropDownList();
            // Uses a decimal range, so the full uint range of the highest index fits, and zero
            // decimal places keep it a whole number.
            this.spinEditorArrayPopupMaxIndex = NewSpinEditor(0, uint.MaxValue, 0);
            this.popupContainerArrayType = NewContainer(new Size(260, 90),
                NewLabel("Data type"), this.dropDownListArrayPopupDataType, NewLabel("Highest index"), this.spinEditorArrayPopupMaxIndex);

            // Limits string lengths to values from 1 to 254.
            this.spinEditorStringOptionPopupStringLen = NewSpinEditor(1, 254, 0);
            this.dropDownListStringOptions = new RadDropDownList();
            this.popupContainerStringOptions = NewContainer(new Size(260, 90),
                NewLabel("String length"), this.spinEditorStringOptionPopupStringLen, NewLabel("Option"), this.dropDownListStringOptions);

            // Three decimal places allow a fractional scan time such as 0.125. The radio buttons
            // choose the unit and are not grouped or checked here.
            this.spinEditorScanTime = NewSpinEditor(0, 86400, 3);
            this.radioButtonSTHours = new RadRadioButton { Text = "Hours" };
            this.radioButtonSTMinutes = new RadRadioButton { Text = "Minutes" };
            this.radioButtonSTSeconds = new RadRadioButton { Text = "Seconds" };
            this.radioButtonSTSecondsFraction = new RadRadioButton { Text = "Fraction of seconds" };
            this.btnScanTimeOk = new RadButton { Text = "OK" };
            this.popupContainerScanTime = NewContainer(new Size(260, 190),
                this.spinEditorScanTime, this.radioButtonSTHours, this.radioButtonSTMinutes, this.radioButtonSTSeconds, this.radioButtonSTSecondsFraction, this.btnScanTimeOk);

            this.txtEguOnly2EguMin = new RadTextBox();
            this.txtEguOnly2EguMax = new RadTextBox();
            // Both boxes share one handler, so an edit to either one rechecks the pair.
            this.txtEguOnly2EguMin.TextChanged += EguOnly2_TextChanged;
            this.txtEguOnly2EguMax.TextChanged += EguOnly2_TextChanged;
            this.popupContainerEguOnly2 = NewContainer(new Size(260, 90),
                NewLabel("EGU min"), this.txtEguOnly2EguMin, NewLabel("EGU max"), this.txtEguOnly2EguMax);

            // The engineering editors take any decimal value with three places, while the raw
            // editors take whole numbers from 0 to uint.MaxValue. Only the two engineering editors
            // are wired to Popup_ValueChanged, so raw edits raise no ValidationSuccessfull.
            this.spinEditorId_RawAndEgu_EguMin = NewSpinEditor(decimal.MinValue, decimal.MaxValue, 3);
            this.spinEditorId_RawAndEgu_EguMax = NewSpinEditor(decimal.MinValue, decimal.MaxValue, 3);
            this.spinEditorId_RawAndEgu_RawMin = NewSpinEditor(0, uint.MaxValue, 0);
            this.spinEditorId_RawAndEgu_RawMax = NewSpinEditor(0, uint.MaxValue, 0);
            this.spinEditorId_RawAndEgu_EguMin.ValueChanged += Popup_ValueChanged;
            this.spinEditorId_RawAndEgu_EguMax.ValueChanged += Popup_ValueChanged;
            this.popupContainerSignalCondId_RawAndEgu = NewContainer(new Size(260, 170),
                NewLabel("EGU min"), this.spinEditorId_RawAndEgu_EguMin, NewLabel("EGU max"), this.spinEditorId_RawAndEgu_EguMax,
                NewLabel("Raw min"), this.spinEditorId_RawAndEgu_RawMin, NewLabel("Raw max"), this.spinEditorId_RawAndEgu_RawMax);

            // Limits the shift to values from 0 to 15.
            this.spinEditorShift = NewSpinEditor(0, 15, 0);
            this.txtMaskHex1 = new RadTextBox(); this.txtMaskHex2 = new RadTextBox(); this.txtMaskHex3 = new RadTextBox(); this.txtMaskHex4 = new RadTextBox();
            this.txtMaskBin1 = new RadTextBox(); this.txtMaskBin2 = new RadTextBox(); this.txtMaskBin3 = new RadTextBox(); this.txtMaskBin4 = new RadTextBox();
            this.popupContainerSignalCondSm = NewContainer(new Size(260, 250),
                NewLabel("Shift"), this.spinEditorShift, NewLabel("Mask (hex, bin)"),
                this.txtMaskHex4, this.txtMaskBin4, this.txtMaskHex3, this.txtMaskBin3, this.txtMaskHex2, this.txtMaskBin2, this.txtMaskHex1, this.txtMaskBin1);

            this.radioButtonDeadbandAbs = new RadRadioButton { Text = "Absolute" };
            this.radioButtonDeadbandRel = new RadRadioButton { Text = "Relative" };
            this.spinEditorDeadbandValue = NewSpinEditor(0, uint.MaxValue, 0);
            this.popupContainerSignalCondDeadband = NewContainer(new Size(260, 110),
                this.radioButtonDeadbandAbs, this.radioButtonDeadbandRel, NewLabel("Deadband"), this.spinEditorDeadbandValue);
        }

        /// <summary>
        /// Set while the grid fills the containers, so their change handlers stay quiet.
        /// </summary>
        public bool Initialization { get; set; }

        /// <summary>
        /// Returns 0 for text that does not parse, so a caller must check EguOnly2EguMinIsValid to
        /// tell a typed 0 from bad input. The setter and the parse both use the current culture, so
        /// a set value parses back.
        /// </summary>
        public double EguOnly2EguMin
        {
            get { return ParseDouble(this.txtEguOnly2EguMin.Text, out double value) ? value : 0; }
            set { this.txtEguOnly2EguMin.Text = value.ToString(); }
        }

        public double EguOnly2EguMax
        {
            get { return ParseDouble(this.txtEguOnly2EguMax.Text, out double value) ? value : 0; }
            set { this.txtEguOnly2EguMax.Text = value.ToString(); }
        }

        public bool EguOnly2EguMinIsValid
        {
            get { return ParseDouble(this.txtEguOnly2EguMin.Text, out _); }
        }

        public bool EguOnly2EguMaxIsValid
        {
            get { return ParseDouble(this.txtEguOnly2EguMax.Text, out _); }
        }

        /// <summary>
        /// Raised only when both boxes parse. For example, a min of "5" with an empty max raises
        /// nothing until the max gets a number.
        /// </summary>
        private void EguOnly2_TextChanged(object sender, EventArgs e)
        {
            if (!Initialization && EguOnly2EguMinIsValid && EguOnly2EguMaxIsValid)
            {
                ValidationSuccessfull?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Does no range check and fires on every value change outside Initialization, even when
        /// min exceeds max.
        /// </summary>
        private void Popup_ValueChanged(object sender, EventArgs e)
        {
            if (!Initialization)
            {
                ValidationSuccessfull?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// double.TryParse uses the current culture and accepts thousands separators, so the
        /// decimal separator depends on the machine's settings.
        /// </summary>
        private static bool ParseDouble(string text, out double value)
        {
            return double.TryParse(text, out value);
        }

        private static RadLabel NewLabel(string text)
        {
            // AutoSize is off so each label keeps the 230 pixel width used by the other controls
            // and a fixed 18 pixel height.
            return new RadLabel { Text = text, AutoSize = false, Size = new Size(230, 18) };
        }

        private static RadSpinEditor NewSpinEditor(decimal minimum, decimal maximum, int decimalPlaces)
        {
            return new RadSpinEditor { Minimum = minimum, Maximum = maximum, DecimalPlaces = decimalPlaces, Width = 230 };
        }

        /// <summary>
        /// A container whose panel holds the controls one below the other.
        /// </summary>
        private static RadPopupContainer NewContainer(Size size, params Control[] controls)
        {
            RadPopupContainer container = new RadPopupContainer();
            container.Size = size;
            container.BackColor = SystemColors.Control;
            // Stacking starts 6 pixels below the top edge, and each control sits 8 pixels from the
            // left.
            int top = 6;
            foreach (Control control in controls)
            {
                control.Location = new Point(8, top);
                // Narrower controls are widened to 230, while wider ones keep their width.
                if (control.Width < 230) control.Width = 230;
                container.PanelContainer.Controls.Add(control);
                // The next control goes 4 pixels below this one. A first label of height 18 at top
                // 6 puts the next control at 28. The container's given size is not adjusted, so
                // controls past its height may be cut off.
                top += control.Height + 4;
            }
            return container;
        }
    }
}
