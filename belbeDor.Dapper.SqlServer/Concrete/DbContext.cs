/*
 * Builds one SQL Server connection string from configuration and produces connections from it. The
 * constructor requires both SQL_CONNECTION and APP_NAME, then appends the application name, MARS
 * and a one-hour connect timeout. CreateConnection returns a new, unopened SqlConnection on each
 * call.
 */
using Microsoft.Extensions.Configuration;
using belbeDor.Dapper.SqlServer.Abstract;
using System;
using System.Data;
using System.Data.SqlClient;

namespace belbeDor.Dapper.SqlServer.Concrete
{
	public class DbContext : IContext
	{
		private readonly string connectionString;

		public DbContext(IConfiguration configuration)
		{
			var ConnectionString = configuration["SQL_CONNECTION"];
			var ApplicationName = configuration["APP_NAME"];

			if (string.IsNullOrEmpty(ConnectionString))
			{
				throw new ArgumentException("'SqlServer ConnectionString' cannot be null or empty.");
			}

			if (string.IsNullOrEmpty(ApplicationName))
			{
				throw new ArgumentException("'Application Name' cannot be null or empty.");
			}

			// Adds a semicolon only when the configured string lacks a trailing one, so "Server=x"
			// becomes "Server=x;Application Name=…".
			var separator = ConnectionString.TrimEnd().EndsWith(";") ? string.Empty : ";";
			connectionString = $"{ConnectionString}{separator}Application Name={ApplicationName};MultipleActiveResultSets=True;Connection Timeout=3600;";
		}

		public IDbConnection CreateConnection() => new SqlConnection(connectionString);
	}
}
