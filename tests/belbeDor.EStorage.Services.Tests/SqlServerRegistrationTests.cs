/*
 * Checks the IContext that AddDapperSqlServer registers. It reads SQL_CONNECTION and APP_NAME from
 * configuration, keeps the configured connection string while setting its application name, and
 * refuses missing settings.
 */
using System.Data.SqlClient;
using belbeDor.Dapper.SqlServer;
using belbeDor.Dapper.SqlServer.Abstract;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace belbeDor.EStorage.Services.Tests;

public class SqlServerRegistrationTests
{
    private static IContext Resolve(string? connection, string? appName)
    {
        // A null value here leaves the key without a value, so the setting reads as missing.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["SQL_CONNECTION"] = connection, ["APP_NAME"] = appName })
            .Build();
        return new ServiceCollection()
            .AddSingleton<IConfiguration>(configuration)
            .AddDapperSqlServer()
            .BuildServiceProvider()
            .GetRequiredService<IContext>();
    }

    /// <summary>
    /// Either form, with or without a trailing semicolon, must parse back to the same server and
    /// database plus Application Name EStorage.
    /// </summary>
    [Theory]
    [InlineData("Server=localhost;Database=Ledgers")]
    [InlineData("Server=localhost;Database=Ledgers;")]
    public void CreateConnectionKeepsConfiguredStringAndAddsApplicationName(string connection)
    {
        var built = new SqlConnectionStringBuilder(Resolve(connection, "EStorage").CreateConnection().ConnectionString);
        Assert.Equal("localhost", built.DataSource);
        Assert.Equal("Ledgers", built.InitialCatalog);
        Assert.Equal("EStorage", built.ApplicationName);
    }

    [Theory]
    [InlineData(null, "EStorage")]
    [InlineData("Server=localhost", null)]
    public void MissingSettingThrowsOnResolve(string? connection, string? appName)
    {
        // Assert.Throws wants exactly ArgumentException, so a derived type such as
        // ArgumentNullException fails the test. The throw must come when IContext is resolved,
        // before any connection is created.
        Assert.Throws<ArgumentException>(() => Resolve(connection, appName));
    }
}
