/*
 * Resolves the database connection and instance identity once, in the constructor, and exposes
 * them as read-only values. The connection string is looked up first, then parsed, and the
 * provider is taken from the parsed properties, so that order must hold. Each value is read from
 * the configuration handler before the AppSettings section of IConfiguration, and primary keys are
 * tried before their legacy counterparts.
 */
using System.Data.Common;
using ConfigurationBridge.Configuration.Core;
using syntax.DbFx;

namespace ConfigurationBridge.Configuration.Intermediaries;

using Microsoft.Extensions.Configuration;

public sealed class SqlConnectionConfiguration : ISqlConnectionConfiguration
{
  public string ConnectionString { get; }
  public ConnectionStringProperties ConnectionStringProperties { get; }
  public int InstanceId { get; }
  public string? InstanceName { get; }
  public string? InstanceDbProvider { get; }

  private readonly string dbConnectionAppSettingsKey = "connections.db.fm360.instance";
  private readonly string fallbackDbConnectionSectionName = "DB_FM360";
  private readonly string instanceIdAppSettingsKey = "instanceID";
  private readonly string fallbackInstanceIdAppSettingsKey = "customerID";
  private readonly string instanceNameAppSettingsKey = "instanceName";
  private readonly string fallbackInstanceNameAppSettingsKey = "customerName";

  public SqlConnectionConfiguration(DbDataSource? dataSource = null, IDataSourceRegistry<DbDataSource>? dataSourceRegistry = null, IConfigurationHandler? configurationHandler = null, IConfiguration? configuration = null)
  {
    // At least one source must be passed; with none, construction fails before any lookup runs.
    if (dataSource is null && dataSourceRegistry is null && configurationHandler is null && configuration is null)
    {
      throw new Exception("FM360.Configuration.Intermediaries::SqlConnectionConfiguration: Either one of the following must be defined: DbDataSource, IDataSourceRegistry, IConfigurationHandler, IConfiguration");
    }

    // The data source's own string is taken first, then the handler, with the primary key and a
    // fallback connection-string name, then AppSettings; if all give null the constructor throws,
    // so ConnectionString is never null afterwards.
    this.ConnectionString
      = dataSource?.ConnectionString
        ?? configurationHandler?.GetEnvironmentOrConfigurationConnectionString(this.dbConnectionAppSettingsKey, this.fallbackDbConnectionSectionName)
        ?? configuration?.GetSection("AppSettings")?.GetValue<string>(this.dbConnectionAppSettingsKey)
        ?? throw new Exception("FM360.Configuration.Intermediaries::SqlConnectionConfiguration: SqlConnectionString not defined")
        ;

    // No provider or connection name is passed, so the properties come only from the resolved
    // string itself.
    this.ConnectionStringProperties = Connection.ExtractPropertiesFromConnectionString(DbProviderName: null, connection_name: null, connection_string: this.ConnectionString);

    this.InstanceDbProvider = this.ConnectionStringProperties.ProviderName;

    // Zero means not found: each later lookup runs only while the id is still zero, so an unset
    // instanceID and a customerID of 42 give 42. If all four lookups give zero, InstanceId stays
    // zero.
    this.InstanceId = configurationHandler?.GetEnvironmentOrConfigurationVariable<int>(this.instanceIdAppSettingsKey, default(int)) ?? default;
    if (this.InstanceId == default)
    {
      this.InstanceId = configurationHandler?.GetEnvironmentOrConfigurationVariable<int>(this.fallbackInstanceIdAppSettingsKey, default(int)) ?? default;
    }
    if (this.InstanceId == default)
    {
      this.InstanceId = configuration?.GetSection("AppSettings")?.GetValue<int>(this.instanceIdAppSettingsKey) ?? default;
    }
    if (this.InstanceId == default)
    {
      this.InstanceId = configuration?.GetSection("AppSettings")?.GetValue<int>(this.fallbackInstanceIdAppSettingsKey) ?? default;
    }

    // The first non-null value wins, so an empty string still ends the chain; if all four give
    // null, InstanceName is null.
    this.InstanceName
      = configurationHandler?.GetEnvironmentOrConfigurationVariable<string>(this.instanceNameAppSettingsKey)
        ?? configurationHandler?.GetEnvironmentOrConfigurationVariable<string>(this.fallbackInstanceNameAppSettingsKey)
        ?? configuration?.GetSection("AppSettings")?.GetValue<string>(this.instanceNameAppSettingsKey)
        ?? configuration?.GetSection("AppSettings")?.GetValue<string>(this.fallbackInstanceNameAppSettingsKey)
        ;
  }
}
