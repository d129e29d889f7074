/*
 * Bundles one click handler for each common ribbon action (edit, duplicate, append, insert above
 * or below, delete) with the name of the ribbon bar it belongs to. The main form uses one such
 * set, for the object tree, as its active ribbon context.
 */
using System;

namespace LanbeVio
{
    public class CCommonRibbonActionDelegates
    {
        #region Delegates

        public delegate void RibbonActionButton(object sender, EventArgs e);

        #endregion

        #region Fields

        public RibbonActionButton RibbonActionButtonEdit_Click;
        public RibbonActionButton RibbonActionButtonDuplicate_Click;
        public RibbonActionButton RibbonActionButtonAppend_Click;
        public RibbonActionButton RibbonActionButtonInsertAbove_Click;
        public RibbonActionButton RibbonActionButtonInsertBelow_Click;
        public RibbonActionButton RibbonActionButtonDelete_Click;
        public string RibbonBarName;

        #endregion

        #region Constructors

        /// <summary>
        /// Only the bar name is set here; every handler field stays null until a caller assigns it.
        /// </summary>
        public CCommonRibbonActionDelegates(string ribbonBarName)
        {
            this.RibbonBarName = ribbonBarName;
        }

        #endregion
    }
}
