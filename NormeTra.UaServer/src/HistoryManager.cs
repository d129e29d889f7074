/*
 * Provides a value key for a node attribute and a cursor over raw history values. NodeAttributeId
 * compares by NodeId and attribute id so it can key hash tables. HistoryDataRawReader is set up by
 * Initialize from read details and a data source enumerator positioned at the start time. Each
 * Next or Back call then steps the enumerator, applies the end-time and value-count limits, may
 * emit bound values, and saves the result for GetValue and GetModificationInfo. Move repositions
 * the cursor at the last acceptable value at or before a given time.
 */
using System;
using NormeTra.UaBase;
using System.Data;

namespace NormeTra.UaServer
{
    /// <summary>
    /// In memory uniquely identifies a node attribute.
    /// </summary>
    public class NodeAttributeId
    {
        #region Properties

        /// <summary>
        /// Both parts are fixed after construction, which keeps the hash stable while the object is
        /// used as a key.
        /// </summary>
        public NodeAttributeId(NodeId nodeId, uint attributeId)
        {
            NodeId = nodeId;
            AttributeId = attributeId;
        }

        /// <summary>
        /// id.
        /// </summary>
        public NodeId NodeId { get; private set; }

        /// <summary>
        /// attrId.
        /// </summary>
        public uint AttributeId { get; private set; }
        #endregion
        #region Object Member Overrides

        /// <summary>
        /// An overrideable version of the Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }

            NodeAttributeId target = obj as NodeAttributeId;

            if (target == null)
            {
                return false;
            }

            if (target.AttributeId != this.AttributeId)
            {
                return false;
            }

            if (target.NodeId != this.NodeId)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An overrideable version of the GetHashCode.
        /// </summary>
        public override int GetHashCode()
        {
            // Adds the NodeId hash to the attribute hash; a null NodeId adds nothing.
            int hashCode = this.AttributeId.GetHashCode();

            if (this.NodeId != null)
            {
                hashCode += this.NodeId.GetHashCode();
            }

            return hashCode;
        }
        #endregion
    }


    /// <summary>
    /// Reads a set of raw values from the history data source.
    /// </summary>
    public class HistoryDataRawReader
    {
        #region Private Members
        private IHistoryDataSource m_datasource;
        private IHistoryDataEnumerator m_enumerator;
        /// <summary>
        /// True when either the start or the end time is unset; NumValuesPerNode then caps the
        /// number of values returned.
        /// </summary>
        private bool m_sizeLimited;
        /// <summary>
        /// Bounds are never returned for modified-value reads.
        /// </summary>
        private bool m_returnBounds;
        /// <summary>
        /// Set when no start time is given or the end lies before the start; the cursor then walks
        /// with MoveBack.
        /// </summary>
        private bool m_timeFlowsBackward;
        private bool m_isReadModified;
        /// <summary>
        /// Set once the end is reached; the next Next or Back call clears it and returns false.
        /// </summary>
        private bool m_done;
        private DateTime m_startTime;
        private DateTime m_endTime;
        private uint m_numValuesPerNode;
        /// <summary>
        /// MinValue until a value is saved; Next and Back use this to run their start handling
        /// once.
        /// </summary>
        private DateTime m_timestamp;
        /// <summary>
        /// Counts values saved since Initialize or Move, bound values included.
        /// </summary>
        private int m_count;
        private DataValue m_currentValue;
        private ModificationInfo m_modificationInfo;
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the object with a raw values details.
        /// </summary>
        public void Initialize(RequestContext context, IHistoryDataSource datasource, ReadRawModifiedDetails details)
        {
            // Example: start 10:00 with the end unset gives a size-limited forward read; start
            // 10:00 with end 09:00 gives a backward read without a size limit.
            m_sizeLimited = details.StartTime == DateTime.MinValue || details.EndTime == DateTime.MinValue;
            m_returnBounds = (!details.IsReadModified) && details.ReturnBounds;
            m_timeFlowsBackward = details.StartTime == DateTime.MinValue || details.EndTime != DateTime.MinValue && details.EndTime < details.StartTime;
            m_startTime = details.StartTime;
            m_endTime = details.EndTime;
            m_numValuesPerNode = details.NumValuesPerNode;
            m_isReadModified = details.IsReadModified;

            m_datasource = datasource;
            // The enumerator begins at the data source's position for the start time, and every
            // later step moves on from there.
            m_enumerator = m_datasource.GetEnumerator(context, m_startTime);

            m_count = 0;
            m_done = false;
        }

        /// <summary>
        /// Move to the next value.
        /// </summary>
        public bool Next()
        {
            if (m_done)
            {
                m_done = false;
                return false;
            }

            DataValue dataValue = null;

            // After the first value, stop once the count limit or the end time is reached; the end
            // comparison flips with the direction.
            if (m_timestamp != DateTime.MinValue)
            {
                // check size limits.
                if (m_sizeLimited && m_count >= m_numValuesPerNode)
                {
                    return false;
                }

                // check time limits.
                if (m_timeFlowsBackward)
                {
                    if (m_endTime != DateTime.MinValue && m_timestamp <= m_endTime)
                    {
                        return false;
                    }
                }
                else
                {
                    if (m_endTime != DateTime.MinValue && m_timestamp >= m_endTime)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // On the first call the cursor sits at the start time itself.
                m_timestamp = m_startTime;

                // check if bounds need to be added.
                if (m_returnBounds)
                {
                    dataValue = m_enumerator.GetValue();

                    // Going forward, a value after the start cannot bound it, so the previous
                    // value is taken if one exists.
                    if (!m_timeFlowsBackward && dataValue != null && dataValue.SourceTimestamp > m_timestamp)
                    {
                        // try stepping back to find the value (all the data points are in the past).
                        if (m_enumerator.MoveBack())
                        {
                            dataValue = m_enumerator.GetValue();
                        }
                    }

                    // no value to report at the start.
                    if (dataValue == null)
                    {
                        dataValue = new DataValue()
                        {
                            StatusCode = StatusCodes.BadBoundNotFound,
                            ServerTimestamp = m_timestamp,
                            SourceTimestamp = m_timestamp
                        };
                    }

                    SaveDataValue(dataValue);
                    return true;
                }
                else
                {
                    // step down once going forward to skip the start timestamp.
                    if (!m_timeFlowsBackward)
                    {
                        m_enumerator.MoveBack();
                    }
                    else
                    {
                        // Going backward, a value exactly at the start time is returned before any
                        // step.
                        dataValue = m_enumerator.GetValue();
                        
                        // check if the first value is equal to the time it is currently at.
                        if (dataValue != null && dataValue.SourceTimestamp == m_timestamp)
                        {
                            SaveDataValue(dataValue);
                            return true;
                        }
                    }
                }
            }

            // move to next value.
            dataValue = null;

            if (m_timeFlowsBackward)
            {
                if (m_enumerator.MoveBack())
                {
                    dataValue = m_enumerator.GetValue();
                }
            }
            else
            {
                if (m_enumerator.MoveNext())
                {
                    dataValue = m_enumerator.GetValue();
                }
            }

            // check for end of data.
            if (dataValue == null)
            {
                // Out of data: with bounds on, a BadBoundNotFound value at the last timestamp is
                // returned, and the following call returns false through m_done.
                m_done = true;

                if (m_returnBounds)
                {
                    dataValue = new DataValue()
                    {
                        StatusCode = StatusCodes.BadBoundNotFound,
                        ServerTimestamp = m_timestamp,
                        SourceTimestamp = m_timestamp
                    };

                    SaveDataValue(dataValue);
                    return true;
                }

                return false;
            }

            // Example, forward with end 10:05: a value at 10:05 is returned as the end bound and
            // sets m_done when bounds are on; without bounds the call returns false.
            m_timestamp = dataValue.SourceTimestamp;

            // no value to report at the end.
            if (m_timeFlowsBackward)
            {
                if (m_endTime != DateTime.MinValue && m_timestamp <= m_endTime)
                {
                    m_done = true;

                    if (m_returnBounds)
                    {
                        SaveDataValue(dataValue);
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                if (m_endTime != DateTime.MinValue && m_timestamp >= m_endTime)
                {
                    m_done = true;

                    if (m_returnBounds)
                    {
                        SaveDataValue(dataValue);
                        return true;
                    }

                    return false;
                }
            }

            SaveDataValue(dataValue);
            return true;
        }

        /// <summary>
        /// Move back to the previous value.
        /// </summary>
        public bool Back()
        {
            // Same steps as Next except on the first call: without bounds it skips the start
            // handling, and after the bound search it calls MoveNext to restore the position.
            if (m_done)
            {
                m_done = false;
                return false;
            }

            DataValue dataValue = null;

            if (m_timestamp != DateTime.MinValue)
            {
                // check size limits.
                if (m_sizeLimited && m_count >= m_numValuesPerNode)
                {
                    return false;
                }

                // check time limits.
                if (m_timeFlowsBackward)
                {
                    if (m_endTime != DateTime.MinValue && m_timestamp <= m_endTime)
                    {
                        return false;
                    }
                }
                else
                {
                    if (m_endTime != DateTime.MinValue && m_timestamp >= m_endTime)
                    {
                        return false;
                    }
                }
            }
            else
            {
                m_timestamp = m_startTime;

                // check if bounds need to be added.
                if (m_returnBounds)
                {
                    dataValue = m_enumerator.GetValue();

                    if (!m_timeFlowsBackward && dataValue != null && dataValue.SourceTimestamp > m_timestamp)
                    {
                        // try stepping back to find the value (all the data points are in the past).
                        if (m_enumerator.MoveBack())
                        {
                            dataValue = m_enumerator.GetValue();
                        }

                        // step back to starting position.
                        m_enumerator.MoveNext();
                    }
                   
                    // no value to report at the start.
                    if (dataValue == null)
                    {
                        dataValue = new DataValue()
                        {
                            StatusCode = StatusCodes.BadBoundNotFound,
                            ServerTimestamp = m_timestamp,
                            SourceTimestamp = m_timestamp    
                        };
                    }

                    SaveDataValue(dataValue);
                    return true;
                }
            }

            // move to next value.
            dataValue = null;

            // The step direction follows m_timeFlowsBackward exactly as in Next.
            if (m_timeFlowsBackward)
            {
                if (m_enumerator.MoveBack())
                {
                    dataValue = m_enumerator.GetValue();
                }
            }
            else
            {
                if (m_enumerator.MoveNext())
                {
                    dataValue = m_enumerator.GetValue();
                }
            }

            // check for end of data.
            if (dataValue == null)
            {
                m_done = true;

                if (m_returnBounds)
                {
                    dataValue = new DataValue()
                    {
                        StatusCode = StatusCodes.BadBoundNotFound,
                        ServerTimestamp = m_timestamp,
                        SourceTimestamp = m_timestamp
                    };

                    SaveDataValue(dataValue);
                    return true;
                }

                return false;
            }

            m_timestamp = dataValue.SourceTimestamp;

            // no value to report at the end.
            if (m_timeFlowsBackward)
            {
                if (m_endTime != DateTime.MinValue && m_timestamp <= m_endTime)
                {
                    m_done = true;

                    if (m_returnBounds)
                    {
                        SaveDataValue(dataValue);
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                if (m_endTime != DateTime.MinValue && m_timestamp >= m_endTime)
                {
                    m_done = true;

                    if (m_returnBounds)
                    {
                        SaveDataValue(dataValue);
                        return true;
                    }

                    return false;
                }
            }

            SaveDataValue(dataValue);
            return true;
        }


        /// <summary>
        /// Move the read pointer to the specified time.
        /// </summary>
        public void Move(DateTime timestamp, bool treatUncertainAsBad, bool useSimpleBounds)
        {
            // Steps backward from the reset position; continue jumps to the MoveBack condition, so
            // a rejected value is stepped over. Example: with treatUncertainAsBad true and target
            // 10:04, an uncertain value at 10:03 is skipped and a good one at 10:01 is kept.
            m_enumerator.Reset(timestamp);

            DataValue dataValue = null;

            // Cleared so the count restarts with the value saved below and a not-found result
            // carries MinValue timestamps.
            m_timestamp = DateTime.MinValue;
            m_count = 0;

            do
            {
                dataValue = m_enumerator.GetValue();

                // all done.
                if (dataValue == null)
                {
                    break;
                }

                if (!useSimpleBounds)
                {
                    if (treatUncertainAsBad && !dataValue.StatusCode.IsGood())
                    {
                        continue;
                    }

                    if (!treatUncertainAsBad && dataValue.StatusCode.IsBad())
                    {
                        continue;
                    }
                }

                if (dataValue.SourceTimestamp <= timestamp)
                {
                    SaveDataValue(dataValue);
                    return;
                }
            }
            while (m_enumerator.MoveBack());

            // no bounding value exists.
            dataValue = new DataValue()
            {
                StatusCode = StatusCodes.BadBoundNotFound,
                ServerTimestamp = m_timestamp,
                SourceTimestamp = m_timestamp
            };

            // Its timestamps are MinValue because m_timestamp was cleared above.
            SaveDataValue(dataValue);
        }
        /// <summary>
        /// Returns the current value.
        /// </summary>
        /// <returns>The current value.</returns>
        public DataValue GetValue()
        {
            return m_currentValue;
        }

        /// <summary>
        /// Returns the current modification info.
        /// </summary>
        public ModificationInfo GetModificationInfo()
        {
            return m_modificationInfo;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Every produced value passes through here, which keeps m_timestamp, the count and, for
        /// modified reads, the modification info in step with m_currentValue.
        /// </summary>
        private void SaveDataValue(DataValue dv)
        {
            m_timestamp = dv.SourceTimestamp;
            m_currentValue = dv;
            m_count++;

            if (m_isReadModified)
            {
                m_modificationInfo = m_enumerator.GetModificationInfo();
            }
        }
        #endregion
    }
}
