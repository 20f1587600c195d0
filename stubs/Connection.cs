/*
 * Stand-in for the outside `syntax` library: parses a connection string into
 * ConnectionStringProperties and joins the parsed pairs back into a connection string.
 */
using System.Data.Common;

namespace syntax.DbFx
{
    public static class Connection
    {
        /// <summary>
        /// ProviderName is DbProviderName, or, where that is null, the string's own ProviderName
        /// entry, if it has one.
        /// </summary>
        public static ConnectionStringProperties ExtractPropertiesFromConnectionString(string connection_name,
            string DbProviderName, string connection_string)
        {
            var properties = new DbConnectionStringBuilder { ConnectionString = connection_string };
            return new ConnectionStringProperties
            {
                ConnectionName = connection_name,
                ProviderName = DbProviderName ??
                               (properties.TryGetValue("ProviderName", out var providerName)
                                   ? Convert.ToString(providerName)
                                   : null),
                Properties = properties
            };
        }

        /// <summary>
        /// Keeps every parsed pair, the provider entry included.
        /// </summary>
        public static string RebuildConnectionString(ConnectionStringProperties properties)
        {
            return properties.Properties.ConnectionString;
        }
    }
}
