using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// An object that can enumerate the data values/modification info available in a data source. 
    /// </summary>
    public interface IHistoryDataEnumerator
    {
        /// <summary>
        /// Get the contents of the next node along the iteration direction.
        /// </summary>
        bool MoveNext();

        /// <summary>
        /// Get the contents of the next node in the opposite direction.
        /// </summary>
        bool MoveBack();

        /// <summary>
        /// Reset the iterator to a timestamp.
        /// </summary>
        void Reset(System.DateTime timestamp);
        
        /// <summary>
        /// Gets the value for the current node.
        /// </summary>
        DataValue GetValue();
        
        /// <summary>
        /// Gets the modification info.
        /// </summary>
        ModificationInfo GetModificationInfo();
    }
}
