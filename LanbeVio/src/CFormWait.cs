/*
 * Shows a borderless, topmost message form with a text label, optionally beside an animated ring
 * wait indicator and optionally with a Close button, centred over the given main form. The
 * constructor does all setup after InitializeComponent. It docks the label to fill the panel when
 * the indicator is hidden, and grows the form when the button would overlap the label. It then
 * positions the form from the parent's bounds and starts the animation. The message can be changed
 * later through WaitMessageText, which hands the update to the label's thread when called from
 * another thread.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;
using Telerik.WinControls;

namespace LanbeVio
{
	/// <summary>
	/// Summary description for CFormWait.
	/// </summary>
	public class CFormWait : RadForm
	{
        #region Declaration of class members

        private RadLabel lblWaitText;
        private RadWaitingBar waitBar;
        private LineRingWaitingBarIndicatorElement lineRingWaitingBarIndicatorElement1;
        private RadPanel pnlWait;
        protected RadButton btnOk;

        /// <summary>
        /// Main form whose bounds centre this form; the constructor reads its Left, Top, Width and
        /// Height, so it must not be null.
        /// </summary>
        private CICSFormMain parentForm = null;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor


        public CFormWait(CICSFormMain _parentForm, string szText, bool showWaitBar, bool showButton, string formName)
		{
            parentForm = _parentForm;

            // Must run first because it creates every control configured below; the Name
            // assignment after it replaces the name it sets.
            InitializeComponent();
            this.Name = formName;
			this.TopMost = true;

            this.pnlWait.Text = string.Empty;
            this.pnlWait.PanelElement.PanelFill.BackColor                 = System.Drawing.ColorTranslator.FromHtml("#F1F0C2");

            // A single colour makes the panel fill use only the BackColor set above.
            pnlWait.PanelElement.PanelFill.NumberOfColors = 1;

            lblWaitText.RootElement.BackColor = Color.Transparent;

            lblWaitText.ForeColor                               = System.Drawing.ColorTranslator.FromHtml("#336699");
            lblWaitText.Font                                    = new System.Drawing.Font("Arial", 9.0F, System.Drawing.FontStyle.Bold);
           
            lblWaitText.Text                                    = szText;
            // With the indicator shown, the label stays docked right beside the indicator, which
            // is docked left; without it, the label takes the whole panel.
            if (showWaitBar)
            {
                lblWaitText.Dock = DockStyle.Right;
                waitBar.Visible = true;
            }
            else
            {
                lblWaitText.Dock = DockStyle.Fill;
                waitBar.Visible = false;
            }

            if (showButton)
            {
                btnOk.Visible = true;

                // At the sizes set in InitializeComponent, the label bottom is 71 and the button
                // top is 55, so the form grows by 71 - 55 + 20 = 36 pixels.
                if ((lblWaitText.Top + lblWaitText.Height) > btnOk.Top)
                {
                    int iAdditionalHeight = (lblWaitText.Top + lblWaitText.Height) - (btnOk.Top) + 20;
                    this.Height = (this.Height + iAdditionalHeight);
                }

                // Keeps the button 5 pixels above the bottom edge of the possibly enlarged form.
                btnOk.Top     = (this.Height - btnOk.Height) - 5;
            }
            else
            {
                btnOk.Visible = false;
            }

            this.waitBar.RootElement.BackColor                   = Color.Transparent;
            waitBar.ShowText = false;

            this.TopMost = true;
            // Manual placement keeps the Left and Top computed below; they use the final Height,
            // so they must follow the resize above.
            this.StartPosition = FormStartPosition.Manual;
            this.Left = parentForm.Left + parentForm.Width/2  - Width/2;
            this.Top  = parentForm.Top  + parentForm.Height/2 - Height/2;

            // These settings replace the speed of 50 set in InitializeComponent before the
            // animation starts.
            lineRingWaitingBarIndicatorElement1.ElementCount = 25;

            waitBar.WaitingSpeed = 25;
            waitBar.StartWaiting();
        }

        #endregion

        #region Getter

        // public Property
        public string WaitMessageText
        {
            get
            {
                return lblWaitText.Text;
            }
            set
            {
               
                // From another thread, the label's Text property descriptor SetValue is wrapped in
                // UIDelegate and run on the label's thread through Invoke, which waits until the
                // text is applied.
                if (this.lblWaitText.InvokeRequired)
                {
                    this.lblWaitText.Invoke(new UIDelegate(
                        System.ComponentModel.TypeDescriptor.GetProperties(lblWaitText)["Text"].SetValue),
                         new object[] { lblWaitText, value });
                }
                else
                {
                    lblWaitText.Text = value;
                }
            }
        }

        #endregion

        #region Eventhandling methods
        
        /// <summary>
        /// Sets TopMost again once the form is on screen.
        /// </summary>
        void FormWait_Shown(object sender, EventArgs e)
        {
            this.TopMost = true;
        }


        void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblWaitText = new Telerik.WinControls.UI.RadLabel();
            this.waitBar = new Telerik.WinControls.UI.RadWaitingBar();
            this.lineRingWaitingBarIndicatorElement1 = new Telerik.WinControls.UI.LineRingWaitingBarIndicatorElement();
            this.pnlWait = new Telerik.WinControls.UI.RadPanel();
            this.btnOk = new Telerik.WinControls.UI.RadButton();
            ((System.ComponentModel.ISupportInitialize)(this.lblWaitText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.waitBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlWait)).BeginInit();
            this.pnlWait.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnOk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // lblWaitText
            // 
            this.lblWaitText.AutoSize = false;
            this.lblWaitText.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblWaitText.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWaitText.Location = new System.Drawing.Point(83, 0);
            this.lblWaitText.Name = "radLabel1";
            this.lblWaitText.Size = new System.Drawing.Size(330, 71);
            this.lblWaitText.TabIndex = 1;
            this.lblWaitText.Text = "radLabel1";
            this.lblWaitText.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // waitBar
            // 
            this.waitBar.Dock = System.Windows.Forms.DockStyle.Left;
            this.waitBar.Location = new System.Drawing.Point(0, 0);
            this.waitBar.Name = "radWaitingBar1";
            this.waitBar.Size = new System.Drawing.Size(70, 71);
            this.waitBar.TabIndex = 2;
            this.waitBar.Text = "radWaitingBar1";
            this.waitBar.WaitingIndicators.Add(this.lineRingWaitingBarIndicatorElement1);
            this.waitBar.WaitingSpeed = 50;
            this.waitBar.WaitingStyle = Telerik.WinControls.Enumerations.WaitingBarStyles.Custom;
            // 
            // lineRingWaitingBarIndicatorElement1
            // 
            this.lineRingWaitingBarIndicatorElement1.Name = "lineRingWaitingBarIndicatorElement1";
            // 
            // pnlWait
            // 
            this.pnlWait.Controls.Add(this.btnOk);
            this.pnlWait.Controls.Add(this.waitBar);
            this.pnlWait.Controls.Add(this.lblWaitText);
            this.pnlWait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWait.Location = new System.Drawing.Point(0, 0);
            this.pnlWait.Name = "radPanel1";
            this.pnlWait.Size = new System.Drawing.Size(413, 71);
            this.pnlWait.TabIndex = 3;
            this.pnlWait.Text = "radPanel1";
            // 
            // btnOk
            // 
            this.btnOk.Font = new System.Drawing.Font("Arial", 9F);
            this.btnOk.Location = new System.Drawing.Point(178, 55);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(71, 27);
            this.btnOk.TabIndex = 43;
            this.btnOk.Text = "Close";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // FormWait
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(413, 71);
            this.Controls.Add(this.pnlWait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormWait";
            this.RootElement.ApplyShapeToControl = true;
            this.ShowInTaskbar = false;
            this.Text = "";
            this.Shown += new System.EventHandler(this.FormWait_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.lblWaitText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.waitBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlWait)).EndInit();
            this.pnlWait.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnOk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Its (component, value) signature matches PropertyDescriptor.SetValue, so WaitMessageText
        /// can pass that method to Control.Invoke.
        /// </summary>
        private delegate void UIDelegate(object component, object value);
    }
}
