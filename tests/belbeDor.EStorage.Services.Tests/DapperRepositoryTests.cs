/*
 * Checks that DapperRepository.Singleton is one shared instance whose OpenConn connection opens
 * and runs a query.
 */
using belbeDor.EStorage.Services.Infrastructure.Repositories;

namespace belbeDor.EStorage.Services.Tests;

public class DapperRepositoryTests
{
    [Fact]
    public void SingletonIsOneInstanceWhoseConnectionOpensAndRuns()
    {
        Assert.Same(DapperRepository.Singleton, DapperRepository.Singleton);

        using var conn = DapperRepository.Singleton.OpenConn();
        conn.Open();
        using var command = conn.CreateCommand();
        command.CommandText = "select 1 + 1";
        // 2L is a long, and the values are compared boxed, so a provider returning an int 2 would
        // not be equal.
        Assert.Equal(2L, command.ExecuteScalar());
    }
}
