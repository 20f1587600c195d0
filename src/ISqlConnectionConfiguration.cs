/*
 * Read-only contract for the resolved connection string, its parsed properties and provider, and
 * the instance id and name.
 */
using syntax.DbFx;

namespace ConfigurationBridge.Configuration.Intermediaries;

public interface ISqlConnectionConfiguration
{
  ConnectionStringProperties? ConnectionStringProperties { get; }
  string ConnectionString { get; }
  int InstanceId { get; }
  string? InstanceName { get; }
  string? InstanceDbProvider { get; }
}
