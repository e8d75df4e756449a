/*
 * Base class for readers of the customer SQLite file. It builds the file path and a version-3
 * connection string, and gives subclasses an already opened connection, which they must dispose.
 */
using Mono.Data.Sqlite;
using System;
using System.IO;
using System.Threading.Tasks;

namespace AppLibrary.Database
{
    public abstract class DatabaseManager
    {
        protected static string _dbFilePath => Path.Combine(Constants.DBPath, Constants.CustomerDBName);
        protected static string _connectionString => "Data Source=" + _dbFilePath + ";Version=3";
        protected static async Task<SqliteConnection> NewOpenConnection()
        {
            var conn = new SqliteConnection(_connectionString);
            await conn.OpenAsync();
            return conn;
        }
    }
}
