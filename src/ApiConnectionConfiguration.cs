/*
 * Reads the internal API's base URL, path and version once, at construction, through the handler's
 * environment-or-configuration lookup.
 */
using System;

namespace ConfigurationBridge.Configuration.Intermediaries
{
    public sealed class ApiConnectionConfiguration : IApiConnectionConfiguration
    {
        public string BaseUrl { get; }
        public string BasePath { get; }
        public string BaseVersion { get; }

        public ApiConnectionConfiguration(IConfigurationHandler configurationHandler)
        {
            // Each value falls back to an empty string, and the extra ?? also covers the null that
            // a failed conversion returns. The dotted keys read environment variables such as
            // CONNECTIONS_API_INTERNAL_BASEURL.
            this.BaseUrl =
                configurationHandler.GetEnvironmentOrConfigurationVariable<String>(
                    "connections.api.internal.baseUrl", String.Empty, AppSettingsSourceSection.None) ??
                String.Empty;
            this.BasePath =
                configurationHandler.GetEnvironmentOrConfigurationVariable<String>(
                    "connections.api.internal.basePath", String.Empty, AppSettingsSourceSection.None) ??
                String.Empty;
            this.BaseVersion =
                configurationHandler.GetEnvironmentOrConfigurationVariable<String>(
                    "connections.api.internal.baseVersion", String.Empty, AppSettingsSourceSection.None) ??
                String.Empty;
        }
    }
}
