/*
 * Downloads a pair of debug SQLite databases, a login database and a data database, from the
 * storage host into Constants.DBPath. Progress of each download is raised through
 * LoadStatusChanged. When both files exist afterwards, the active user row is read from the
 * downloaded login database into LoginHelper.Current.User, and that row's password is overwritten
 * in the file. Both files are then moved over the app's live login and customer databases. The
 * user must be read before the move, because the connection points at the download path.
 */
using AppLibrary.Helpers;
using AppLibrary.Model;
using GoogleMaps.LocationServices;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection.Emit;
using System.Threading.Tasks;

namespace AppLibrary.Util
{
    public class DatabaseLoader
    {
        /// <summary>
        /// Arguments are bytes received and total bytes for the current file; the two files report
        /// separately, so counts restart for the second download, and the total is -1 when the
        /// server gives no length.
        /// </summary>
        public static event Action<long, long> LoadStatusChanged;

        // The same setting as the server's address (Constants.BaseUri) picks the host.
        static string StorageUri => Environment.GetEnvironmentVariable("FIELDAPP_BASE_URI") is string b ? new Uri(b).GetLeftPart(UriPartial.Authority) : "https://storage.example";

        public static async Task<bool> DownloadDebugDatabase()
        {
            bool success = false;
            string debugLoginDbPath = Path.Combine(Constants.DBPath, "login.db");
            string debugDataDbPath = Path.Combine(Constants.DBPath, "data.db");

            var action = new System.Net.DownloadProgressChangedEventHandler((sender, e) =>
            {
                LoadStatusChanged?.Invoke(e.BytesReceived, e.TotalBytesToReceive);
            });

            using (WebClient client = new WebClient())
            {
                try
                {
                    client.DownloadProgressChanged += action;
                    // The downloads run one after the other, so a failure on the login file means
                    // the data file is not fetched in this call.
                    await client.DownloadFileTaskAsync(StorageUri + "/app-versions/debug_databases/login.db", debugLoginDbPath);
                    await client.DownloadFileTaskAsync(StorageUri + "/app-versions/debug_databases/data.db", debugDataDbPath);
                }
                catch (Exception ex)
                {
                    // The outcome is not settled here; it is recomputed below from whether both
                    // files exist.
                    success = false;
                }
                

                // The handler is detached before the client is disposed so no further progress
                // events reach LoadStatusChanged.
                client.DownloadProgressChanged -= action;
                // Success depends only on both files being present at their target paths,
                // regardless of whether an exception was caught.
                success = File.Exists(debugLoginDbPath) && File.Exists(debugDataDbPath);
            }

            if (success)
            {
                // Mono.Data.Sqlite connection string pointing at the freshly downloaded login
                // file, still at its temporary path.
                string debugLoginSqliteConnection = "Data Source=" + debugLoginDbPath + ";Version=3";
                BranoVikUser user = null;

                //temp copy user table
                using (SqliteConnection conn = new SqliteConnection(debugLoginSqliteConnection))
                {
                    await conn.OpenAsync();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM login WHERE ActiveUser = 1;";
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            // Only the first row with ActiveUser = 1 is read; with no such row,
                            // user stays null and null is assigned to LoginHelper.Current.User
                            // below.
                            if (await reader.ReadAsync())
                            {
                                user = new BranoVikUser();
                                // int.Parse throws on a non-numeric column value, which ends the
                                // whole method with an exception.
                                user.UserId = int.Parse(reader["UserId"].ToString());
                                user.ActiveUser = int.Parse(reader["ActiveUser"].ToString()) == 1 ? true : false;
                                user.ApiKey = reader["ApiKey"].ToString();
                                user.CompanyId = reader["CompanyId"].ToString();
                                user.CompanyName = reader["CompanyName"].ToString();
                                user.Name = reader["Name"].ToString();
                                // The stored password is not read; the same literal is written to
                                // the table below so memory and file agree.
                                user.Password = "DEBUG_PASSWORD_PLACEHOLDER";
                                user.Username = reader["Username"].ToString();
                                user.ProjectOverviewHeadline = reader["ProjectOverviewHeadline"].ToString();
                                string colorThemeStr = reader["ColorTheme"].ToString();
                                // An empty ColorTheme keeps the default theme of a new
                                // BranoVikUser.
                                if (!string.IsNullOrEmpty(colorThemeStr))
                                {
                                    // The stored number is cast straight to ColorTheme, for
                                    // example "2" becomes the theme with value 2.
                                    user.ColorTheme = (ColorTheme)int.Parse(colorThemeStr);
                                }
                            }
                        }

                        cmd.CommandText = "UPDATE login SET Password = 'DEBUG_PASSWORD_PLACEHOLDER' WHERE ActiveUser = 1;";
                        await cmd.ExecuteNonQueryAsync();
                    }
                }
                LoginHelper.Current.User = user;

                // File.Move throws when the destination exists, so the old login database is
                // deleted first.
                if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "branoVikDB")))
                {
                    File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "branoVikDB"));
                }

                if (File.Exists(Path.Combine(Constants.DBPath, Constants.CustomerDBName)))
                {
                    File.Delete(Path.Combine(Constants.DBPath, Constants.CustomerDBName));
                }

                // The login database ends up in the Personal folder as branoVikDB, while the data
                // database stays under DBPath with the customer database name.
                File.Move(debugLoginDbPath, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "branoVikDB"));
                File.Move(debugDataDbPath, Path.Combine(Constants.DBPath, Constants.CustomerDBName));
            }

            return success;
        }
    }
}
