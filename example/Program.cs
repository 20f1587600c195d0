/*
 * The library's example: reads a settings file (by default the appsettings.json beside this
 * program) and prints what each of the library's classes gives for it.
 * Usage: example [settingsDir [fileName [key ...]]]
 */
using ConfigurationBridge.Configuration.Core;
using ConfigurationBridge.Configuration.Intermediaries;
using Microsoft.Extensions.Configuration;
using Serilog;

Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

var handler = new ConfigurationHandler(args.Length > 0 ? args[0] : AppContext.BaseDirectory,
    args.Length > 1 ? args[1] : "appsettings.json");

// Each argument after the first two is read as a string setting, and a missing key prints as an
// empty value after the equals sign.
foreach (var key in args.Skip(2))
{
    Console.WriteLine($"{key} = {handler.GetEnvironmentOrConfigurationVariable<string>(key)}");
}

// Each block runs inside Show, so a section whose settings are missing prints its error and the
// later sections still run.
Show("API", () =>
{
    var api = new ApiConnectionConfiguration(handler);
    return $"BaseUrl={api.BaseUrl} BasePath={api.BasePath} BaseVersion={api.BaseVersion}";
});
Show("Database", () =>
{
    // The argument is named because SqlConnectionConfiguration has other constructors, such as one
    // that takes a data source.
    var sql = new SqlConnectionConfiguration(configurationHandler: handler);
    return $"ConnectionString={sql.ConnectionString} Provider={sql.InstanceDbProvider} InstanceId={sql.InstanceId} InstanceName={sql.InstanceName}";
});
Show("Folders", () =>
{
    var files = new FileLocatorConfiguration(handler);
    return $"ApplicationBaseDir={files.ApplicationBaseDir} ManagementDir={files.ManagementDir} RenderedContentBaseDir={files.RenderedContentBaseDir}";
});
Show("Valid", () =>
{
    // Get returns null when there is no Secrets section, and the validator then reports the null
    // map as a problem.
    var settings = new AppSettings(handler.GetEnvironmentOrConfigurationVariable<string>("applicationName"),
        handler.Configuration.GetSection("Secrets").Get<Dictionary<string, string>>());
    var valid = new AppSettingsValidator().TryValidate(settings, out var problems);
    // The aggregate is empty when the settings are valid, so the line prints True with nothing
    // after it.
    return $"{valid} {string.Join("; ", problems.InnerExceptions.Select(e => e.Message))}";
});

// Only the exception's message is printed, for example "Database: SqlConnectionString not defined"
// when no SQL connection is configured.
static void Show(string title, Func<string> read)
{
    try
    {
        Console.WriteLine($"{title}: {read()}");
    }
    catch (Exception ex)
    {
        Console.WriteLine($"{title}: {ex.Message}");
    }
}

/// <summary>
/// The positional properties implement both members of IAppSettingsStructure.
/// </summary>
record AppSettings(string ApplicationName, IDictionary<string, string> Secrets) : IAppSettingsStructure;
