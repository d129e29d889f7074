/*
 * Serves as the base Telerik form for configuration views. Subclasses override the virtual hooks
 * for initialization, object identity and child-object edit, duplicate, append, insert and delete;
 * the defaults here have empty bodies or return empty, zero, false or true. Two key handlers move
 * the caret between the four dot-separated numbers of an IP address, one for a plain text box and
 * one for a masked edit box, by computing where each number's digits begin and end. Drag-and-drop
 * helpers pick a target row from the drop point and move a set of grid rows there in order. The
 * designer code docks a vertical scroll bar to the right inside a fill-docked panel and wires the
 * Load and FormClosing handlers.
 */
namespace LanbeVio
{
   using System;
   using System.Drawing;
   using System.Collections.Generic;
   using System.Windows.Forms;
   using ICSClassLibrary;
   using ICSDrvClassLibrary;
   using Telerik.WinControls;
   using Telerik.WinControls.UI.Data;
   using Telerik.WinControls.UI;

   public class CBaseCfgFormTest : RadForm
   {
      /// <summary>
      /// Identifier strings, one per child-row command (edit, append, duplicate, insert above,
      /// insert below, delete).
      /// </summary>
      protected const string CHILD_ROW_CONTEXT_ITEM_EDIT = "OBJECT_EDIT";
      protected const string CHILD_ROW_CONTEXT_ITEM_APPEND = "OBJECT_APPEND";
      protected const string CHILD_ROW_CONTEXT_ITEM_DUPLICATE = "OBJECT_DUPLICATE";
      protected const string CHILD_ROW_CONTEXT_ITEM_INSERT_ABOVE = "OBJECT_INSERT_ABOVE";
      protected const string CHILD_ROW_CONTEXT_ITEM_INSERT_BELOW = "OBJECT_INSERT_BELOW";
      protected const string CHILD_ROW_CONTEXT_ITEM_DELETE = "OBJECT_DELETE";
      protected RadContextMenu childObjectRowContextMenu;
      private const int GROUP_BOX_HEIGHT_COLLASED = 53;

      private RadVScrollBar vScrollBar;
      protected RadPanel pnlBase;

      /// <summary>
      /// Public and null until a caller assigns it; nothing in this class sets it.
      /// </summary>
      public CICSFormMain parent = null;

      protected bool initialization = false;

      protected string lantaviaDrvErrorMsg = string.Empty;

      protected Stack<object> ourStack = new Stack<object>();

      private System.ComponentModel.IContainer components = null;

      public CBaseCfgFormTest()
      {
         // Builds pnlBase and vScrollBar and hooks Load and FormClosing, so both exist before any
         // Initialize overload is called on the instance.
         this.InitializeComponent();
      }

      public virtual void Initialize(uint id, RadTreeNode node)
      {
      }

      public virtual void Initialize(uint id, RadTreeNode node, RadControl panel)
      {
      }

      public virtual string GetObjectName()
      {
         // Default for subclasses that don't override: an empty name.
         return string.Empty;
      }

      public virtual uint GetObjectID()
      {
         // Default identifier when not overridden is 0.
         return 0;
      }

      public virtual void GetAllGroupBoxesOfForm(ref List<RadGroupBox> groupBoxes)
      {
      }

      public void AddGroupBoxExpander(CGroupBoxExpander groupBoxExpander)
      {
      }

      protected void UpdateUpperSplitPanelHeight(bool keepSplitterPosition = false)
      {
      }

      protected void UpdateWidth(bool keepSplitterPosition = false)
      {
      }

      /// <summary>
      /// Static, so any RadTextBox KeyDown can use it. Any exception, such as a sender that is not
      /// a RadTextBox, is swallowed and the key then gets its default handling.
      /// </summary>
      public static void IP_Address_EditBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         try
         {
            RadTextBox s = (RadTextBox)sender;
            if (s.Text != null)
            {
               // For each dot-separated part, beginOfNumber and endOfNumber hold the absolute text
               // index of its first and last digit. A part without digits maps to its own start,
               // and parts missing from shorter text leave their entries at 0.
               string[] splitByDot = s.Text.Split('.');

               int[] beginOfNumber = new int[4];
               int[] endOfNumber = new int[4];
               char[] searchList = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

               int pos = splitByDot[0].IndexOfAny(searchList);
               beginOfNumber[0] = (pos != -1) ? pos : 0;
               pos = splitByDot[0].LastIndexOfAny(searchList);
               endOfNumber[0] = (pos != -1) ? pos : 0;

               if (splitByDot.GetLength(0) >= 2)
               {
                  pos = splitByDot[1].IndexOfAny(searchList);
                  beginOfNumber[1] = splitByDot[0].Length + 1 + ((pos != -1) ? pos : 0);
                  pos = splitByDot[1].LastIndexOfAny(searchList);
                  endOfNumber[1] = splitByDot[0].Length + 1 + ((pos != -1) ? pos : 0);

                  if (splitByDot.GetLength(0) >= 3)
                  {
                     pos = splitByDot[2].IndexOfAny(searchList);
                     beginOfNumber[2] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + ((pos != -1) ? pos : 0);
                     pos = splitByDot[2].LastIndexOfAny(searchList);
                     endOfNumber[2] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + ((pos != -1) ? pos : 0);

                     if (splitByDot.GetLength(0) >= 4)
                     {
                        pos = splitByDot[3].IndexOfAny(searchList);
                        beginOfNumber[3] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + splitByDot[2].Length + 1 + ((pos != -1) ? pos : 0);
                        pos = splitByDot[3].LastIndexOfAny(searchList);
                        endOfNumber[3] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + splitByDot[2].Length + 1 + ((pos != -1) ? pos : 0);
                     }
                  }
               }

               e.Handled = false;

               if (e.KeyCode == Keys.Right)
               {
                  int curPos = s.SelectionStart;
                  if (curPos + 1 < s.Text.Length)
                  {
                     int i = 0;
                     foreach (int val in beginOfNumber)
                     {
                        if (val > curPos)
                        {
                           break;
                        }

                        i++;
                     }

                     if ((s.Text.ToCharArray()[curPos + 1] == '.') || (s.Text.ToCharArray()[curPos + 1] == ' '))
                     {
                        // i outside 1 to 3 means the caret is in the last number, so the key is
                        // left to its default handling.
                        if ((i > 0) && (i <= 3))
                        {
                           s.SelectionStart = beginOfNumber[i];
                           e.Handled = true;
                        }
                     }
                  }
               }
               else if (e.KeyCode == Keys.Left)
               {
                  int curPos = s.SelectionStart;
                  if (curPos > 0)
                  {
                     int i = 0;
                     foreach (int val in beginOfNumber)
                     {
                        if (val >= curPos)
                        {
                           break;
                        }

                        i++;
                     }

                     // Left counts number starts strictly before the caret and, after a dot or
                     // space, lands on the previous number's last digit. Example: caret 4, index 3
                     // is '.', i is 1, decremented to 0, so the caret moves to endOfNumber[0] = 2.
                     if ((s.Text.ToCharArray()[curPos - 1] == '.') || (s.Text.ToCharArray()[curPos - 1] == ' '))
                     {
                        if ((i > 0) && (i <= 3))
                        {
                           i--;
                           s.SelectionStart = endOfNumber[i];
                           e.Handled = true;
                        }
                     }
                  }
                  else
                  {
                     // At position 0 the key is consumed, so the caret stays put.
                     e.Handled = true;
                  }
               }
            }
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Same caret logic as IP_Address_EditBox_KeyDown, applied to the editor's inner text box
      /// item. It has no exception guard and reads parts 1 to 3 directly, so the text must contain
      /// at least three dots.
      /// </summary>
      protected void MaskTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         RadMaskedEditBoxEditorElement edit = (RadMaskedEditBoxEditorElement)sender;
         RadTextBoxItem item = edit.TextBoxItem;

         string[] splitByDot = item.Text.Split('.');

         int[] beginOfNumber = new int[4];
         int[] endOfNumber = new int[4];
         char[] searchList = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

         int pos = splitByDot[0].IndexOfAny(searchList);
         beginOfNumber[0] = (pos != -1) ? pos : 0;
         pos = splitByDot[0].LastIndexOfAny(searchList);
         endOfNumber[0] = (pos != -1) ? pos : 0;

         pos = splitByDot[1].IndexOfAny(searchList);
         beginOfNumber[1] = splitByDot[0].Length + 1 + ((pos != -1) ? pos : 0);
         pos = splitByDot[1].LastIndexOfAny(searchList);
         endOfNumber[1] = splitByDot[0].Length + 1 + ((pos != -1) ? pos : 0);

         pos = splitByDot[2].IndexOfAny(searchList);
         beginOfNumber[2] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + ((pos != -1) ? pos : 0);
         pos = splitByDot[2].LastIndexOfAny(searchList);
         endOfNumber[2] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + ((pos != -1) ? pos : 0);

         pos = splitByDot[3].IndexOfAny(searchList);
         beginOfNumber[3] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + splitByDot[2].Length + 1 + ((pos != -1) ? pos : 0);
         pos = splitByDot[3].LastIndexOfAny(searchList);
         endOfNumber[3] = splitByDot[0].Length + 1 + splitByDot[1].Length + 1 + splitByDot[2].Length + 1 + ((pos != -1) ? pos : 0);

         // Requires the editor's provider to be an IPMaskTextBoxProvider; any other provider makes
         // this cast throw.
         var ipMaskProvider = (IPMaskTextBoxProvider)edit.Provider;

         e.Handled = false;

         if (e.KeyCode == Keys.Right)
         {
            int curPos = item.SelectionStart;
            if (curPos + 1 < item.Text.Length)
            {
               int i = 0;
               foreach (int val in beginOfNumber)
               {
                  if (val > curPos)
                  {
                     break;
                  }

                  i++;
               }

               // A space counts as a separator as well as a dot, so a mask that pads numbers with
               // spaces still triggers the jump.
               if ((item.Text.ToCharArray()[curPos + 1] == '.') || (item.Text.ToCharArray()[curPos + 1] == ' '))
               {
                  if ((i > 0) && (i <= 3))
                  {
                     item.SelectionStart = beginOfNumber[i];
                     e.Handled = true;
                  }
               }
            }
         }
         else if (e.KeyCode == Keys.Left)
         {
            int curPos = item.SelectionStart;
            if (curPos > 0)
            {
               int i = 0;
               foreach (int val in beginOfNumber)
               {
                  if (val >= curPos)
                  {
                     break;
                  }

                  i++;
               }

               if ((item.Text.ToCharArray()[curPos - 1] == '.') || (item.Text.ToCharArray()[curPos - 1] == ' '))
               {
                  // Only numbers 2 to 4 can step back to the previous number; the decrement turns
                  // the count of passed starts into that number's index.
                  if ((i > 0) && (i <= 3))
                  {
                     i--;
                     item.SelectionStart = endOfNumber[i];
                     e.Handled = true;
                  }
               }
            }
            else
            {
               e.Handled = true;
            }
         }
      }

      protected void UpdateNameInTabStrip(string nameOld, string nameNew)
      {
      }

      protected void OnObjectEnableStateChanged(string objectName, Int16 objectEnableState)
      {
      }

      protected void OnReloadDockWindow(UInt32 channelID)
      {
      }

      protected void OnChildListOrderChanged(string parentName, List<string> childNames)
      {
      }

      protected void OnStatisticPanelDisplayStateChanged()
      {
      }

      /// <summary>
      /// Default reports success without moving anything; overrides perform the driver-side move of
      /// moveHandle before or after targetHandle.
      /// </summary>
      protected virtual bool MoveObjectInICSDRV(int  moveHandle, bool insertBefore, int targetHandle)
      {
         return true;
      }
      
      protected bool DriverObject_ChildListChanged(object sender, CObjectListChangedEventArgs e)
      {
         return true;
      }

      protected void ChildObjectEdit_Click(object sender, EventArgs e)
      {
      }

      protected void ChildObjectDuplicate_Click(object sender, EventArgs e)
      {
      }

      protected void ChildObjectAppend_Click(object sender, EventArgs e)
      {
      }

      protected void ChildObjectInsertAbove_Click(object sender, EventArgs e)
      {
      }
      
      protected void ChildObjectInsertBelow_Click(object sender, EventArgs e)
      {
      }
      
      protected void ChildObjectDelete_Click(object sender, EventArgs e)
      {
      }
      
      protected void ChildObjectGridView_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
      {
      }
      
      protected virtual void EditObject(uint objectID)
      {
      }

      protected virtual void DuplicateObject(uint objectID)
      {
      }

      protected virtual void AppendObject(uint objectID)
      {
      }

      protected virtual void InsertObjectAbove(uint objectID)
      {
      }

      protected virtual void InsertObjectBelow(uint objectID)
      {
      }

      /// <summary>
      /// Default refuses deletion by returning false.
      /// </summary>
      protected virtual bool DeleteObject(uint objectID)
      {
         return false;
      }  
      
      protected void CollapsiblePanel_Expanded(object sender, EventArgs e)
      {
      }

      protected void CollapsiblePanel_Collapsed(object sender, EventArgs e)
      {
      }

      protected void GridView_SizeChanged(object sender, EventArgs e)
      {
      }

      private void BaseCfgForm_Load(object sender, EventArgs e)
      {
      }

      private void CBaseCfgForm_FormClosing(object sender, FormClosingEventArgs e)
      {
      }

      private void dragDropService_PreviewDragOver(object sender, RadDragOverEventArgs e)
      {
         // Only row drags change CanDrop. Other drag instances keep whatever value the service
         // already set.
         if (e.DragInstance is GridDataRowElement)
         {
            // Dropping is allowed onto a data row, the table body or a summary row.
            e.CanDrop = e.HitTarget is GridDataRowElement || e.HitTarget is GridTableElement || e.HitTarget is GridSummaryRowElement;
         }
      }

      private void dragDropService_PreviewDragHint(object sender, PreviewDragHintEventArgs e)
      {
         // Drags of anything other than a data row get no hint handling.
         GridDataRowElement row = e.DragInstance as GridDataRowElement;
         if (row == null)
         {
            return;
         }

         GridViewRowInfo rowInfo = e.DragInstance.GetDataContext() as GridViewRowInfo;

      }

      private void dragDropService_PreviewDragDrop(object sender, RadDropEventArgs e)
      {
      }

      /// <summary>
      /// dropLocation is compared with half the row height, so it is read as relative to the row.
      /// Example: height 24 gives centre 12, and a drop at Y = 15 targets the next index.
      /// </summary>
      private int GetTargetRowIndex(GridDataRowElement row, Point dropLocation)
      {
         int rowCenter = row.Size.Height / 2;
         int targetIndex = row.RowInfo.Index;
         if (dropLocation.Y > rowCenter)
         {
            targetIndex++;
         }

         return targetIndex;
      }

      private void dragDropService_PreviewDragStart(object sender, PreviewDragStartEventArgs e)
      {
         // Every drag is allowed to start.
         e.CanStart = true;
      }

      private void MoveRowsInGridView(RadGridView dragGrid, List<GridViewRowInfo> rowsToMove, int targetIndex)
      {
         // Rows are moved one at a time in list order. Each is found by a linear search of the
         // grid's current rows, because earlier moves shift indexes.
         for (int index = 0; index < rowsToMove.Count; index++)
         {
            GridViewRowInfo row = rowsToMove[index];
            
            // Find the index of the current Row                
            int oldIndex = -1;
            int currentRowCount = dragGrid.Rows.Count - 1;
            for (int rowCount = 0; rowCount < dragGrid.Rows.Count; rowCount++)
            {
               if (dragGrid.Rows[rowCount] == rowsToMove[index])
               {
                  oldIndex = rowCount;
                  break;
               }
            }

            System.Diagnostics.Trace.WriteLine(string.Format("oldIndex = {0}, targetIndex = {1}\n", oldIndex, targetIndex));
            dragGrid.Rows.Move(oldIndex, targetIndex);

            // Make sure we are inserting the rows in the right order.
            // For instance, if we put row[1] at index 3 and then row[2] at index 3,
            // row[2] will be at index 3 and row[1] will be at index 4.
            if (oldIndex > targetIndex)
            {
               targetIndex++;
            }
         }
      }

      private void SplitPanel_Scroll(object sender, ScrollEventArgs e)
      {
         (sender as SplitPanel).Invalidate();
      }

      private void BasePanel_SizeChanged(object sender, EventArgs e)
      {
         // Called with keepSplitterPosition true, then the width is updated.
         this.UpdateUpperSplitPanelHeight(true);
         this.UpdateWidth();
      }

      private void radVScrollBar1_Scroll(object sender, ScrollEventArgs e)
      {
      }

      private void radVScrollBar1_MouseWheel(object sender, MouseEventArgs e)
      {
         // A positive Delta scrolls up by one LargeChange (30, as set in InitializeComponent); any
         // other value scrolls down.
         if (e.Delta > 0) 
            this.vScrollBar.PerformLargeDecrement(1);
         else
            this.vScrollBar.PerformLargeIncrement(1);
      }

      private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
      {
         this.UpdateUpperSplitPanelHeight(true);
      }

      protected override void Dispose(bool disposing)
      {
         // components stays null unless the designer adds components, so the check avoids
         // disposing nothing.
         if (disposing && (this.components != null))
         {
            this.components.Dispose();
         }
         // Base disposal runs in every case, including when disposing is false.
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.pnlBase = new Telerik.WinControls.UI.RadPanel();
         this.vScrollBar = new Telerik.WinControls.UI.RadVScrollBar();
         ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).BeginInit();
         this.pnlBase.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.vScrollBar)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
         this.SuspendLayout();
         // 
         // pnlBase
         //
         this.pnlBase.Controls.Add(this.vScrollBar);
         this.pnlBase.Dock = System.Windows.Forms.DockStyle.Fill;
         this.pnlBase.Location = new System.Drawing.Point(0, 0);
         this.pnlBase.Name = "pnlBase";
         this.pnlBase.Size = new System.Drawing.Size(990, 365);
         this.pnlBase.TabIndex = 0;
         // 
         // vScrollBar
         // 
         this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
         this.vScrollBar.LargeChange = 30;
         this.vScrollBar.Location = new System.Drawing.Point(990 - 23, 0);
         this.vScrollBar.Name = "vScrollBar";
         this.vScrollBar.Size = new System.Drawing.Size(23, 365);
         this.vScrollBar.SmallChange = 10;
         this.vScrollBar.TabIndex = 0;
         // 
         // CBaseCfgForm
         //
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(990, 365);
         this.Controls.Add(this.pnlBase);
         this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.Name = "CBaseCfgForm";
         this.RootElement.ApplyShapeToControl = true;
         this.Text = "BaseCfgForm";
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CBaseCfgForm_FormClosing);
         this.Load += new System.EventHandler(this.BaseCfgForm_Load);
         ((System.ComponentModel.ISupportInitialize)(this.pnlBase)).EndInit();
         this.pnlBase.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.vScrollBar)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
         this.ResumeLayout(false);
      }
   }
}
