using System;
using NormeTra.UaBase;
using System.Data;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A history data source that keeps its values in memory.
    /// </summary>
    public class InMemoryHistoryDataSource : IHistoryDataSource, IDisposable
    {
        private DataSet m_dataset;
        private Object m_lock = new Object();

        #region Constructors, Destructor, Initialization

        /// <summary>
        /// Creates an instance.
        /// </summary>
        public InMemoryHistoryDataSource()
        {
            m_dataset = new DataSet();
            m_dataset.Tables.Add("Data");
            m_lock = m_dataset.Tables[0];
            // Column order matters: the enumerator reads by index 0, 1 and 2.
            m_dataset.Tables[0].Columns.Add("Timestamp", typeof(DateTime));
            m_dataset.Tables[0].Columns.Add("Value", typeof(DataValue));
            m_dataset.Tables[0].Columns.Add("ModificationInfo", typeof(ModificationInfo));
        }

        /// <summary>
        /// Inserts a new historical value.
        /// </summary>
        /// <param name="value">The current value of the property.</param>
        /// <param name="status">The status code.</param>
        /// <param name="timestamp">The value timestamp.</param>
        public void Insert(Variant value, StatusCode status, DateTime timestamp)
        {
            lock (m_lock)
            {
                // Rows are appended unsorted; ordering comes from the DataView built in
                // GetEnumerator.
                DataRow row = m_dataset.Tables[0].NewRow();

                row[0] = timestamp;

                row[1] = new DataValue()
                {
                    WrappedValue=value,
                    StatusCode=status,
                    SourceTimestamp=timestamp,
                    ServerTimestamp=DateTime.UtcNow,
                };

                row[2] = null; // no modification info for all ver inserted new values

                m_dataset.Tables[0].Rows.Add(row);

                // AcceptChanges keeps rows in the CurrentRows state that the enumerator's view
                // selects.
                m_dataset.AcceptChanges();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns an enumerator used to step through a set of history data.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="timestamp">The timestamp.</param>
        public IHistoryDataEnumerator GetEnumerator(RequestContext context, DateTime timestamp)
        {
            lock (m_lock)
            {
                // Each enumerator gets its own view sorted by Timestamp; rows inserted later may
                // show up in it while it is in use.
                return new Enumerator(new DataView(m_dataset.Tables[0], null, "Timestamp", DataViewRowState.CurrentRows), timestamp);
            }
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// An overrideable version of the Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            m_dataset.Dispose();
        }

        /// <summary>
        /// An overrideable version of the Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_dataset.Dispose();
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// An enumerator used to step through the history data.
        /// </summary>
        private class Enumerator : IHistoryDataEnumerator
        {
            private DataView m_view;
            /// <summary>
            /// The index is -1 before the first row and Int32.MaxValue past the last; both mean no
            /// current value.
            /// </summary>
            private int m_index;
            private Object m_lock = new Object();

            /// <summary>
            /// Initializes a new enumerator.
            /// </summary>
            /// <param name="view">The selected data.</param>
            /// <param name="timestamp">The starting timestamp.</param>
            public Enumerator(DataView view, DateTime timestamp)
            {
                if (view == null)
                {
                    throw new ArgumentNullException("view");
                }

                m_view = view;
                m_lock = view.Table;
                m_index = Search(timestamp);
            }

            #region IHistoryDataEnumerator Members

            /// <summary>
            /// Moves to the next value.
            /// </summary>
            public bool MoveNext()
            {
                lock (m_lock)
                {
                    if (m_index == Int32.MaxValue)
                    {
                        return false;
                    }

                    // From before the first row, MoveNext goes to row 0.
                    if (m_index < 0)
                    {
                        m_index = 0;
                    }
                    else
                    {
                        m_index++;
                    }

                    if (m_index >= m_view.Count)
                    {
                        m_index = Int32.MaxValue;
                        return false;
                    }
                    return true;
                }
            }

            /// <summary>
            /// Moves to the previous value.
            /// </summary>
            public bool MoveBack()
            {
                lock (m_lock)
                {
                    // From past the end, stepping back lands on the last row after the decrement
                    // below.
                    if (m_index == Int32.MaxValue)
                    {
                        m_index = m_view.Count;
                    }

                    // At or before the first row there is nothing earlier; stepping back from row
                    // 0 leaves -1 and returns true.
                    if (m_index < 0)
                    {
                        return false;
                    }

                    m_index--;

                    if (m_index >= m_view.Count)
                    {
                        m_index = Int32.MaxValue;
                        return false;
                    }

                    return true;
                }
            }

            /// <summary>
            /// Resets the enumerator to the specified point in time.
            /// </summary>
            /// <param name="timestamp">The timestamp.</param>
            public void Reset(DateTime timestamp)
            {
                lock (m_lock)
                {
                    m_index = Search(timestamp);
                }
            }
            #endregion

            /// <summary>
            /// Returns the current value.
            /// </summary>
            /// <returns>The current value.</returns>
            public DataValue GetValue()
            {
                lock (m_lock)
                {
                    DataValue dataValue = null;

                    if (m_index >= 0 && m_index < m_view.Count)
                    {
                        DataRowView row = m_view[m_index];

                        // A row with a null value is reported as no value, the same as being out
                        // of range.
                        if (!row.Row.IsNull(1))
                        {
                            dataValue = (DataValue)row[1];
                        }
                    }

                    return dataValue;
                }
            }

            /// <summary>
            /// Returns the current modification data.
            /// </summary>
            public ModificationInfo GetModificationInfo()
            {
                lock (m_lock)
                {
                    ModificationInfo modInfo = null;

                    if (m_index >= 0 && m_index < m_view.Count)
                    {
                        DataRowView row = m_view[m_index];

                        if (!row.Row.IsNull(2))
                        {
                            modInfo = (ModificationInfo)row[2];
                        }
                    }

                    return modInfo;
                }
            }

            /// <summary>
            /// Performs a binary search for a position.
            /// </summary>
            /// <param name="timestamp">The timestamp.</param>
            /// <returns></returns>
            private int Search(DateTime timestamp)
            {
                // An empty view gives -1, before the first row.
                if (m_view.Count <= 0)
                {
                    return -1;
                }

                // returns a pointer to the starting position if matching value does not exist.
                DateTime target = timestamp;

                int index1 = 0;
                int index2 = m_view.Count;
                int index3 = (index2 - index1) / 2;

                while (index3 >= 0 && index3 < m_view.Count)
                {
                    DateTime current = (DateTime)m_view[index3].Row[0];

                    // check for match.
                    if (current == target)
                    {
                        // check for dataset where there are more than one value with the same timestamp.
                        while (index3 > 0 && (DateTime)m_view[index3 - 1].Row[0] == target)
                        {
                            index3--;
                        }

                        return index3;
                    }

                    if (current < target)
                    {
                        index1 = index3 + 1;
                    }

                    if (current > target)
                    {
                        index2 = index3 - 1;
                    }

                    // check for match found.
                    if (index2 < index1)
                    {
                        // index3 must point to a value < the target.
                        if (index3 >= 0)
                        {
                            target = (DateTime)m_view[index3].Row[0];

                            // check for dataset where there are more than one value with the same timestamp.
                            while (target < timestamp && index3 < m_view.Count)
                            {
                                index3++;
                                target = (DateTime)m_view[index3].Row[0];
                            }
                        }

                        return index3;
                    }

                    index3 = index1 + ((index2 - index1) / 2);
                }

                // index3 points to the last item in the view.
                if (index3 == m_view.Count)
                {
                    return index3;
                }

                // no matching item was found.
                return -1;
            }
        }
        #endregion
    }
}
