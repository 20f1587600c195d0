/*
 * Reads settings from one JSON or YAML file plus optional environment variables and answers plain,
 * typed and database connection-string lookups. Every lookup goes through
 * GetEnvironmentOrConfigurationVariableResultString. It derives an environment-variable name, an
 * optional ConfToEnvMapping override and a configuration path from the key, then checks the
 * environment, then an encrypted value, then plain configuration. The constructor builds the
 * mapping and the encrypted-settings resolver once, and every later lookup reads both. The
 * connection-string methods add a "Connections:database" naming convention, "{0}" customer-name
 * substitution and a named fallback on top.
 */
using ConfigurationBridge.Configuration.Core;
using ConfigurationBridge.Configuration.Crypto;
using syntax;
using syntax.DbFx;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.EnvironmentVariables;
using Microsoft.Extensions.Configuration.Json;
using NetEscapades.Configuration.Yaml;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Serilog;

namespace ConfigurationBridge.Configuration.Intermediaries
{
    /// <summary>
    /// Result of one lookup: the value found, every derived key form that was tried, where the
    /// value came from and, after an exception, its error details; IsSuccess is set only when a
    /// non-empty value was found.
    /// </summary>
    public sealed class VariableAsStringResult
    {
        public string ResultString;
        public string QualifiedConfigKey;
        public string StrippedConfigKey;
        public string MappingConfigKey;
        public string Env;
        public VariableAsStringResultSource Source;
        public AppSettingsSourceSection SourceSection;
        public bool IsSuccess;
        public bool IsKeyMapped;
        public bool IsDecrypted;
        /// <summary>
        /// Stays 0 on normal completion; after a caught exception it holds the HResult, or -1 when
        /// that is 0.
        /// </summary>
        public int ErrorCode;
        public string ErrorMessage;
        public string ErrorStackTrace;
    }

    public class ConfigurationHandler : IConfigurationHandler
    {
        public IConfiguration Configuration { get; set; }
        public IAppSettingsResolved AppSettingsResolver { get; set; }
        /// <summary>
        /// Case-insensitive map from slash-separated config keys to environment-variable names;
        /// null only when Configuration is null.
        /// </summary>
        public IDictionary<string, string> ConfToEnvMapping { get; set; }

        private static readonly string DefaultConfigurationFile = "appsettings.json";

        private ConfigurationHandler()
        {
        }

        public ConfigurationHandler(string baseDir, string configurationFileName, bool addEnvironmentVariables = true) :
            this(BuildConfiguration(baseDir, configurationFileName, addEnvironmentVariables))
        {
        }

        public ConfigurationHandler(IConfiguration configuration)
        {
            Configuration = configuration;
            // GetSection returns an empty section rather than null for a missing key, so with a
            // non-null Configuration the map is always created, possibly empty.
            ConfToEnvMapping = (Configuration?.GetSection("ConfigToEnvMapping") == null)
                ? null
                : new Dictionary<string, string>(Configuration.GetSection("ConfigToEnvMapping").GetChildren()
                    .ToDictionary(x => x.Key, x => x.Value), StringComparer.OrdinalIgnoreCase);
            // Must run after Configuration is assigned, because the resolver reads the Crypt
            // section from it.
            AppSettingsResolver = SetEncryptedAppSettingsResolver();
        }

        private static IConfiguration BuildConfiguration(string baseDir, string configurationFileName,
            bool addEnvironmentVariables = true)
        {
            ConfigurationBuilder configurationBuilder = new ConfigurationBuilder();

            // Only a name ending in "yml" or "yaml" is read as YAML; every other name goes to the
            // JSON provider. Both providers are required and do not reload on change.
            if (!String.IsNullOrEmpty(configurationFileName) && (configurationFileName.EndsWith("yml") || configurationFileName.EndsWith("yaml")))
            {
                configurationBuilder.AddYamlFile(GetConfigurationFile(baseDir, configurationFileName), false, false);
            }
            else
            {
                configurationBuilder.AddJsonFile(GetConfigurationFile(baseDir, configurationFileName), false, false);
            }

            if (addEnvironmentVariables)
            {
                // Added after the file, so environment variables whose names map to the same
                // configuration path (double underscores standing for colons) override values from
                // the file.
                configurationBuilder.AddEnvironmentVariables();
            }

            return configurationBuilder.Build();
        }

        /// <summary>
        /// Finds the file by probing baseDir, then baseDir/bin, then, only for a non-default name,
        /// the same two places for appsettings.json, and throws when none exists. For example,
        /// baseDir "/srv" with "app.yml" tries /srv/app.yml, /srv/bin/app.yml,
        /// /srv/appsettings.json and /srv/bin/appsettings.json. An empty baseDir means the
        /// AppDomain base directory.
        /// </summary>
        public static string GetConfigurationFile(string baseDir, string configurationFileName, bool isConstructorCall = true)
        {
            // Made absolute here, because the file providers would resolve a relative path against
            // the program's folder rather than the working directory that the probes use.
            string effectiveBaseDir = Path.GetFullPath(String.IsNullOrEmpty(baseDir) ? AppDomain.CurrentDomain.BaseDirectory : baseDir);
            string binPath = Path.Combine(effectiveBaseDir, "bin");
            string fileName = String.IsNullOrEmpty(configurationFileName) ? DefaultConfigurationFile : configurationFileName;
            bool fallbackUsed = false;
            bool baseDirAdjusted = false;

            string effectiveFullConfigPath = Path.Combine(effectiveBaseDir, fileName);
            if (!File.Exists(effectiveFullConfigPath))
            {
                effectiveFullConfigPath = Path.Combine(binPath, fileName);
                if (!File.Exists(effectiveFullConfigPath))
                {
                    // Only fall back to default configuration file if not defining one explicitly
                    if (!fileName.Equals(DefaultConfigurationFile))
                    {
                        fallbackUsed = true;
                        fileName = DefaultConfigurationFile;

                        effectiveFullConfigPath = Path.Combine(effectiveBaseDir, fileName);
                        if (!File.Exists(effectiveFullConfigPath))
                        {
                            effectiveFullConfigPath = Path.Combine(binPath, fileName);
                            if (!File.Exists(effectiveFullConfigPath))
                            {
                                // Reached only after all four probes have failed; the message
                                // names the last path tried and the requested file.
                                throw new Exception(
                                    $"{AppDomain.CurrentDomain.FriendlyName}: Configuration file {effectiveFullConfigPath} not found (also goes for original file {configurationFileName})");
                            }

                            baseDirAdjusted = true;
                        }
                    }
                    else
                    {
                        throw new Exception(
                            $"{AppDomain.CurrentDomain.FriendlyName}: Configuration file {effectiveFullConfigPath} not found");
                    }
                }
                else
                {
                    baseDirAdjusted = true;
                }
            }

            // Logging happens only when isConstructorCall is false; BuildConfiguration keeps the
            // default true, so loading through the constructor logs nothing here.
            if (!isConstructorCall)
            {
                if (fallbackUsed)
                {
                    Log.Warning("{Application}: Configuration file is {File} (auto-fallback from {OriginalFile})",
                        AppDomain.CurrentDomain.FriendlyName, effectiveFullConfigPath, configurationFileName);
                }
                else
                {
                    Log.Information("{Application}: Configuration file is {File}", AppDomain.CurrentDomain.FriendlyName,
                        effectiveFullConfigPath);
                }

                if (baseDirAdjusted)
                {
                    Log.Warning("{Application}: Base directory is {Path} (auto-promoted to bin subfolder)",
                        AppDomain.CurrentDomain.FriendlyName, AppDomain.CurrentDomain.BaseDirectory);
                }
                else
                {
                    Log.Information("{Application}: Base directory is {Path}", AppDomain.CurrentDomain.FriendlyName,
                        AppDomain.CurrentDomain.BaseDirectory);
                }
            }

            return effectiveFullConfigPath;
        }

        /// <summary>
        /// Builds the resolver only when Crypt:preferredOperationMode has a value; otherwise, or on
        /// any exception, it returns null and every lookup skips decryption.
        /// </summary>
        private IAppSettingsResolved SetEncryptedAppSettingsResolver()
        {
            // Encryption-specific code
            try
            {
                string preferredOperationModeKey = "Crypt:preferredOperationMode";
                var preferredOperationModeValue =
                    Configuration.GetValue<string>(preferredOperationModeKey);
                if (String.IsNullOrEmpty(preferredOperationModeValue))
                {
                    Log.Warning(
                        "{Class}::{Method}: EncryptedAppSettingsResolver not created: No Crypt section found in appsettings - or no 'preferredOperationMode' key in crypt section",
                        MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                    return null;
                }

                var configAsDictionary = new Dictionary<string, string>();
                var configSectionValuesAsDictionary = new Dictionary<string, string>();

                // Dictionary with refs to other config settings
                Configuration.GetSection("Crypt:keys").Bind(configSectionValuesAsDictionary);

                // Crypt:keys maps a short name to the configuration path that holds its encrypted
                // value; for example, "gpg" -> "Secrets:gpg" stores the value found at Secrets:gpg
                // under "gpg". Entries whose target is missing are skipped.
                if (configSectionValuesAsDictionary != null)
                {
                    foreach (var key in configSectionValuesAsDictionary.Keys)
                    {
                        // Populate a dictionary with the target values
                        var currentValue = Configuration.GetValue<string>(configSectionValuesAsDictionary[key]);
                        if (currentValue != null)
                        {
                            configAsDictionary.Add(key, currentValue);
                        }
                    }
                }

                var decryptor = new AppSettingsDecryptor(new CryptoFactory().Create<AesManaged>(preferredOperationModeKey, preferredOperationModeValue));
                // The map is keyed by short name, which is what lookups later match against
                // StrippedConfigKey.
                return new AppSettingsResolver(configAsDictionary, decryptor);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in {Class}::{Method}: {ExMesg}",
                    MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// An encrypted entry with this name wins: it is decrypted, parsed as a JSON object and its
        /// "connectionString" property is used. Otherwise
        /// Connections:database:&lt;name&gt;:connectionString is read, and an absent value becomes
        /// an empty string. In both cases each literal "{0}" becomes customerName, so
        /// "Database=db_{0}" with "acme" gives "Database=db_acme". Any failure, such as invalid
        /// JSON, is logged and returns null.
        /// </summary>
        public ConnectionStringSettings GetConnnectionStringSettingsByConnectionStringName(string connectionStringName)
        {
            try
            {
                // A missing customerName turns "{0}" into nothing instead of failing.
                string customerName =
                    GetEnvironmentOrConfigurationVariable<string>("customerName",
                        AppSettingsSourceSection.None) ?? String.Empty;
                ConnectionStringProperties connectionStringSettingsProps =
                    (AppSettingsResolver != null &&
                     AppSettingsResolver.EncryptedSettings.ContainsKey(connectionStringName))
                        ? Connection.ExtractPropertiesFromConnectionString(
                            connectionStringName, null,
                            Convert.ToString(((IDictionary<String, Object>)JsonConvert.DeserializeObject<ExpandoObject>(
                                                Regex.Replace(
                                                    AppSettingsResolver.Decryptor.DecryptValue(
                                                        AppSettingsResolver.EncryptedSettings[connectionStringName]),
                                                    @"\{0\}", customerName, RegexOptions.Singleline)))[@"connectionString"]))
                        : Connection.ExtractPropertiesFromConnectionString(connectionStringName, null,
                            Regex.Replace(
                                    Configuration.GetValue<string>("Connections:database:" + connectionStringName +
                                                                   ":connectionString") ?? String.Empty, @"\{0\}",
                                    customerName, RegexOptions.Singleline)
                        );

                // The string is parsed into properties and rebuilt, so the returned value is the
                // output of Connection.RebuildConnectionString, not the raw text.
                return new ConnectionStringSettings(connectionStringSettingsProps.ConnectionName,
                    Connection.RebuildConnectionString(connectionStringSettingsProps),
                    connectionStringSettingsProps.ProviderName);
            }
            catch (Exception ex)
            {
                Log.Error(ex,
                    "Error in {Class}::{Method}: Failed to get ConnnectionStringSettings from Configuration (connectionStringName: {ConnectionStringName})",
                    MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name,
                    connectionStringName);
                return null;
            }
        }

        /// <summary>
        /// Looks up a fixed dotted key first and uses the connection name stored in
        /// Connections:dbConnectionName_Default as the fallback name.
        /// </summary>
        public string GetConfigurationDefaultConnectionString()
        {
            return GetEnvironmentOrConfigurationConnectionString("connections.db.fm360.instance",
                this.GetEnvironmentOrConfigurationVariable<string>("Connections:dbConnectionName_Default",
                    AppSettingsSourceSection.None));
        }

        /// <summary>
        /// With an empty envOrKey and a fallback name, goes straight to
        /// GetConnnectionStringSettingsByConnectionStringName. After a failed primary lookup it
        /// calls itself in that mode, so the recursion is at most one level deep.
        /// </summary>
        public string GetEnvironmentOrConfigurationConnectionString(string envOrKey, string fallbackConnectionStringName)
        {
            if (String.IsNullOrEmpty(envOrKey) && !String.IsNullOrEmpty(fallbackConnectionStringName))
            {
                var connectionStringValue =
                    GetConnnectionStringSettingsByConnectionStringName(fallbackConnectionStringName)
                        ?.ConnectionString;
                // Fallback mode ends here: null when the named connection yields no string,
                // otherwise that string with a warning.
                if (String.IsNullOrEmpty(connectionStringValue))
                {
                    Log.Warning(
                        "{Class}::{Method}: Get ConnectionString: No success on fallback to key \"{Key}\" either",
                        MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name,
                        fallbackConnectionStringName);
                    return null;
                }

                Log.Warning(
                    "{Class}::{Method}: Got ConnectionString via fallback to key \"{Key}\" in appsettings instead",
                    MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name,
                    fallbackConnectionStringName);
                return connectionStringValue;
            }

            // Section 0 is raised to 1, so unqualified keys get the full search. If that fails and
            // the key has neither ':' nor '.', the key is retried as
            // Connections:database:<key>:connectionString. That form is searched only at its own
            // path, and its environment name comes from the part after the first colon, so "main"
            // reads DATABASE_MAIN_CONNECTIONSTRING.
            VariableAsStringResult variableAsStringResult = GetEnvironmentOrConfigurationVariableResultString(envOrKey, (int)AppSettingsSourceSection.None);

            // Don't forget "database:" prefix convention if key isn't fully qualified already
            if (!variableAsStringResult.IsSuccess
                && !envOrKey.Contains(":")
                && !envOrKey.Contains("."))
                variableAsStringResult = GetEnvironmentOrConfigurationVariableResultString(
                    $"Connections:database:{envOrKey}:connectionString", (int)AppSettingsSourceSection.None);

            // Source is set only together with IsSuccess, so any other value means neither lookup
            // found a non-empty string.
            switch (variableAsStringResult.Source)
            {
                case VariableAsStringResultSource.Environment:
                case VariableAsStringResultSource.Configuration:
                    return variableAsStringResult.ResultString;
            }
            // A second attempt is made only when a fallback name was supplied; without one the
            // method returns null after the warning.
            Log.Warning("{Class}::{Method}: Failed to get ConnectionString from Env (\"{EnvKey}\") or Config (\"{ConfigKey}\")",
                                MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, variableAsStringResult.Env, envOrKey);
            if (!String.IsNullOrEmpty(fallbackConnectionStringName))
            {
                Log.Information("{Class}::{Method}: Trying to fall back to key \"{Key}\"",
                    MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name,
                    fallbackConnectionStringName);
                return GetEnvironmentOrConfigurationConnectionString(null, fallbackConnectionStringName);
            }

            return null;
        }

        /// <summary>
        /// Same as the overload below, with default(T) returned for a missing key.
        /// </summary>
        public T GetEnvironmentOrConfigurationVariable<T>(string envOrKey,
            AppSettingsSourceSection appSettingsSourceSection = AppSettingsSourceSection.None)
        {
            return GetEnvironmentOrConfigurationVariable<T>(envOrKey, default(T), appSettingsSourceSection);
        }

        /// <summary>
        /// Empty or missing values return defaultValue. Numeric types (as NumberFx.IsNumericType
        /// decides), string and bool go through Convert.ChangeType, and anything else is
        /// deserialized from JSON, so "[1,2]" read as List&lt;int&gt; becomes a list. A conversion
        /// or parse error is logged and returns default(T), not defaultValue.
        /// </summary>
        public T GetEnvironmentOrConfigurationVariable<T>(string envOrKey, T defaultValue,
            AppSettingsSourceSection appSettingsSourceSection = AppSettingsSourceSection.None)
        {
            try
            {
                VariableAsStringResult settingsValue =
                    GetEnvironmentOrConfigurationVariableResultString(envOrKey, (int)appSettingsSourceSection);

                if (String.IsNullOrEmpty(settingsValue.ResultString))
                {
                    return defaultValue;
                }

                return (NumberFx.IsNumericType(typeof(T)) || typeof(T) == typeof(String) || typeof(T) == typeof(Boolean))
                    ? (T)Convert.ChangeType(settingsValue.ResultString, typeof(T), CultureInfo.InvariantCulture)
                    : JsonConvert.DeserializeObject<T>(settingsValue.ResultString);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in {Class}::{Method}: Failed to get variable from Env or Configuration (envOrKey: {Key})",
                    MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, envOrKey);
                return default(T);
            }
        }

        /// <summary>
        /// The section number is raised to at least 1, and keys without a colon are prefixed with
        /// the enum member's name. Each miss recurses with the next section, up to 4, and keys with
        /// a colon are looked up once at their own path. Exceptions are caught, logged and reported
        /// through the error fields with a null ResultString.
        /// </summary>
        public VariableAsStringResult GetEnvironmentOrConfigurationVariableResultString(string envOrKey,
            int appSettingsSourceSectionNr)
        {
            var variableAsStringResult = new VariableAsStringResult();
            try
            {
                var appSettingsSourceSection = appSettingsSourceSectionNr < (int)AppSettingsSourceSection.AppSettings
                    ? AppSettingsSourceSection.AppSettings
                    : (AppSettingsSourceSection)appSettingsSourceSectionNr;

                var environmentVariableContainsConfigSection = envOrKey.Contains(":");
                // The environment is read only in the first pass; later section passes look at
                // configuration only.
                var isLaterSectionPass = appSettingsSourceSection > AppSettingsSourceSection.AppSettings;

                variableAsStringResult.QualifiedConfigKey = environmentVariableContainsConfigSection
                    ? envOrKey
                    : $"{appSettingsSourceSection:G}:{envOrKey}";
                // Only the text before the first colon is dropped, so "Connections:database:x"
                // strips to "database:x".
                variableAsStringResult.StrippedConfigKey = environmentVariableContainsConfigSection
                    ? envOrKey.Remove(0,
                        envOrKey.IndexOf(@":") + 1) // The part after the colon (e.g. "gpg" from "Crypt:gpg")
                    : envOrKey;
                // Dots and colons both become underscores, so "connections.api.internal.baseUrl"
                // reads CONNECTIONS_API_INTERNAL_BASEURL.
                variableAsStringResult.Env = variableAsStringResult.StrippedConfigKey.ToUpperInvariant()
                    .Replace('.', '_')
                    .Replace(':', '_');
                // Slashes stand in for colons because a colon inside a configuration key name
                // would be read as a section separator; mapping entries are written as paths like
                // "Connections/database/x".
                variableAsStringResult.MappingConfigKey = variableAsStringResult.QualifiedConfigKey.Replace(':', '/');

                variableAsStringResult.IsKeyMapped = (ConfToEnvMapping != null &&
                                                      ConfToEnvMapping.ContainsKey(
                                                          variableAsStringResult.MappingConfigKey));
                // A mapped key replaces the derived environment name entirely; the environment is
                // then read under the mapped name only.
                var environmentVariableName = variableAsStringResult.IsKeyMapped
                    ? ConfToEnvMapping[variableAsStringResult.MappingConfigKey]
                    : variableAsStringResult.Env;
                var environmentValue = isLaterSectionPass
                    ? null
                    : Environment.GetEnvironmentVariable(environmentVariableName);

                if (String.IsNullOrEmpty(environmentValue))
                {
                    if (Configuration != null)
                    {
                        // Encrypted entries take precedence over plain configuration and are
                        // matched by stripped key, so the section prefix plays no part in finding
                        // them.
                        variableAsStringResult.IsDecrypted = (AppSettingsResolver != null &&
                                                              AppSettingsResolver.EncryptedSettings.ContainsKey(
                                                                  variableAsStringResult.StrippedConfigKey));

                        if (variableAsStringResult.IsDecrypted)
                            variableAsStringResult.ResultString = AppSettingsResolver.Decryptor.DecryptValue(
                                AppSettingsResolver.EncryptedSettings[variableAsStringResult.StrippedConfigKey]);
                        else
                            variableAsStringResult.ResultString =
                                Configuration.GetValue<string>(variableAsStringResult
                                    .QualifiedConfigKey);

                        if (!String.IsNullOrEmpty(variableAsStringResult.ResultString))
                        {
                            variableAsStringResult.Source = VariableAsStringResultSource.Configuration;
                            variableAsStringResult.SourceSection = appSettingsSourceSection;
                            variableAsStringResult.IsSuccess = true;
                        }
                    }
                }
                else
                {
                    variableAsStringResult.ResultString = environmentValue;
                    variableAsStringResult.Source = VariableAsStringResultSource.Environment;
                    variableAsStringResult.IsSuccess = true;
                }

                // A miss on an unqualified key moves to the next section; the first hit returns
                // through every outer call unchanged.
                if (!variableAsStringResult.IsSuccess
                    && variableAsStringResult.ErrorCode == 0
                    && !environmentVariableContainsConfigSection
                    && appSettingsSourceSection < AppSettingsSourceSection.AppSettingsDefaults)
                {
                    return GetEnvironmentOrConfigurationVariableResultString(envOrKey,
                        (int)appSettingsSourceSection + 1);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error in {Class}::{Method}: {ExMesg}",
                    MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, ex.Message);
                // An HResult of 0 is replaced by -1, so any non-zero ErrorCode means failure.
                variableAsStringResult.ErrorCode = ex.HResult == 0 ? -1 : ex.HResult;
                variableAsStringResult.ErrorMessage = ex.Message;
                variableAsStringResult.ErrorStackTrace = ex.StackTrace;
                variableAsStringResult.ResultString = null;
            }

            // Decrypted values are logged as "***", and null or whitespace results are wrapped in
            // markers; the section printed is the number as passed in, before it was raised to 1.
            Log.Debug("R: Lookup \"{0}\" in {1} (res.: \"{2}\", src: {3}, mapd: {4}, crypt: {5}, ENV: {6}, QK: {7}, MK: {8}, SK: {9})",
                envOrKey, (AppSettingsSourceSection)appSettingsSourceSectionNr, (variableAsStringResult.ResultString == null) ? "- |null| -" : (variableAsStringResult.IsDecrypted ? "- |***| -" : (String.IsNullOrWhiteSpace(variableAsStringResult.ResultString) ? "- |" + variableAsStringResult.ResultString + "| -" : variableAsStringResult.ResultString)), variableAsStringResult.Source, variableAsStringResult.IsKeyMapped.ToString().ToLower(), variableAsStringResult.IsDecrypted.ToString().ToLower(),
                variableAsStringResult.Env, variableAsStringResult.QualifiedConfigKey, variableAsStringResult.MappingConfigKey, variableAsStringResult.StrippedConfigKey);

            return variableAsStringResult;
        }
    }
}
