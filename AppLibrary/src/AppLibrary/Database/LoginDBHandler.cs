using Android.Content;
using Android.Widget;
using AppLibrary.Model;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace AppLibrary.Database
{
    /// <summary>
    /// Single point of access to the login database; obtain it through Current, since the
    /// constructor is private.
    /// </summary>
    public class LoginDBHandler
    {
        /// <summary>
        /// Holds the one instance that Current hands out.
        /// </summary>
        private static LoginDBHandler cCurrentInstance;

        /// <summary>
        /// Creates the instance on first read and returns the same one on every later read.
        /// </summary>
        public static LoginDBHandler Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new LoginDBHandler();
                }
                return cCurrentInstance;
            }
        }

        /// <summary>
        /// In upload mode the path comes from Constants.LoginDbPath; otherwise it is a file named
        /// branoVikDB in the personal folder. The GetDBFilePaths entries always use the personal
        /// folder.
        /// </summary>
        private string mDBFilePath = Constants.InUploadMode ? Constants.LoginDbPath : System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "branoVikDB");
        private readonly string mConnectionString = string.Empty;

        private LoginDBHandler()
        {
            // Version=3 asks Mono.Data.Sqlite for the SQLite 3 file format; every method builds
            // its connections from this string.
            mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
        }

        public void CreateDatabase()
        {
            // The file is created only when missing, so calling CreateDatabase on every start
            // keeps existing logins.
            if (!System.IO.File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }

            using (var conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();

                using (SqliteTransaction tr = conn.BeginTransaction())
                {
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.Transaction = tr;

                    // IF NOT EXISTS makes this harmless on an existing file. The later columns are
                    // not listed here; the version steps below add them, so new and old files end
                    // up with the same columns.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS login
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        UserId INTEGER,
                                        ApiKey TEXT,
                                        Name TEXT,
                                        CompanyName TEXT,
                                        CompanyId TEXT,
                                        Username TEXT,
                                        Password TEXT,
                                        ActiveUser INTEGER
                                    );";
                    cmd.ExecuteNonQuery();

                    tr.Commit();
                }

                conn.Close();
            }

            // Migration chain: each step reads user_version, adds one column when the version
            // matches, then stores the version plus one. A new file at 0 goes through every step:
            // ColorTheme gives 1, ProjectOverviewHeadline 2, TimeRegMode 3, SkipSchemeAppFunctions
            // 4, ShowQRSearch 5. A file already at 5 skips them all.
            int versionNr = GetVersionNr();
            // The test is "< 1" rather than "== 0", so the -1 that GetVersionNr returns when it
            // cannot read the version also enters this step.
            if (versionNr < 1)
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            cmd.CommandText = "ALTER TABLE login add column ColorTheme INTEGER;";
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                        }
                    }
                }

                // Passes the version that was read; VersionNrUpdate stores that value plus one.
                VersionNrUpdate(versionNr);
            }

            // The version is read again before each step, so a step runs only after the one before
            // it has stored its bump.
            versionNr = GetVersionNr();
            if (versionNr == 1)
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            cmd.CommandText = "ALTER TABLE login add column ProjectOverviewHeadline TEXT;";
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                        }
                    }
                }
                VersionNrUpdate(versionNr);
            }

            versionNr = GetVersionNr();
            if (versionNr == 2)
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            // DEFAULT -1 fills rows that existed before this column; GetLogin
                            // casts the stored number straight to TimeRegMode.
                            cmd.CommandText = "ALTER TABLE login add column TimeRegMode INTEGER DEFAULT -1;";
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                        }
                    }
                }
                VersionNrUpdate(versionNr);
            }

            versionNr = GetVersionNr();
            if (versionNr == 3)
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            // The default 0 makes older rows read as false in GetProjectSettings,
                            // which treats only "1" as true.
                            cmd.CommandText = "ALTER TABLE login add column SkipSchemeAppFunctions INTEGER DEFAULT 0;";
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                        }
                    }
                }
                VersionNrUpdate(versionNr);
            }

            versionNr = GetVersionNr();
            // The last step sits in a try with an empty catch, so an exception from it never
            // leaves CreateDatabase, and the version then stays at 4.
            try
            {
                if (versionNr == 4)
                {
                    using (var conn = new SqliteConnection(mConnectionString))
                    {
                        conn.Open();

                        using (SqliteTransaction tr = conn.BeginTransaction())
                        {
                            using (SqliteCommand cmd = conn.CreateCommand())
                            {
                                cmd.Transaction = tr;
                                cmd.CommandText = "ALTER TABLE login add column ShowQRSearch INTEGER DEFAULT 0;";
                                cmd.ExecuteNonQuery();

                                tr.Commit();
                            }
                        }
                    }
                    VersionNrUpdate(versionNr);
                }
            }
            catch { }
        }

        /// <summary>
        /// Writes user_version as the given number plus one. It returns true once committed and
        /// false if anything throws.
        /// </summary>
        private bool VersionNrUpdate(int versionNr)
        {
            // The prefix increment yields the raised value; for example, 3 becomes 4.
            var newVersionId = ++versionNr;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            cmd.CommandText = string.Format("pragma user_version='{0}'", newVersionId);
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                        }
                    }

                    conn.Close();
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads SQLite's user_version, which is 0 for a file that has never had it set.
        /// </summary>
        private int GetVersionNr()
        {
            try
            {
                int result = 0;
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            cmd.CommandText = "pragma user_version";
                            result = System.Convert.ToInt32(cmd.ExecuteScalar());

                            tr.Commit();
                        }
                    }

                    conn.Close();
                }
                return result;
            }
            catch
            {
                // Any failure, such as an unreadable file, yields -1, which is below every version
                // the steps check.
                return -1;
            }
        }

        /// <summary>
        /// Updates only the two settings flags on the rows whose UserId equals
        /// LoginHelper.Current.UserId. If no row matches, nothing changes; exceptions are
        /// swallowed.
        /// </summary>
        internal void SaveProjectSettings(ProjectSettings settings)
        {
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            cmd.CommandText = "UPDATE login SET ShowQRSearch = @ShowQRSearch, SkipSchemeAppFunctions = @SkipSchemeAppFunctions WHERE UserId = @UserId;";
                            cmd.Parameters.AddWithValue("ShowQRSearch", settings.ShowQRSearch);
                            cmd.Parameters.AddWithValue("SkipSchemeAppFunctions", settings.SkipSchemeAppFunctions);
                            cmd.Parameters.AddWithValue("UserId", LoginHelper.Current.UserId);
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns the settings from the first row for LoginHelper.Current.UserId, or null when
        /// there is none. Unlike most methods here, errors propagate to the caller.
        /// </summary>
        internal async Task<ProjectSettings> GetProjectSettings()
        {
            ProjectSettings settings = null;
            using (var conn = new SqliteConnection(mConnectionString))
            {
                await conn.OpenAsync();

                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM login WHERE UserId = @UserId;";
                    cmd.Parameters.AddWithValue("UserId", LoginHelper.Current.UserId);

                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        var result = await reader.ReadAsync();
                        if (result)
                        {
                            settings = new ProjectSettings();
                            // Only a stored value whose text is "1" counts as true; 0, NULL and
                            // any other value read as false.
                            settings.ShowQRSearch = reader["ShowQRSearch"].ToString().Equals("1");
                            settings.SkipSchemeAppFunctions = reader["SkipSchemeAppFunctions"].ToString().Equals("1");
                        }
                    }
                }
            }
            return settings;
        }

        /// <summary>
        /// Stores a user in one transaction: it finds an existing row by UserId and CompanyId,
        /// clears ActiveUser on all rows, then updates that row or inserts a new one with
        /// ActiveUser 1. Because the steps commit together, a failure leaves the previous active
        /// user in place.
        /// </summary>
        internal AppLibrary.Model.Result Save(BranoVikUser user)
        {
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteTransaction tr = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            cmd.CommandText = "SELECT Id FROM login WHERE UserId=@UserId AND CompanyId=@CompanyId;";
                            cmd.Parameters.Add("UserId", DbType.Int32).Value = user.UserId;
                            cmd.Parameters.Add("CompanyId", DbType.String).Value = user.CompanyId;
                            // ExecuteScalar gives null when no row matches, so id stays 0 and the
                            // insert branch runs.
                            var o = cmd.ExecuteScalar();
                            var id = 0;
                            if (o != null)
                            {
                                int.TryParse(o.ToString(), out id);
                            }
                            // The same command object is reused, so the lookup parameters are
                            // removed before the next statements bind their own.
                            cmd.Parameters.Clear();

                            // Clearing every row first means that after commit only the row
                            // written below has ActiveUser 1.
                            cmd.CommandText = "UPDATE login SET ActiveUser=0;";
                            cmd.ExecuteNonQuery();

                            if (id > 0)
                            {
                                cmd.CommandText = @"update login set 
                                            UserId=@UserId, ApiKey=@ApiKey, Name=@Name, CompanyName=@CompanyName, CompanyId=@CompanyId, Username=@Username, 
                                            Password=@Password, ActiveUser=@ActiveUser, ProjectOverviewHeadline=@ProjectOverviewHeadline, ColorTheme=@ColorTheme, TimeRegMode=@TimeRegMode WHERE Id=@Id;";
                                // Id is bound only in this branch, because the insert statement
                                // has no @Id.
                                cmd.Parameters.Add("Id", DbType.Int32).Value = id;
                            }
                            else
                            {
                                // Id is left out of the column list so AUTOINCREMENT assigns it.
                                cmd.CommandText = @"insert or replace INTO login 
                                            (UserId, ApiKey, Name, CompanyName, CompanyId, Username, Password, ActiveUser, ProjectOverviewHeadline, ColorTheme, TimeRegMode) 
                                            VALUES 
                                            (@UserId, @ApiKey, @Name, @CompanyName, @CompanyId, @Username, @Password, @ActiveUser, @ProjectOverviewHeadline, @ColorTheme, @TimeRegMode)";
                            }
                            // These parameters are bound after the statement is chosen, because
                            // the update and insert texts use the same names.
                            cmd.Parameters.Add("UserId", DbType.Int32).Value = user.UserId;
                            cmd.Parameters.Add("ApiKey", DbType.String).Value = user.ApiKey;
                            cmd.Parameters.Add("Name", DbType.String).Value = user.Name;
                            cmd.Parameters.Add("CompanyName", DbType.String).Value = user.CompanyName;
                            cmd.Parameters.Add("CompanyId", DbType.String).Value = user.CompanyId;
                            cmd.Parameters.Add("Username", DbType.String).Value = user.Username;
                            cmd.Parameters.Add("Password", DbType.String).Value = user.Password;
                            cmd.Parameters.Add("ActiveUser", DbType.Int32).Value = 1;
                            cmd.Parameters.Add("ProjectOverviewHeadline", DbType.String).Value = user.ProjectOverviewHeadline;
                            cmd.Parameters.Add("ColorTheme", DbType.Int32).Value = (int)user.ColorTheme;
                            // The enum is cast to int so the column holds its number, which
                            // GetLogin casts back.
                            cmd.Parameters.AddWithValue("TimeRegMode", (int)user.TimeRegMode);
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                            cmd.Parameters.Clear();
                        }
                    }

                    conn.Close();
                }
                return new AppLibrary.Model.Result() { Success = true };
            }
            catch (Exception ex)
            {
                // Message holds ex.ToString(), so it includes the exception type and stack trace.
                return new AppLibrary.Model.Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Matches Username exactly; SQLite's default "=" on TEXT is case-sensitive, unlike the
        /// lowered comparison in Login. Returns null when no row matches or reading fails.
        /// </summary>
        internal BranoVikUser GetByUsername(string username)
        {
            var param = new Dictionary<string, object>();
            param.Add("Username", username);
            return GetLogin("WHERE Username=@Username", param).FirstOrDefault();
        }

        /// <summary>
        /// Success is true only when a row with ActiveUser 1 exists; if several did, FirstOrDefault
        /// takes the first one read.
        /// </summary>
        internal Result GetActive()
        {
            if (System.IO.File.Exists(mDBFilePath))
            {
                try
                {
                    var userLogin = GetLogin("WHERE ActiveUser=1").FirstOrDefault();
                    var result = new AppLibrary.Model.Result() { Success = userLogin != null, Data = userLogin };
                    return result;
                }
                catch (Exception ex)
                {
                    return new AppLibrary.Model.Result() { Success = false, Message = ex.ToString() };
                }
            }
            else
            {
                // With no database file the result fails with no Message, so callers can tell this
                // case from a failed read.
                return new AppLibrary.Model.Result() { Success = false };
            }
        }

        /// <summary>
        /// Builds a map from file name to full path: "Login" for this database, plus one entry per
        /// login row for the per-user database file. The paths are computed only; the code does not
        /// check that those files exist.
        /// </summary>
        internal Result GetDBFilePaths()
        {
            try
            {
                Dictionary<string, string> paths = new Dictionary<string, string>();
                paths.Add("Login", mDBFilePath);

                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = string.Format("SELECT * FROM login;");
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var apiKey = reader["ApiKey"].ToString();
                                var userId = reader["UserId"].ToString();
                                // For example, ApiKey "k" and UserId 7 give "branoVikDB_k_7". Two
                                // rows with the same pair would repeat a key, and Add then throws,
                                // which turns into a failed Result.
                                var dbFilename = "branoVikDB_" + apiKey + "_" + userId;
                                var dbFilePath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), dbFilename);
                                paths.Add(dbFilename, dbFilePath);
                            }
                            reader.Close();
                        }
                    }

                    conn.Close();
                }

                return new Result() { Success = true, Data = paths };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Returns one column's value from the login table, chosen by name. The name is formatted
        /// into the SQL text, since a column cannot be a bound parameter, so the regex first limits
        /// it to letters, digits and underscores that do not start with a digit.
        /// </summary>
        internal Result GetValue(string what)
        {
            if (string.IsNullOrEmpty(what) || !Regex.IsMatch(what, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                return new AppLibrary.Model.Result() { Success = false, Message = "Invalid column name" };
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    dynamic obj = null;

                    conn.Open();

                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = string.Format("Select {0} from login;", what);
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each row overwrites obj, so the last row read wins. An empty
                                // table gives Success true with Data null.
                                obj = reader[what];
                            }
                            reader.Close();
                        }
                    }

                    conn.Close();

                    return new AppLibrary.Model.Result() { Success = true, Data = obj };
                }
            }
            catch (Exception ex)
            {
                return new AppLibrary.Model.Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Marks every row inactive without deleting any; GetActive then fails until Save runs
        /// again.
        /// </summary>
        internal Result Logout()
        {
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (var tr = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tr;
                            cmd.CommandText = "UPDATE login SET ActiveUser=0;";
                            cmd.ExecuteNonQuery();

                            tr.Commit();
                        }
                    }

                    conn.Close();

                    return new AppLibrary.Model.Result() { Success = true };
                }
            }
            catch (Exception ex)
            {
                return new AppLibrary.Model.Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Checks credentials against the stored rows. CompanyId and Password must match exactly,
        /// while Username is lowered on both sides so its case is ignored. A match is returned as
        /// Data and ActiveUser is left unchanged. A null username throws on ToLower and comes back
        /// as a failed Result.
        /// </summary>
        internal Result Login(string companyId, string username, string password)
        {
            try
            {
                var param = new Dictionary<string, object>();
                param.Add("CompanyId", companyId);
                param.Add("Username", username.ToLower());
                param.Add("Password", password);
                var userLogin = GetLogin("WHERE CompanyId=@CompanyId AND lower(Username)=@Username AND Password=@Password", param).FirstOrDefault();
                return new Result() { Success = userLogin != null, Data = userLogin };
            }
            catch (Exception ex)
            {
                return new AppLibrary.Model.Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// An empty where clause selects every row. Since GetLogin catches its own exceptions, a
        /// failed read also returns Success true with an empty list.
        /// </summary>
        internal AppLibrary.Model.Result GetAllLogins()
        {
            try
            {
                var logins = GetLogin(string.Empty);
                return new AppLibrary.Model.Result() { Success = true, Data = logins };
            }
            catch (Exception ex)
            {
                return new AppLibrary.Model.Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Opens a connection and hands its command to the overload below. On any exception it
        /// returns an empty list, because result is replaced only after the call succeeds.
        /// </summary>
        private List<BranoVikUser> GetLogin(string where, Dictionary<string, object> param = null)
        {
            List<BranoVikUser> result = new List<BranoVikUser>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        result = GetLogin(cmd, where, param);
                    }
                    conn.Close();
                }
            }
            catch (Exception x)
            {

            }
            return result;
        }

        internal List<BranoVikUser> GetLogin(Mono.Data.Sqlite.SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<BranoVikUser> result = new List<BranoVikUser>();

            var tableExists = false;

            // The table is checked in sqlite_master first, so a file without the login table gives
            // an empty list rather than an SQL error.
            cmd.CommandText = "SELECT COUNT(name) FROM sqlite_master WHERE type = 'table' AND name = 'login';";
            tableExists = int.Parse(cmd.ExecuteScalar().ToString()) > 0;

            if (tableExists)
            {
                // Clears the parameters so that anything still bound on a caller's command cannot
                // mix with the ones added here.
                cmd.Parameters.Clear();
                cmd.CommandText = string.Format("SELECT * FROM login {0};", where);

                foreach (var item in param)
                {
                    cmd.Parameters.AddWithValue(item.Key, item.Value);
                }

                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var login = new BranoVikUser();
                        login.UserId = int.Parse(reader["UserId"].ToString());
                        login.ActiveUser = int.Parse(reader["ActiveUser"].ToString()) == 1;
                        login.ApiKey = reader["ApiKey"].ToString();
                        login.CompanyId = reader["CompanyId"].ToString();
                        login.CompanyName = reader["CompanyName"].ToString();
                        login.Name = reader["Name"].ToString();
                        login.Password = reader["Password"].ToString();
                        login.Username = reader["Username"].ToString();
                        login.ProjectOverviewHeadline = reader["ProjectOverviewHeadline"].ToString();
                        // The stored integer is cast straight to the enum, so the column default
                        // -1 becomes the enum's value -1.
                        login.TimeRegMode = (Model.TimeRegModel.TimeRegSetting.TimeRegMode)int.Parse(reader["TimeRegMode"].ToString());
                        // ColorTheme was added without a default, so older rows can hold NULL.
                        // That reads as an empty string, and the property then keeps the value
                        // BranoVikUser starts with.
                        var colorTheme = reader["ColorTheme"].ToString();
                        if (!string.IsNullOrEmpty(colorTheme))
                        {
                            login.ColorTheme = (ColorTheme)int.Parse(colorTheme);
                        }

                        result.Add(login);
                    }
                    reader.Close();
                }
            }
            return result;
        }
    }
}
