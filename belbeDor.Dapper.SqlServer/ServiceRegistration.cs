/*
 * Extension methods that register the connection factory as a singleton and add a SQL Server
 * health check fed by the same SQL_CONNECTION setting.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using belbeDor.Dapper.SqlServer.Abstract;
using belbeDor.Dapper.SqlServer.Concrete;
using System;

namespace belbeDor.Dapper.SqlServer
{
	public static class ServiceRegistration
	{
		public static IServiceCollection AddDapperSqlServer(this IServiceCollection services)
		{
			// One DbContext builds the string once; each CreateConnection call still yields a
			// separate connection.
			services.AddSingleton<IContext, DbContext>();
			return services;
		}

		public static IHealthChecksBuilder AddSqlServerHealthCheck(this IHealthChecksBuilder builder, IConfiguration Configuration, TimeSpan Timeout)
		{
			var ConnectionString = Configuration["SQL_CONNECTION"];
			// A missing setting throws while health checks are being registered, not when a check
			// first runs.
			if (string.IsNullOrEmpty(ConnectionString))
			{
				throw new ArgumentException("'SqlServer ConnectionString' cannot be null or empty.");
			}

			// Registers a check named SqlServer that runs "Select 1" within the given Timeout.
			builder.AddSqlServer(
				connectionString: Configuration["SQL_CONNECTION"],
				healthQuery: "Select 1",
				name: "SqlServer",
				timeout: Timeout);

			return builder;
		}
	}
}
