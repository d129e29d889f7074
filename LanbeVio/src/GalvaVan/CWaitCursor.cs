using System;
using System.Windows.Forms;

namespace GalvaVan.Utilities.UI
{
    /// <summary>
    /// Shows the wait cursor for the lifetime of a using block and restores the previous one.
    /// </summary>
    public class CWaitCursor : IDisposable
    {
        private readonly Cursor previousCursor;

        public CWaitCursor()
        {
            this.previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = this.previousCursor;
        }
    }
}
