/*
 * Checks how settings files are found and loaded. JSON files are overlaid by environment
 * variables, YAML files are read for both extensions, and ConfigurationHandler looks in a bin
 * folder under the given directory. GetConfigurationFile falls back to appsettings.json and throws
 * when it finds no file.
 */
using ConfigurationBridge.Configuration.Intermediaries;

namespace ConfigurationBridge.Configuration.Tests;

public class LoadingTests
{
    [Fact]
    public void LoadsJsonSettingsWithTheEnvironmentOverlaid()
    {
        // The double underscore is the configuration system's separator in environment variable
        // names, so this variable overrides AppSettings:jsonOverlay from the file.
        Environment.SetEnvironmentVariable("AppSettings__jsonOverlay", "environment");
        var handler = TestSettings.Handler("""{"AppSettings": {"customerName": "acme", "jsonOverlay": "file"}}""");

        Assert.Equal("acme", handler.GetEnvironmentOrConfigurationVariable<string>("customerName"));
        Assert.Equal("environment", handler.GetEnvironmentOrConfigurationVariable<string>("AppSettings:jsonOverlay"));
    }

    [Theory]
    [InlineData("settings.yml")]
    [InlineData("settings.yaml")]
    public void LoadsYamlSettings(string fileName)
    {
        // Indentation in the YAML sets the nesting, so customerName ends up under the AppSettings
        // section.
        string dir = TestSettings.Write(fileName, "AppSettings:\n  customerName: acme\n");

        var handler = new ConfigurationHandler(dir, fileName);

        Assert.Equal("acme", handler.GetEnvironmentOrConfigurationVariable<string>("customerName"));
    }

    [Fact]
    public void ProbesBinThenAppSettingsJsonAndThrowsWhenNothingIsFound()
    {
        string dir = TestSettings.Write(Path.Combine("bin", "custom.json"), """{"AppSettings": {"probedKey": "bin"}}""");

        // The relative path points at the temporary folder, not at its bin subfolder, so finding
        // the value shows that bin is searched.
        var handler = new ConfigurationHandler(Path.GetRelativePath(Environment.CurrentDirectory, dir), "custom.json");
        Assert.Equal("bin", handler.GetEnvironmentOrConfigurationVariable<string>("probedKey"));

        // The folder's root holds no appsettings.json, since the only file is bin/custom.json, so
        // the lookup is expected to throw a plain Exception.
        Assert.Throws<Exception>(() => ConfigurationHandler.GetConfigurationFile(dir, "appsettings.json"));
        File.WriteAllText(Path.Combine(dir, "appsettings.json"), "{}");
        // When the requested file is absent and appsettings.json exists, the path of
        // appsettings.json is returned instead.
        Assert.Equal(Path.Combine(dir, "appsettings.json"), ConfigurationHandler.GetConfigurationFile(dir, "other.yml"));
    }
}
