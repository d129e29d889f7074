using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// An interface which must be implement to create a history data source. 
    /// </summary>
    /// <remarks>
    /// A history data source is an object that implements an algorithm that can access stored
    /// data and create history generated enumeration of data values.  Implementors may choose
    /// to use various strategies to optimize performance including caching, and using threads 
    /// to pre-fetch data.
    /// </remarks>
    public interface IHistoryDataSource
    {
        /// <summary>
        /// Creates an enumerator which allows enumeration of the data values/modification info
        /// that satisfy the following criteria:
        ///    - Timestamp at or before the specified timestamp.
        ///    - Matches specified index range.
        /// </summary>
        IHistoryDataEnumerator GetEnumerator(RequestContext context, System.DateTime timestamp);
    }
}
