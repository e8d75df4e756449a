/*
 * Adds an extension that makes a SqliteCommand on the given connection, sets its text and binds
 * each name/value pair as a parameter. The caller owns the returned command and must dispose it.
 */
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    public static class DatabaseHelper
    {
        public static SqliteCommand CreateCommand(this SqliteConnection connection, string commandText, params SqlArgument[] arguments)
        {
            var command = connection.CreateCommand();
            command.CommandText = commandText;
            foreach (var argument in arguments)
            {
                command.Parameters.AddWithValue(argument.Name, argument.Value);
            }
            return command;
        }

        public struct SqlArgument
        {
            public string Name;
            public object Value;
        }
    }
}
