// Stand-in for the OPC UA stack base library: the settings-file schema (NormeTra.UaSchema), kept as
// plain XmlSerializer classes. Extension sections (ServerSettings, TraceSettings, ...) are stored as
// XML elements inside the settings file and read on demand.
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NormeTra.UaSchema
{
    public enum TraceLevel
    {
        None = 0, Error = 1, Warning = 2, System = 3, Info = 4, InterfaceCall = 5, Constructor = 6, ProgramFlow = 7, Data = 8,
        Debug = 9, Trace = 10, Selective = 11, Performance = 12, Stream = 13, NetworkPacket = 14
    }

    /// <summary>Trace settings section.</summary>
    public class TraceSettings
    {
        public bool MasterTraceEnabled { get; set; }
        public TraceLevel DefaultTraceLevel { get; set; } = TraceLevel.Error;
        public string TraceFile { get; set; }
        public uint MaxEntriesPerLog { get; set; } = 100000;
        public int MaxLogFileBackups { get; set; } = 3;
        public bool FastTrace { get; set; }
    }

    /// <summary>Registration at a discovery server.</summary>
    public class DiscoveryRegistrationSettings
    {
        public bool Enabled { get; set; }
        public string Url { get; set; }
        public int RegistrationInterval { get; set; } = 30;
    }

    /// <summary>Server settings section.</summary>
    public class ServerSettings
    {
        public string ProductName { get; set; }
        public string ProductUri { get; set; }
        public string ManufacturerName { get; set; }
        public string SoftwareVersion { get; set; }
        public string BuildNumber { get; set; }
        public DateTime BuildDate { get; set; }
        public bool IsAuditActivated { get; set; }
        public string[] AvailableLocaleIds { get; set; }
        public string[] AvailableServerProfiles { get; set; }
        public string[] Capabilities { get; set; }
        public uint[] SupportedPollingIntervals { get; set; }
        public bool DisableUseLeafCertificateOnlyForSignature { get; set; }
        public bool AllowDepreciatedPolicies { get; set; }
        public DiscoveryRegistrationSettings DiscoveryRegistration { get; set; }
    }
}
