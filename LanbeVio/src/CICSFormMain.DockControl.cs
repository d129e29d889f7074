using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.Primitives;

using ICSErrorLogger;
using ICSDrvClassLibrary;

namespace LanbeVio
{
    public partial class CICSFormMain : RadForm, IFormUpdate
    {
        private void CheckPreviewedDockWindow(DockWindow dockWindow, bool preview, out DockWindow previewWindow)
        {
            // previewWindow is set only when a preview is requested for an object that has no tab
            // yet and a preview tab exists.
            previewWindow = null;

            // At most one preview tab is expected; if there are several, only the first is
            // considered.
            DockWindow previewedDockWindow = dock.DockWindows.FirstOrDefault(X => X.TabStripItem.IsPreview == true);

            if (previewedDockWindow != null)
            {
                if (preview) //object is selected for preview
                {
                    if (dockWindow == null) //object isn't shown yet
                    {
                        //do we have to show it in a new window?
                        previewWindow = previewedDockWindow;
                    }
                }
                else //object is selected normally
                {
                    if (dockWindow != null) //object is already shown
                    {
                        if (dockWindow == previewedDockWindow)
                        {
                            //the original object was already the preview window -> disable preview state
                            dockWindow.TabStripItem.IsPreview = false;
                        }
                    }
                }
            }
        }

        private bool CheckIfPreviewFormCanBeReused(bool preview, DocumentWindow newDocumentWindow, DockWindow previewWindow, ref CBaseCfgForm newDockForm, CBaseCfgForm previewForm)
        {
            bool reuseForm = false;

            if (preview && previewWindow != null && previewForm != null)
            {
                // A form is reused only when its type matches exactly, so it can be reinitialised
                // with the new object.
                if (newDockForm.GetType() == previewForm.GetType())
                {
                    //build new form is same type as preview form
                    //-> use preview form an fill it with the new object
                    newDockForm = previewForm;
                    reuseForm = true;
                }
                else
                {
                    // When the types differ, the old form is taken out of the reused window so
                    // that the new form can be added to it.
                    newDocumentWindow.Controls.Remove(previewForm);
                }
            }

            return reuseForm;
        }

        private void BuildNewDockWindow(CICSDrvObjectBase drvObject, bool preview, DockWindow previewWindow, out DocumentWindow newDocumentWindow, out CBaseCfgForm previewForm)
        {
            newDocumentWindow = null;
            previewForm = null;

            // The preview window is reused only when a preview was requested.
            if (preview && previewWindow != null)
            {
                //reuse an existing window
                newDocumentWindow = (DocumentWindow)previewWindow;

                //Check previewed content
                if (previewWindow.Controls.Count > 0 &&
                    previewWindow.Controls[0] is CBaseCfgForm)
                {
                    //there is already a form
                    previewForm = previewWindow.Controls[0] as CBaseCfgForm;

                    // The reused window is renamed to the new object so that later lookups by name
                    // find it.
                    newDocumentWindow.Name = drvObject.Name;
                    newDocumentWindow.Text = drvObject.Name;
                }
                else
                {
                    //there isn't any form in the preview window -> close it and create a new one
                    dock.CloseWindow(previewWindow);

                    newDocumentWindow = new DocumentWindow();
                    newDocumentWindow.Name = drvObject.Name;
                    newDocumentWindow.Text = drvObject.Name;
                    dock.AddDocument(newDocumentWindow);
                }
            }
            else
            {
                newDocumentWindow = new DocumentWindow();
                newDocumentWindow.Name = drvObject.Name;
                newDocumentWindow.Text = drvObject.Name;
                dock.AddDocument(newDocumentWindow);
            }

            // The new or reused tab takes the requested preview state.
            newDocumentWindow.TabStripItem.IsPreview = preview;

        }

        private void InitializeNewDockWindow(DocumentWindow newDocumentWindow, CBaseCfgForm newCfgForm, bool reuse, uint objectId, RadTreeNode node)
        {
            //Initialize new form
            newCfgForm.Initialize(objectId, node);


            //Add form to the dockWindow (otherwise the form top border is off screen)
            if (!reuse)
            {
                // A reused form is already inside the window, so adding it again is skipped.
                newDocumentWindow.Controls.Add(newCfgForm);
            }
            newCfgForm.Visible = true;

            //assign events
            newCfgForm.ObjectNameChanged += new CBaseCfgForm.ObjectNameChangedEventHandler(Object_NameChanged);
            newCfgForm.ObjectEnableStateChanged += new CBaseCfgForm.ObjectEnableStateChangedEventHandler(Object_EnableStateChanged);
            newCfgForm.ChildListOrderChanged += new CBaseCfgForm.ChildListOrderChangedEventHandler(ChildListOrderChanged);
            // Every new form gets the channel reload handler, including device forms.
            newCfgForm.ReloadDockWindow += new CBaseCfgForm.ReloadDockWindowEventHandler(ChannelCfgForm_ReloadDockWindow);
            newCfgForm.StatisticPanelDisplayStateChanged += new CBaseCfgForm.StatisticPanelDisplayStateChangedEventHandler(StatisticsPanelDisplayStateChanged);

            //show window
            newDocumentWindow.Show();
            newDocumentWindow.BringToFront();
        }

    }
}
