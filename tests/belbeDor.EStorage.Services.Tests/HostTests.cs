/*
 * Checks that /health reports the SQL Server check's failure when the connection string points
 * where no server listens.
 */
using System.Net;
using Microsoft.AspNetCore.Mvc.Testing;

namespace belbeDor.EStorage.Services.Tests;

public class HostTests
{
    [Fact]
    public async Task HealthIsUnhealthyWhenNoSqlServerListens()
    {
        using var host = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
            builder.UseSetting("SQL_CONNECTION", "Server=localhost,1;User Id=sa;Password=none;TrustServerCertificate=True"));

        var response = await host.CreateClient().GetAsync("/health");

        Assert.Equal(HttpStatusCode.ServiceUnavailable, response.StatusCode);
        Assert.Equal("Unhealthy", await response.Content.ReadAsStringAsync());
    }
}
