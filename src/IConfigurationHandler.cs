/*
 * Declares how services read settings from environment variables or configuration, plus enums
 * naming the AppSettings section to read from and the source a string value came from.
 */
using System.Configuration;

namespace ConfigurationBridge.Configuration.Intermediaries;

using ConfigurationBridge.Configuration.Core;

using Microsoft.Extensions.Configuration;

using Serilog;

using System.Collections.Generic;

public interface IConfigurationHandler
{
  IDictionary<string, string> ConfToEnvMapping { get; set; }
  IAppSettingsResolved AppSettingsResolver { get; set; }

  ConnectionStringSettings GetConnnectionStringSettingsByConnectionStringName(string connectionStringName);

  IConfiguration Configuration { get; set; }
  string GetConfigurationDefaultConnectionString();
  string GetEnvironmentOrConfigurationConnectionString(string envOrKey, string fallbackConnectionStringName);
  T GetEnvironmentOrConfigurationVariable<T>(string envOrKey, AppSettingsSourceSection appSettingsSourceSection = AppSettingsSourceSection.None);
  /// <summary>
  /// Callers such as SqlConnectionConfiguration pass default(int) here and treat a zero result as
  /// missing.
  /// </summary>
  T GetEnvironmentOrConfigurationVariable<T>(string envOrKey, T defaultValue, AppSettingsSourceSection appSettingsSourceSection = AppSettingsSourceSection.None);
  VariableAsStringResult GetEnvironmentOrConfigurationVariableResultString(string envOrKey, int appSettingsSourceSectionNr);
}

public enum AppSettingsSourceSection
{
  /// <summary>
  /// None is the zero value and the default section argument; Ignore is the only negative member.
  /// </summary>
  Ignore = -1,
  None = default,
  AppSettings = 1,
  AppSettingsAliases = 2,
  AppSettingsStaticValues = 3,
  AppSettingsDefaults = 4,
};

public enum VariableAsStringResultSource
{
  None,
  Environment,
  Configuration
};
