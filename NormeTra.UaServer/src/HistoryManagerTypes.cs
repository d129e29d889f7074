using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// The continuation point type for Read - base class
    /// </summary>
    public class HistoryDataReadContinuationPoint : HistoryContinuationPoint
    {
        /// <summary>
        /// State kept between paged history reads; the fields are filled by the history read code.
        /// </summary>
        public bool ApplyIndexRangeAndEncoding;
        public string IndexRange;
        public QualifiedName DataEncoding;
        public HistoryDataRawReader Reader;
    }


    /// <summary>
    /// The continuation point type for raw reading
    /// </summary>
    public class HistoryDataReadRawContinuationPoint : HistoryDataReadContinuationPoint
    {
        public bool IsReadModified;
        public uint NumValuesPerNode;
        /// <summary>
        /// Holds a value that has been read but not yet returned, so the next page can begin with
        /// it.
        /// </summary>
        public DataValue SavedValue;
    }


    /// <summary>
    /// The continuation point type for aggregate calculations
    /// </summary>
    public class HistoryDataReadProcessedContinuationPoint : HistoryDataReadContinuationPoint
    {
        public IAggregateCalculator Calculator;
    }


    /// <summary>
    /// The continuation point type for At Time reading
    /// </summary>
    public class HistoryDataReadAtTimeContinuationPoint : HistoryDataReadContinuationPoint
    {
        /// <summary>
        /// The requested timestamps for an at-time read.
        /// </summary>
        public IList<DateTime> ReqTimes;
        public bool Stepped;
        public bool UseSimpleBounds;
    }
}
