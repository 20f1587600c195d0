/*
 * Checks the settings classes built on ConfigurationHandler. ApiConnectionConfiguration reads its
 * three connections.api.internal values. FileLocatorConfiguration joins relative folders to the
 * base folder, keeps absolute ones, and works out the rendered-content folder from the customer
 * name when that folder exists. The tests then check that AppSettingsValidator collects every
 * problem instead of stopping at the first.
 */
using ConfigurationBridge.Configuration.Core;
using ConfigurationBridge.Configuration.Intermediaries;

namespace ConfigurationBridge.Configuration.Tests;

public class SettingsClassesTests
{
    private record Structure(string ApplicationName, IDictionary<string, string> Secrets) : IAppSettingsStructure;

    [Fact]
    public void ApiConnectionConfigurationGivesBaseValues()
    {
        var api = new ApiConnectionConfiguration(TestSettings.Handler("""
            {"AppSettings": {"connections.api.internal.baseUrl": "https://api.test",
              "connections.api.internal.basePath": "/internal", "connections.api.internal.baseVersion": "v2"}}
            """));

        Assert.Equal(("https://api.test", "/internal", "v2"), (api.BaseUrl, api.BasePath, api.BaseVersion));
    }

    [Fact]
    public void FileLocatorGivesExplicitRelativeAndDerivedFolders()
    {
        string baseDir = Directory.CreateTempSubdirectory("base").FullName;
        // The derived folder is customerName/backend/output under the base folder. It has to exist
        // before the constructor runs, otherwise the constructor throws, as the next test shows.
        Directory.CreateDirectory(Path.Combine(baseDir, "acme", "backend", "output"));
        string sep = Path.DirectorySeparatorChar.ToString();
        var handler = TestSettings.Handler($$$"""
            {"AppSettings": {"applicationBaseDir": "{{{baseDir}}}/", "managementDir": "mgmt", "customerName": "acme"}}
            """);

        var files = new FileLocatorConfiguration(handler);

        // The trailing slash in the setting comes back as the platform's own separator, and only
        // one of it.
        Assert.Equal(baseDir + sep, files.ApplicationBaseDir);
        // The relative "mgmt" is joined to the base folder and given a trailing separator.
        Assert.Equal(Path.Combine(baseDir, "mgmt") + sep, files.ManagementDir);
        Assert.Equal(Path.Combine(baseDir, "acme", "backend", "output") + sep, files.RenderedContentBaseDir);
    }

    [Fact]
    public void FileLocatorTakesAbsolutePathsAsGivenAndRequiresDerivedFolders()
    {
        string baseDir = Directory.CreateTempSubdirectory("base").FullName;
        var handler = TestSettings.Handler($$$"""
            {"AppSettings": {"applicationBaseDir": "{{{baseDir}}}", "managementDir": "/srv/mgmt//", "customerName": "acme"}}
            """);

        // No acme/backend/output folder is created here, so working out the rendered-content
        // folder fails with this exact message.
        var error = Assert.Throws<Exception>(() => new FileLocatorConfiguration(handler));

        Assert.Equal("RenderedContentBaseDir not defined", error.Message);
        // An explicit renderedContentBaseDir skips the derivation, and the constructor succeeds
        // even though no "out" folder is created.
        Assert.Equal("/srv/mgmt/", new FileLocatorConfiguration(TestSettings.Handler($$$"""
            {"AppSettings": {"applicationBaseDir": "{{{baseDir}}}", "managementDir": "/srv/mgmt//", "renderedContentBaseDir": "out"}}
            """)).ManagementDir.Replace('\\', '/'));
    }

    [Fact]
    public void ValidatorAcceptsNamedSettingsWithSecrets()
    {
        var handler = TestSettings.Handler("""{"AppSettings": {"applicationName": "app"}, "Secrets": {"token": "t"}}""");
        var settings = new Structure(handler.GetEnvironmentOrConfigurationVariable<string>("applicationName"),
            handler.Configuration.GetSection("Secrets").GetChildren().ToDictionary(x => x.Key, x => x.Value));

        Assert.True(new AppSettingsValidator().TryValidate(settings, out var errors));
        // When validation succeeds, the out aggregate is still set, with no inner exceptions, so
        // callers can read it without a null check.
        Assert.Empty(errors.InnerExceptions);
    }

    [Fact]
    public void ValidatorCollectsEveryProblem()
    {
        var validator = new AppSettingsValidator();

        Assert.False(validator.TryValidate(new Structure(null, null), out var errors));
        // Problems are collected in order instead of stopping at the first, so null for both
        // values gives three exceptions.
        Assert.Equal(new[] { typeof(ArgumentNullException), typeof(ArgumentOutOfRangeException), typeof(ArgumentNullException) },
            errors.InnerExceptions.Select(e => e.GetType()));
        Assert.False(validator.TryValidate(new Structure(" ", new Dictionary<string, string>()), out errors));
        // A name of only whitespace is reported as out of range, and an empty Secrets map counts
        // as no problem.
        Assert.IsType<ArgumentOutOfRangeException>(Assert.Single(errors.InnerExceptions));
        // A null settings object throws instead of returning false.
        Assert.Throws<ArgumentNullException>(() => validator.TryValidate(null, out errors));
    }
}
