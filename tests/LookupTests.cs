/*
 * Checks how values are looked up and converted. Values are converted to numbers, booleans and
 * lists, and a default is returned for a missing key. Sections are searched in a fixed order, and
 * environment variables win over the file. A ConfigToEnvMapping entry replaces the environment
 * name otherwise made from the key. Some tests set the current culture to show that the results do
 * not depend on it.
 */
using System.Globalization;
using ConfigurationBridge.Configuration.Intermediaries;

namespace ConfigurationBridge.Configuration.Tests;

public class LookupTests
{
    [Fact]
    public void LooksUpTypedValuesAndDefaults()
    {
        // German culture uses a comma as the decimal separator, yet "1.5" must still become 1.5m,
        // so the conversion cannot depend on the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        var handler = TestSettings.Handler("""{"AppSettings": {"lookupPort": "8080", "lookupEnabled": "true", "lookupIds": "[1,2]", "lookupRate": "1.5"}}""");

        Assert.Equal(8080, handler.GetEnvironmentOrConfigurationVariable<int>("lookupPort"));
        Assert.True(handler.GetEnvironmentOrConfigurationVariable<bool>("lookupEnabled"));
        Assert.Equal(1.5m, handler.GetEnvironmentOrConfigurationVariable<decimal>("lookupRate"));
        // The text "[1,2]" is expected to be parsed into a list with two elements.
        Assert.Equal(new List<int> { 1, 2 }, handler.GetEnvironmentOrConfigurationVariable<List<int>>("lookupIds"));
        // The type parameter is inferred from the default, so the lookup returns the string "none"
        // when the key is missing.
        Assert.Equal("none", handler.GetEnvironmentOrConfigurationVariable("lookupMissing", "none"));
        var result = handler.GetEnvironmentOrConfigurationVariableResultString("lookupPort", 0);
        Assert.Equal(("8080", VariableAsStringResultSource.Configuration), (result.ResultString, result.Source));
    }

    [Fact]
    public void SearchesSectionsInOrderAndColonKeysAtTheirOwnPathOnly()
    {
        var handler = TestSettings.Handler("""
            {"AppSettingsAliases": {"sectionKey": "alias"},
             "AppSettingsDefaults": {"sectionKey": "default", "defaultOnly": "last"},
             "Other": {"sectionKey": "other"}}
            """);

        var result = handler.GetEnvironmentOrConfigurationVariableResultString("sectionKey", 0);
        // AppSettingsAliases is searched before AppSettingsDefaults, so the alias value wins for a
        // key present in both.
        Assert.Equal(("alias", AppSettingsSourceSection.AppSettingsAliases), (result.ResultString, result.SourceSection));
        Assert.Equal("last", handler.GetEnvironmentOrConfigurationVariable<string>("defaultOnly"));
        Assert.Equal("other", handler.GetEnvironmentOrConfigurationVariable<string>("Other:sectionKey"));
        // A key containing a colon is read only at its own path, so defaultOnly in
        // AppSettingsDefaults is not found through a section that does not exist.
        Assert.Null(handler.GetEnvironmentOrConfigurationVariable<string>("AppSettingsStaticValues:defaultOnly"));
    }

    [Fact]
    public void EnvironmentWinsAndMappingReplacesTheDerivedName()
    {
        // Under Turkish culture, upper-casing the "i" in "connections" gives a dotted capital İ,
        // so the environment name must be made culture-invariantly to match CONNECTIONS_ENV_WINS.
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        Environment.SetEnvironmentVariable("CONNECTIONS_ENV_WINS", "environment");
        // MAPPEDKEY is the name made from mappedKey, and it is set so that reading the mapped
        // value shows the mapping replaces that name.
        Environment.SetEnvironmentVariable("MAPPEDKEY", "derived");
        Environment.SetEnvironmentVariable("MAPPED_TEST_VARIABLE", "mapped");
        var handler = TestSettings.Handler("""
            {"AppSettings": {"connections.env.wins": "file", "mappedKey": "file"},
             "ConfigToEnvMapping": {"AppSettings/mappedKey": "MAPPED_TEST_VARIABLE"}}
            """);

        var result = handler.GetEnvironmentOrConfigurationVariableResultString("connections.env.wins", 0);
        Assert.Equal(("environment", VariableAsStringResultSource.Environment), (result.ResultString, result.Source));
        Assert.Equal("mapped", handler.GetEnvironmentOrConfigurationVariable<string>("mappedKey"));
    }

    [Fact]
    public void FailedConversionReturnsTheTypeDefault()
    {
        var handler = TestSettings.Handler("""{"AppSettings": {"notANumber": "abc"}}""");

        // A value that fails to convert gives default(int), zero, and not the default of 5 that
        // the caller passes.
        Assert.Equal(0, handler.GetEnvironmentOrConfigurationVariable("notANumber", 5));
    }
}
