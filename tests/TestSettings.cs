/*
 * Writes a small settings file into a new temporary folder and builds a handler from it.
 */
using ConfigurationBridge.Configuration.Intermediaries;

namespace ConfigurationBridge.Configuration.Tests;

static class TestSettings
{
    public static string Write(string relativePath, string content)
    {
        string dir = Directory.CreateTempSubdirectory("settings").FullName;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, relativePath)));
        File.WriteAllText(Path.Combine(dir, relativePath), content);
        return dir;
    }

    public static ConfigurationHandler Handler(string json)
    {
        return new ConfigurationHandler(Write("appsettings.json", json), "appsettings.json");
    }
}
