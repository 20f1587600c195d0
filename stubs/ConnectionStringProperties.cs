/*
 * Stand-in for the outside `syntax` library: a connection string parsed into its key=value pairs,
 * with the connection's name and provider.
 */
using System.Data.Common;

namespace syntax.DbFx
{
    public class ConnectionStringProperties
    {
        public string ConnectionName { get; set; }
        public string ProviderName { get; set; }
        public DbConnectionStringBuilder Properties { get; set; }
    }
}
