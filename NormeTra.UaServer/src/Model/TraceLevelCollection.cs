using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NormeTra.UaBase;


// Collection Definitions.
namespace NormeTra.UaServer.Model
{   
    /// <summary>
    /// A typed list of TraceLevel values.
    /// </summary>
    [CollectionDataContract]
    public class TraceLevelCollection : List<TraceLevel>, ICloneable
    {
        #region Constructors
        /// <summary>
        /// Initializes an empty collection.
        /// </summary>
        public TraceLevelCollection() {}
        
        /// <summary>
        /// Initializes the collection with the specified capacity.
        /// </summary>
        public TraceLevelCollection(int capacity) : base(capacity) {}
        
        /// <summary>
        /// Initializes the collection with a list of elements.
        /// </summary>
        public TraceLevelCollection(IEnumerable<TraceLevel> collection) : base(collection) {}
        
        /// <summary>
        /// Converts an array to a collection.
        /// </summary>
        public static implicit operator TraceLevelCollection(TraceLevel[] values)
        {
            // A null array becomes an empty collection, never null. The explicit conversion back
            // to an array instead keeps null as null.
            if (values != null)
            {
                return new TraceLevelCollection(values);
            }
                
            return new TraceLevelCollection();
        }

        /// <summary>
        /// Converts a collection to an array.
        /// </summary>
        public static explicit operator TraceLevel[](TraceLevelCollection values)
        {
            if (values != null)
            {
                return values.ToArray();
            }
                
            return null;
        }
        
        #endregion

        /// <summary>
        /// Creates a deep copy of the collection.
        /// </summary>
        #region ICloneable Members
        /// <inheritdoc/>
        public object Clone()
        {
            // Capacity is preset to Count, so adding the copies does not reallocate.
            TraceLevelCollection clone = new TraceLevelCollection(Count);
            for (int ii = 0; ii < Count; ii++)
            {
                // Each element is copied through TypeUtils.Clone and cast back, rather than the
                // source list being copied as a whole.
                clone.Add((TraceLevel)NormeTra.UaBase.TypeUtils.Clone(this[ii]));
            }

            return clone;
        }
        #endregion
    }
}
