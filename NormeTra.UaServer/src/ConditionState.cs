using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Standard event severities.
    /// </summary>
    public enum EventSeverity
    {
        /// <summary>The highest possible severity.</summary>
        Max = 1000,
        
        /// <summary>A high severity.</summary>
        High = 900,

        /// <summary>A medium high severity.</summary>
        MediumHigh = 700,

        /// <summary>A medium severity.</summary>
        Medium = 500,

        /// <summary>A medium low severity.</summary>
        MediumLow = 300,

        /// <summary>A low severity.</summary>
        Low = 100,
        
        /// <summary>The lowest possible severity.</summary>
        Min = 1
    }

    /// <summary>
    /// Define standard names for condition instance states.
    /// </summary>
    public static class ConditionStateNames
    {
        /// <summary>Indicates condition to be in Disable state.</summary>
        public const string Disabled = "Disabled";

        /// <summary>Indicates condition to be in Enable state.</summary>
        public const string Enabled = "Enabled";

        /// <summary>Indicates condition to be in Inactive state.</summary>
        public const string Inactive = "Inactive";

        /// <summary>Indicates condition to be in Active state.</summary>
        public const string Active = "Active";

        /// <summary>Indicates condition to be in Unacknowledged state.</summary>
        public const string Unacknowledged = "Unacknowledged";

        /// <summary>Indicates condition to be in Acknowledge state.</summary>
        public const string Acknowledged = "Acknowledged";

        /// <summary>Indicates condition to be in Unconfirmed state.</summary>
        public const string Unconfirmed = "Unconfirmed";

        /// <summary>Indicates condition to be in Confirmed state.</summary>
        public const string Confirmed = "Confirmed";

        /// <summary>Indicates condition to be in Unsuppressed state.</summary>
        public const string Unsuppressed = "Unsuppressed";

        /// <summary>Indicates condition to be in Suppressed state.</summary>
        public const string Suppressed = "Suppressed";

        /// <summary>Indicates condition to be in HighHigh state.</summary>
        public const string HighHighActive = "HighHighActive";

        /// <summary>Indicates condition to be in High state.</summary>
        public const string HighActive = "HighActive";

        /// <summary>Indicates condition to be in Low state.</summary>
        public const string LowActive = "LowActive";

        /// <summary>Indicates condition to be in LowLow state.</summary>
        public const string LowLowActive = "LowLowActive";
    }
}
