/*
 * Builds the server's identity, capability and discovery-registration settings from an application
 * instance. The constructor reads the ServerSettings configuration extension, fills its gaps from
 * the application, the entry assembly's attributes and file timestamp, and the host name, then
 * lets every non-empty configured value override what was derived. It also writes the resulting
 * ProductUri into each endpoint's server description, supplies default locale, profile and
 * capability lists, and clamps the registration interval. All of this happens in the constructor;
 * afterwards the properties are plain settable values.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using NormeTra.UaSchema;
using NormeTra.UaBase;
using System.IO;
using System.Xml.Schema;

namespace NormeTra.UaServer
{
    public class ServerSettings
    {
        public ServerSettings(ApplicationInstanceBase application)
        {
            if (application == null)
            {
                throw new ArgumentNullException("application");
            }

            // A missing extension is replaced by an empty instance, so later reads of its members
            // need no null checks.
            UaSchema.ServerSettings serverSettings = application.GetConfigurationExtension<UaSchema.ServerSettings>(true, null);

            if (serverSettings == null)
            {
                serverSettings = new UaSchema.ServerSettings();
            }

            // ProductName comes first from the application settings, then from the application
            // name.
            ProductName = application.ApplicationSettings.ProductName;

            if (string.IsNullOrEmpty(ProductName))
            {
                ProductName = application.ApplicationName;
            }

            // The assembly scan runs when any one of the four configured values is empty. What it
            // finds is provisional, because the configured values are applied over it later.
            if (string.IsNullOrEmpty(serverSettings.ProductName) ||
                string.IsNullOrEmpty(serverSettings.ManufacturerName) ||
                string.IsNullOrEmpty(serverSettings.SoftwareVersion) ||
                string.IsNullOrEmpty(serverSettings.BuildNumber))
            {
                Assembly assembly = PlatformUtils.GetEntryAssembly();

                if (assembly != null)
                {
                    object[] attributes = PlatformUtils.GetCustomAttributes(assembly, true);

                    foreach (object attribute in attributes)
                    {
                        AssemblyProductAttribute productAttribute = attribute as AssemblyProductAttribute;

                        if (productAttribute != null && !string.IsNullOrEmpty(productAttribute.Product))
                        {
                            // The product attribute is used only when ProductName is still empty,
                            // which needs both the settings name and the application name to be
                            // empty.
                            if (string.IsNullOrEmpty(ProductName))
                            {
                                ProductName = productAttribute.Product;
                            }

                            continue;
                        }

                        AssemblyCompanyAttribute companyAttribute = attribute as AssemblyCompanyAttribute;

                        if (companyAttribute != null)
                        {
                            // The company text is taken as is, even when it is empty.
                            ManufacturerName = companyAttribute.Company;
                            continue;
                        }

                        AssemblyFileVersionAttribute fileVersionAttribute = attribute as AssemblyFileVersionAttribute;

                        if (fileVersionAttribute != null)
                        {
                            // The first three version parts form SoftwareVersion and any further
                            // parts are joined into BuildNumber. For example, "1.2.3.4567" gives
                            // "1.2.3" and "4567", while "1.2" gives "1.2" and an empty
                            // BuildNumber. Empty segments are dropped, so "1..2" counts as two
                            // parts.
                            string[] version = fileVersionAttribute.Version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                            SoftwareVersion = string.Empty;
                            BuildNumber     = string.Empty;

                            for (int ii = 0; ii < version.Length; ii++)
                            {
                                if (ii > 2)
                                {
                                    if (!string.IsNullOrEmpty(BuildNumber))
                                    {
                                        BuildNumber += ".";
                                    }
                                    
                                    BuildNumber += version[ii];
                                    continue;
                                }

                                if (!string.IsNullOrEmpty(SoftwareVersion))
                                {
                                    SoftwareVersion += ".";
                                }

                                SoftwareVersion += version[ii];
                            }

                            continue;
                        }
                    }
                }
                else
                {
                    // Without an entry assembly, fixed placeholder values are used, even over a
                    // ProductName already taken from the application. Configured values still take
                    // precedence further down.
                    TraceBase<TraceServerModuleInfo>.Warning(
                        "Setting value for ProductName, ManufacturerName, SoftwareVersion and BuildNumber " +
                        "from entry assembly failed, since Assembly.GetEntryAssembly() returns null.", new object[0]);

                    ProductName = "ProductName";
                    ManufacturerName = "ManufacturerName";
                    SoftwareVersion = string.Empty;
                    BuildNumber = string.Empty;
                }
            }

            // ProductUri comes from the application, then from the configuration, and only then is
            // derived from ApplicationUri.
            ProductUri = application.ProductUri;

            if (string.IsNullOrEmpty(ProductUri))
            {
                ProductUri = serverSettings.ProductUri;
            }
            
            if (string.IsNullOrEmpty(ProductUri))
            {
                // The host name inside ApplicationUri is replaced by the manufacturer name, with
                // spaces turned into underscores. For example, "urn:myhost:Server" with host
                // "myhost" and manufacturer "My Maker" becomes "urn:My_Maker:Server".
                ProductUri           = application.ApplicationUri;
                var name             = Dns.GetHostName();
                // ManufacturerName is still null when the assembly scan was skipped, so the
                // configured name is used instead.
                var manufacturer     = (ManufacturerName ?? serverSettings.ManufacturerName ?? string.Empty).Replace(' ', '_');

                // This first pass is case-sensitive and replaces every occurrence.
                if (ProductUri.Contains(name))
                {
                    ProductUri = ProductUri.Replace(name, manufacturer);
                }

                var upperCaseName = Dns.GetHostName().ToUpperInvariant();

                // This second pass ignores case and replaces only the first match. It catches host
                // names written in a different case, such as "urn:MYHOST:Server".
                for (int ii = 0; ii < ProductUri.Length; ii++)
                {
                    if (ProductUri.Substring(ii).StartsWith(upperCaseName, StringComparison.OrdinalIgnoreCase))
                    {
                        var start = ProductUri;
                        ProductUri = start.Substring(0, ii);
                        ProductUri += manufacturer;
                        ProductUri += start.Substring(ii + upperCaseName.Length);
                        break;
                    }
                }
            }

            // The build date falls back to the last write time of the entry assembly's file, in
            // UTC. If there is no entry assembly or no file, it stays DateTime.MinValue.
            if (serverSettings.BuildDate == DateTime.MinValue)
            {
                Assembly assembly = PlatformUtils.GetEntryAssembly();

                if (assembly != null)
                {
                    FileInfo info = new FileInfo(assembly.Location);

                    if (info.Exists)
                    {
                        BuildDate = info.LastWriteTimeUtc;
                    }
                }
            }

            // Endpoints receive the final ProductUri; nothing further down changes it.
            foreach (var endpoint in application.Endpoints)
            {
                endpoint.Server.ProductUri = ProductUri;
            }

            // Any non-empty configured value replaces the value derived above.
            ProductName            = string.IsNullOrEmpty(serverSettings.ProductName)       ? ProductName       : serverSettings.ProductName;
            ManufacturerName       = string.IsNullOrEmpty(serverSettings.ManufacturerName)  ? ManufacturerName  : serverSettings.ManufacturerName;
            SoftwareVersion        = string.IsNullOrEmpty(serverSettings.SoftwareVersion)   ? SoftwareVersion   : serverSettings.SoftwareVersion;
            BuildNumber            = string.IsNullOrEmpty(serverSettings.BuildNumber)       ? BuildNumber       : serverSettings.BuildNumber;
            BuildDate              = serverSettings.BuildDate == DateTime.MinValue          ? BuildDate         : serverSettings.BuildDate;
            IsAuditActivated       = serverSettings.IsAuditActivated;

            // Only null arrays get defaults. An empty configured array is kept as it is.
            if (serverSettings.AvailableLocaleIds != null)
            {
                AvailableLocaleIds = serverSettings.AvailableLocaleIds;
            }
            else
            {
                AvailableLocaleIds = new string[] { "en-US" };
            }

            if (serverSettings.AvailableServerProfiles != null)
            {
                AvailableServerProfiles = serverSettings.AvailableServerProfiles;
            }
            else 
            {
                AvailableServerProfiles = new string[]
                {
                    "http://opcfoundation.org/UAProfile/Server/StandardUA", "http://opcfoundation.org/UAProfile/Server/DataAccess",
                    "http://opcfoundation.org/UAProfile/Server/Methods", "http://opcfoundation.org/UAProfile/Server/EventSubscription"
                };
            }

            // Without a DiscoveryRegistration section, registration stays enabled and the interval
            // stays 0, which the clamping below raises to 30.
            RegistrationEnabled = true;

            if (serverSettings.DiscoveryRegistration != null)
            {
                RegistrationEnabled     = serverSettings.DiscoveryRegistration.Enabled;
                RegistrationInterval    = serverSettings.DiscoveryRegistration.RegistrationInterval;

                if (!string.IsNullOrEmpty(serverSettings.DiscoveryRegistration.Url))
                {
                    // A malformed URL is logged and ignored. DiscoveryServerUrl then stays null
                    // and the localhost default below applies.
                    if (!Uri.IsWellFormedUriString(serverSettings.DiscoveryRegistration.Url, UriKind.Absolute))
                    {
                        TraceBase<TraceServerInternalModuleInfo>.Error(
                            "DiscoveryRegistration.Url is not a valid URL. Using default URL. ({0})",
                            new object[] { serverSettings.DiscoveryRegistration.Url });
                    }
                    else
                    {
                        DiscoveryServerUrl = new Uri(serverSettings.DiscoveryRegistration.Url);
                    }
                }
            }

            if (serverSettings.Capabilities != null)
            {
                Capabilities = serverSettings.Capabilities;
            }
            else
            {
                Capabilities = new string[] { "DA" };
            }

            DisableUseLeafCertificateOnlyForSignature   = serverSettings.DisableUseLeafCertificateOnlyForSignature;
            AllowDepreciatedPolicies                    = serverSettings.AllowDepreciatedPolicies;

            if (DiscoveryServerUrl == null)
            {
                DiscoveryServerUrl = new Uri("opc.tcp://localhost:4840");
            }

            // The interval is traced only when it lies outside the range, but it is clamped either
            // way. For example, 900 becomes 600 and 10 becomes 30. A value of 0 becomes 30 without
            // a trace, and a negative value is traced and raised to 30.
            if (RegistrationInterval != 0 && RegistrationInterval > 600)
            {
                TraceBase<TraceServerModuleInfo>.Info("Overridding RegistrationInterval Setting with maximum of {0}.", new object[] {600});
            }

            RegistrationInterval = Math.Min(600, RegistrationInterval);

            if (RegistrationInterval != 0 && RegistrationInterval < 30)
            {
                TraceBase<TraceServerModuleInfo>.Info("Overridding RegistrationInterval Setting with minimum of {0}.", new object[] {30});
            }

            RegistrationInterval = Math.Max(30, RegistrationInterval);

            // An empty configured list is treated like a missing one, so the property stays null.
            if (serverSettings.SupportedPollingIntervals != null && serverSettings.SupportedPollingIntervals.Length > 0)
            {
                SupportedPollingIntervals = serverSettings.SupportedPollingIntervals;
            }
        }

        public string   ProductUri              { get; set; }
        public string   ProductName             { get; set; }
        public string   ManufacturerName        { get; set; }
        public string   SoftwareVersion         { get; set; }
        public string   BuildNumber             { get; set; }
        /// <summary>
        /// DateTime.MinValue when neither the configuration nor the assembly file supplied a date.
        /// </summary>
        public DateTime BuildDate               { get; set; }
        public bool     IsAuditActivated        { get; set; }
        public string[] AvailableLocaleIds      { get; set; }
        public string[] AvailableServerProfiles { get; set; }
        public string[] Capabilities            { get; set; }
        
        /// <summary>
        /// Null unless the configuration lists at least one interval.
        /// </summary>
        public uint[] SupportedPollingIntervals { get; set; }

        public bool DisableUseLeafCertificateOnlyForSignature { get; set; }

        /// <summary>
        /// Allow create session and activate session with depreciated policies.
        /// </summary>
        public bool AllowDepreciatedPolicies { get; set; }

        #region Discovery Registration

        public Uri  DiscoveryServerUrl  { get; set; }
        public bool RegistrationEnabled { get; set; }
        /// <summary>
        /// Always between 30 and 600 once construction finishes.
        /// </summary>
        public int  RegistrationInterval{ get; set; }

        #endregion Discovery Registration
    }
}
