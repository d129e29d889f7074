/*
 * About box that builds its controls in code and fills their texts from the running assembly's
 * version resource. The constructor lays out the labels, then calls Initialize; Initialize can be
 * called again to refill the texts.
 */
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace LanbeVio
{
    /// <summary>
    /// About box: the program's name, version and copyright. Shown as a dialog, or its panel
    /// (pnlBase) is hosted on the help page of the backstage.
    /// </summary>
    public class CICSFormHelpAbout : RadForm
    {
        public RadPanel pnlBase;
        private RadLabel lblProductName;
        private RadLabel lblVersion;
        private RadLabel lblCopyright;

        public CICSFormHelpAbout()
        {
            this.pnlBase = new RadPanel();
            this.lblProductName = new RadLabel();
            this.lblVersion = new RadLabel();
            this.lblCopyright = new RadLabel();
            this.lblProductName.Font = new Font(this.Font.FontFamily, 14F, FontStyle.Bold);
            // Docking Top stacks the controls added last at the top, so this array is in reverse
            // order and the product name ends up first.
            foreach (Control label in new Control[] { this.lblCopyright, this.lblVersion, this.lblProductName })
            {
                label.Dock = DockStyle.Top;
                label.Height = 32;
                this.pnlBase.Controls.Add(label);
            }
            this.pnlBase.Dock = DockStyle.Fill;
            this.Controls.Add(this.pnlBase);
            this.ClientSize = new Size(420, 140);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = "About";
            Initialize();
        }

        /// <summary>
        /// Fills the texts from the program's assembly.
        /// </summary>
        public void Initialize()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // Reads the version resource from the assembly's file on disk, found through its
            // Location.
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            // When the resource has no product name, the assembly's simple name is shown instead.
            this.lblProductName.Text = string.IsNullOrEmpty(versionInfo.ProductName) ? assembly.GetName().Name : versionInfo.ProductName;
            // This is the assembly version, which can differ from the file version in the
            // resource.
            this.lblVersion.Text = "Version " + assembly.GetName().Version;
            this.lblCopyright.Text = versionInfo.LegalCopyright ?? string.Empty;
        }
    }
}
