/*
 * Abstraction through which callers obtain an IDbConnection to the database.
 */
using System.Data;

namespace belbeDor.Dapper.SqlServer.Abstract
{
	public interface IContext
	{
		IDbConnection CreateConnection();
	}
}
