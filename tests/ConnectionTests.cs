/*
 * Checks how ConfigurationHandler resolves connection strings. A named connection under
 * Connections:database gets the customer name put into its {0} placeholder. A key under
 * AppSettings is also accepted, and Connections:dbConnectionName_Default chooses the default
 * connection. The tests then check how SqlConnectionConfiguration reads its connection, provider
 * and instance from a handler or from a data source.
 */
using System.Data.Common;
using ConfigurationBridge.Configuration.Intermediaries;

namespace ConfigurationBridge.Configuration.Tests;

public class ConnectionTests
{
    /// <summary>
    /// The main connection carries its own ProviderName entry and a {0} placeholder, while archive
    /// has neither, so each case below draws on a different part of this JSON.
    /// </summary>
    private const string Settings = """
        {"AppSettings": {"customerName": "acme", "reportsDb": "Server=reports"},
         "Connections": {"dbConnectionName_Default": "main", "database": {
           "main": {"connectionString": "Server=db;Database=app_{0};ProviderName=Npgsql"},
           "archive": {"connectionString": "Server=archive"}}}}
        """;

    [Fact]
    public void GetsANamedConnectionWithTheCustomerName()
    {
        var settings = TestSettings.Handler(Settings).GetConnnectionStringSettingsByConnectionStringName("main");

        Assert.Equal(("main", "Npgsql"), (settings.Name, settings.ProviderName));
        // The value "app_{0}" with customerName "acme" gives "app_acme". The expected text has a
        // lower-case key because the string is rebuilt from its parsed pairs.
        Assert.Contains("database=app_acme", settings.ConnectionString);
    }

    [Fact]
    public void ResolvesConnectionStringsByKeyConventionAndDefaultName()
    {
        var handler = TestSettings.Handler(Settings);

        // The first name is found under AppSettings and the second under Connections:database, and
        // neither string is rebuilt.
        Assert.Equal("Server=reports", handler.GetEnvironmentOrConfigurationConnectionString("reportsDb", null));
        Assert.Equal("Server=archive", handler.GetEnvironmentOrConfigurationConnectionString("archive", null));
        // The default connection is the one that dbConnectionName_Default names, "main", and it
        // comes back rebuilt with its keys in lower case and its values as written.
        Assert.Equal("server=db;database=app_acme;providername=Npgsql", handler.GetConfigurationDefaultConnectionString());
    }

    [Fact]
    public void MissingConnectionsGiveNullAndSqlConfigurationThrows()
    {
        var handler = TestSettings.Handler(Settings);

        Assert.Null(handler.GetEnvironmentOrConfigurationConnectionString("missingDb", "missingToo"));
        Assert.Null(handler.GetEnvironmentOrConfigurationConnectionString("missingDb", null));
        // xUnit's Assert.Throws matches the exact type, so both constructors must throw a plain
        // Exception, not a subclass.
        Assert.Throws<Exception>(() => new SqlConnectionConfiguration());
        var error = Assert.Throws<Exception>(() => new SqlConnectionConfiguration(configurationHandler: handler));
        // These settings have no connections.db.fm360.instance entry, which is the key the next
        // test supplies.
        Assert.Contains("SqlConnectionString not defined", error.Message);
    }

    [Fact]
    public void SqlConnectionConfigurationGivesConnectionProviderAndInstance()
    {
        var handler = TestSettings.Handler("""
            {"AppSettings": {"customerID": "42", "customerName": "acme",
              "connections.db.fm360.instance": "Server=sql;ProviderName=Microsoft.Data.SqlClient"}}
            """);

        var sql = new SqlConnectionConfiguration(configurationHandler: handler);

        Assert.Equal("Server=sql;ProviderName=Microsoft.Data.SqlClient", sql.ConnectionString);
        // InstanceId is the text "42" from customerID turned into a number, and the provider comes
        // from the string's ProviderName entry.
        Assert.Equal(("Microsoft.Data.SqlClient", 42, "acme"), (sql.InstanceDbProvider, sql.InstanceId, sql.InstanceName));
        var fromSource = new SqlConnectionConfiguration(new SourceFactory().CreateDataSource("Server=source;ProviderName=Npgsql"));
        Assert.Equal(("Server=source;ProviderName=Npgsql", "Npgsql"), (fromSource.ConnectionString, fromSource.InstanceDbProvider));
    }

    /// <summary>
    /// DbProviderFactory is abstract, so an empty subclass is enough to call CreateDataSource.
    /// </summary>
    private class SourceFactory : DbProviderFactory
    {
    }
}
