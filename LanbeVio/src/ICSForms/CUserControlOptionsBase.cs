using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace ICSForms
{
    /// <summary>
    /// Base of the option pages. A page builds its controls on pnlBase, which the main form moves
    /// into its options panel (pnlBase.Tag is the page). Edits mark the page dirty, which enables
    /// the save button; saving clears it; leaving a dirty page asks whether to save it.
    /// </summary>
    public class CUserControlOptionsBase : UserControl
    {
        protected IParentInterface parentInterface;
        /// <summary>
        /// Set while a page loads its values, so the change handlers do not mark it dirty.
        /// </summary>
        protected bool initialization = false;
        protected bool optionsDirty = false;
        /// <summary>
        /// Whether the page shows a save button.
        /// </summary>
        protected bool withSaveButton = true;

        public RadPanel pnlBase;
        /// <summary>
        /// Invisible box whose colours the section labels take (ApplyLabelTheme).
        /// </summary>
        protected RadGroupBox gbColorSample;

        public CUserControlOptionsBase()
        {
            this.pnlBase = new RadPanel();
            this.gbColorSample = new RadGroupBox();
            this.gbColorSample.Visible = false;
            this.pnlBase.Controls.Add(this.gbColorSample);
            this.pnlBase.Tag = this;
            this.Controls.Add(this.pnlBase);
        }

        public CUserControlOptionsBase(IParentInterface parentInterface, bool withSaveButton) : this()
        {
            this.parentInterface = parentInterface;
            this.withSaveButton = withSaveButton;
        }

        public virtual RadButton BtnSave
        {
            get { return null; }
        }

        public bool OptionsDirty
        {
            get { return this.optionsDirty; }
        }

        /// <summary>
        /// Called by the main form once the page is shown; the page loads its values here.
        /// </summary>
        public virtual void Initialize(bool areWeRunningElevated)
        {
            this.optionsDirty = false;
            if (this.BtnSave != null)
            {
                this.BtnSave.Visible = this.withSaveButton;
                this.BtnSave.Enabled = false;
            }
        }

        protected void SetDirty()
        {
            if (this.initialization)
                return;
            this.optionsDirty = true;
            if (this.BtnSave != null)
                this.BtnSave.Enabled = true;
        }

        protected virtual void btnSave_Click(object sender, EventArgs e)
        {
            this.optionsDirty = false;
            if (this.BtnSave != null)
                this.BtnSave.Enabled = false;
        }

        /// <summary>
        /// Before the page is left: a dirty page asks whether its changes are saved.
        /// </summary>
        public void CheckOptionsDirty()
        {
            if (this.optionsDirty)
            {
                Form owner = this.parentInterface != null ? this.parentInterface.OurParentForm : null;
                if (RadMessageBox.Show(owner, "The options on this page were changed. Save them?", "", MessageBoxButtons.YesNo, RadMessageIcon.Question) == DialogResult.Yes)
                {
                    this.btnSave_Click(this, EventArgs.Empty);
                }
                this.optionsDirty = false;
            }
        }

        /// <summary>
        /// Section labels get the colours of the sample box, as a band across the page.
        /// </summary>
        protected void ApplyLabelTheme(RadLabel[] labels)
        {
            foreach (RadLabel label in labels)
            {
                label.AutoSize = false;
                label.BackColor = SystemColors.ActiveCaption;
                label.ForeColor = SystemColors.ActiveCaptionText;
                label.Width = this.pnlBase.Width;
            }
        }
    
        /// <summary>
        /// Read-only text boxes of the page get the background of disabled fields.
        /// </summary>
        protected void ApplyReadOnlyTextboxTheme()
        {
            ApplyReadOnlyTextboxTheme(this.pnlBase.Controls);
        }

        private static void ApplyReadOnlyTextboxTheme(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is RadTextBox textBox && textBox.ReadOnly)
                {
                    textBox.BackColor = SystemColors.Control;
                }
                ApplyReadOnlyTextboxTheme(control.Controls);
            }
        }
    }
}
