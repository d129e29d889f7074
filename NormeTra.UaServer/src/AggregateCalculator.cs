using System;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A delegate used to create an <see cref="IAggregateCalculator"/> with the specified settings.
    /// </summary>
    /// <param name="aggregateId">The id of the aggregate being calculated.</param>
    /// <param name="startTime">The start time.</param>
    /// <param name="endTime">The end time.</param>
    /// <param name="processingInterval">The processing interval in milliseconds.</param>
    /// <param name="stepped">if set to <c>true</c> the raw values are stepped.</param>
    /// <param name="configuration">The aggregate configuration settings.</param>
    public delegate IAggregateCalculator AggregatorFactory(
        NodeId aggregateId,
        DateTime startTime,
        DateTime endTime,
        double processingInterval,
        bool stepped,
        AggregateConfiguration configuration);

    /// <summary>
    /// A standard interface used to calculate aggregates.
    /// </summary>
    public interface IAggregateCalculator
    {
        /// <summary>
        /// Gets the aggregate id.
        /// </summary>
        /// <value>
        /// The aggregate id.
        /// </value>
        NodeId AggregateId { get; }

        /// <summary>
        /// Adds another raw value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if the calculator waits for more values. False if the calculate is finished.</returns>
        bool QueueRawValue(DataValue value);
        
        /// <summary>
        /// Gets the processed value.
        /// </summary>
        /// <param name="returnPartial">if set to <c>true</c> a value is returned even if the processing interval has not elapsed.</param>
        /// <returns>null if no good value is available.</returns>
        DataValue GetProcessedValue(bool returnPartial);
        
        /// <summary>
        /// Determines whether the end time has passed for the calculator.
        /// </summary>
        /// <param name="currentTime">The current time.</param>
        /// <returns>
        /// 	<c>true</c> if the end time has passed; otherwise, <c>false</c>.
        /// </returns>
        bool HasEndTimePassed(DateTime currentTime);
    }
}
