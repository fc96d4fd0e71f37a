/*
 * Provides one lazily created shared instance that hands out SQLite connections to
 * Storage\Storage.db under the application's base directory. OpenConn creates a new connection
 * object without opening it and keeps it in conn, replacing any earlier one. Dispose acts only on
 * whichever connection OpenConn created last.
 */
using System.Data;
using System.Data.SQLite;
using belbeDor.EStorage.Services.Application.Common.Interfaces;
using belbeDor.EStorage.Services.Domain.Models;

namespace belbeDor.EStorage.Services.Infrastructure.Repositories;

public class DapperRepository : IDisposable
{
    public IDbConnection conn;
    public DapperRepository() { }
    private static readonly object _lock = new object();

    /// <summary>
    /// Double-checked locking: the lock is taken only while no instance exists yet, and the second
    /// check stops two racing threads from each creating one.
    /// </summary>
    public static DapperRepository Singleton
    {
        get
        {
            if (_customDbFactory == null)
            {
                lock (_lock)
                {
                    if (_customDbFactory == null)
                    {
                        _customDbFactory = new DapperRepository();
                    }
                }
            }
            return _customDbFactory;
        }
    }

    public IDbConnection OpenConn()
    {
        conn = new SQLiteConnection("Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "\\"+ "Storage\\Storage.db");
        return conn;
    }

    public void Dispose()
    {
        if (conn != null) conn.Dispose();
    }

    #region Singleton DbFacotry

    private static DapperRepository _customDbFactory = null;

    #endregion
}
