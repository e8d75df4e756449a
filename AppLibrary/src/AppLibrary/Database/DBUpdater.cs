/*
 * Brings a SQLite database file forward to the newest schema by running an ordered list of
 * migration steps against it. The static constructor builds that list once; Update reads the
 * file's user_version into the shared field _versionNr and calls the steps in order until one
 * returns false. A step acts only when _versionNr equals its guard, usually altering tables and
 * then calling VersionNrUpdate, which writes the next number to the file and to the same field.
 * Since the field advances during the pass, one call walks the file through all pending steps.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;

namespace AppLibrary.Database
{
    /// <summary>
    /// All members are static, so the step list and the version number exist once per process and
    /// are shared by every caller of Update, VersionNr and DeleteDatabase. Each method builds its
    /// own connection from the computed path rather than keeping one in a field, so nothing besides
    /// _versionNr carries over between calls.
    /// </summary>
    public class DBUpdater
    {
        /// <summary>
        /// A single migration step. It returns false to stop the remaining steps, and true when it
        /// succeeded or did not apply to the current version.
        /// </summary>
        private delegate bool DatabaseUpdate();

        /// <summary>
        /// Built once per process in the static constructor and only read after that.
        /// </summary>
        private static List<DatabaseUpdate> _updates;
        /// <summary>
        /// This is the only state the steps coordinate through. Update loads it from the file, each
        /// step compares it with its guard for equality, and VersionNrUpdate raises it by one only
        /// after its write commits. Because the comparisons are equality tests against 0 through
        /// 74, a value of 75 or higher makes every entry return true without acting, which is how
        /// an up-to-date file passes through a whole pass untouched.
        /// </summary>
        private static int _versionNr;
        /// <summary>
        /// Recomputed on every access, so a change to Constants.DBPath or Constants.CustomerDBName
        /// between calls points at a different file.
        /// </summary>
        private static string _dbFilePath => Path.Combine(Constants.DBPath, Constants.CustomerDBName);

        /// <summary>
        /// Rebuilt from _dbFilePath on each access, so every connection opened in this class points
        /// at whatever file the path names at that moment. For a path of /data/app.db the text
        /// reads Data Source=/data/app.db;Version=3, where Version=3 is the provider's keyword for
        /// the SQLite 3 file format. Every step, every version read and every version write creates
        /// a new connection from it, so no connection stays open between calls.
        /// </summary>
        private static string _connectionString => "Data Source=" + _dbFilePath + ";Version=3";

        /// <summary>
        /// Exposes the version reached by the most recent read or update. It is 0 before Update has
        /// run and -1 when the database could not be read.
        /// </summary>
        public static int VersionNr => _versionNr;

        /// <summary>
        /// Registers the steps in the order they must run. Each entry is guarded by the version
        /// number it upgrades from, so moving an entry changes which schema it meets.
        /// </summary>
        static DBUpdater()
        {
            // The runtime runs a static constructor once, before the first access to any static
            // member, so the list is complete by the time Update or VersionNr is first touched.
            // Nothing else in the class adds to or removes from the list, which keeps the order
            // fixed for the life of the process; a new step therefore has to be registered here as
            // well as written below.
            _updates = new List<DatabaseUpdate>();
            // The list index is not the version a step handles. FirstUpdate at index 0 acts at 0,
            // and index and guard stay equal up to TwentyTwo at index 21; from TwentyThreeDevelop
            // at index 22 on, each entry's guard is one lower than its index, ending with
            // SeventyFour at index 75 and guard 74. Update never looks at the index, only at the
            // guard each method checks, so only the relative order of entries matters.
            _updates.Add(new DatabaseUpdate(FirstUpdate));
            _updates.Add(new DatabaseUpdate(SecondUpdate));
            _updates.Add(new DatabaseUpdate(ThirdUpdate));
            _updates.Add(new DatabaseUpdate(FourthUpdate));
            _updates.Add(new DatabaseUpdate(FifthUpdate));
            _updates.Add(new DatabaseUpdate(SixthUpdate));
            _updates.Add(new DatabaseUpdate(SeventhUpdate));
            _updates.Add(new DatabaseUpdate(EightUpdate));
            _updates.Add(new DatabaseUpdate(NinthUpdate));
            _updates.Add(new DatabaseUpdate(TenthUpdate));
            _updates.Add(new DatabaseUpdate(EleventhUpdate));
            _updates.Add(new DatabaseUpdate(TwelthUpdate));
            _updates.Add(new DatabaseUpdate(ThirteenthUpdate));
            _updates.Add(new DatabaseUpdate(Fourteenth));
            _updates.Add(new DatabaseUpdate(Fifteenth));
            _updates.Add(new DatabaseUpdate(Sixteenth));
            _updates.Add(new DatabaseUpdate(Seventeenth));
            _updates.Add(new DatabaseUpdate(Eighteenth));
            _updates.Add(new DatabaseUpdate(Nineteenth));
            _updates.Add(new DatabaseUpdate(Twentieth));
            _updates.Add(new DatabaseUpdate(TwentyOne));
            // The relative order of TwentyTwo and TwentyThreeDevelop matters. Both act at 21 and
            // only the second raises the number, so if they were swapped the raise to 22 would
            // happen first and TwentyTwo would no longer find its guard in any later pass.
            _updates.Add(new DatabaseUpdate(TwentyTwo));
            _updates.Add(new DatabaseUpdate(TwentyThreeDevelop));
            _updates.Add(new DatabaseUpdate(TwentyThreeNWP));
            _updates.Add(new DatabaseUpdate(TwentyFourNWP));
            _updates.Add(new DatabaseUpdate(NWPTwentyFive));
            _updates.Add(new DatabaseUpdate(DEVELOP_TwentySix));
            _updates.Add(new DatabaseUpdate(TwentySixFlexOne));
            _updates.Add(new DatabaseUpdate(TwentySevenFlexOne));
            _updates.Add(new DatabaseUpdate(TwentyEightFlexOne));
            _updates.Add(new DatabaseUpdate(TwentyNineFlexOne));
            _updates.Add(new DatabaseUpdate(Thirty));
            _updates.Add(new DatabaseUpdate(ThirtyOne));
            _updates.Add(new DatabaseUpdate(ThirtyTwo));
            _updates.Add(new DatabaseUpdate(ThirtyThree));
            _updates.Add(new DatabaseUpdate(ThirtyFour));
            _updates.Add(new DatabaseUpdate(ThirtyFive));
            _updates.Add(new DatabaseUpdate(ThirtySix));
            _updates.Add(new DatabaseUpdate(ThirtySeven));
            _updates.Add(new DatabaseUpdate(ThirtyEight));
            _updates.Add(new DatabaseUpdate(ThirtyNine));
            _updates.Add(new DatabaseUpdate(Fourty));
            _updates.Add(new DatabaseUpdate(FourtyOne));
            _updates.Add(new DatabaseUpdate(DEVELOP_FourtyTwo));
            _updates.Add(new DatabaseUpdate(FourtyThree_DEVELOP));
            _updates.Add(new DatabaseUpdate(FourtyFour));
            _updates.Add(new DatabaseUpdate(FourtyFive));
            _updates.Add(new DatabaseUpdate(FourtySix));
            _updates.Add(new DatabaseUpdate(FourtySeven));
            _updates.Add(new DatabaseUpdate(FourtyEight));
            _updates.Add(new DatabaseUpdate(FourtyNine));
            _updates.Add(new DatabaseUpdate(Fifty));
            _updates.Add(new DatabaseUpdate(FiftyOne));
            _updates.Add(new DatabaseUpdate(FiftyTwo));
            _updates.Add(new DatabaseUpdate(FiftyThree));
            _updates.Add(new DatabaseUpdate(FiftyFour));
            _updates.Add(new DatabaseUpdate(FiftyFive));
            _updates.Add(new DatabaseUpdate(FiftySixNewTasks));
            _updates.Add(new DatabaseUpdate(FiftySevenNewTasks));
            _updates.Add(new DatabaseUpdate(FiftyEightNewTasks));
            _updates.Add(new DatabaseUpdate(FiftyNineEquipmentAdministration));
            _updates.Add(new DatabaseUpdate(Sixty));
            _updates.Add(new DatabaseUpdate(SixtyOne));
            _updates.Add(new DatabaseUpdate(SixtyTwo));
            _updates.Add(new DatabaseUpdate(SixtyThree));
            _updates.Add(new DatabaseUpdate(SixtyFour));
            _updates.Add(new DatabaseUpdate(SixtyFive));
            _updates.Add(new DatabaseUpdate(SixtySix));
            _updates.Add(new DatabaseUpdate(SixtySeven));
            _updates.Add(new DatabaseUpdate(SixtyEight));
            _updates.Add(new DatabaseUpdate(SixtyNine));
            _updates.Add(new DatabaseUpdate(Seventy));
            _updates.Add(new DatabaseUpdate(SeventyOne));
            _updates.Add(new DatabaseUpdate(SeventyTwo));
            _updates.Add(new DatabaseUpdate(SeventyThree));
            // SeventyFour is the final entry and acts at 74, so a file that completes the chain
            // holds user_version 75, and every later Update reads 75 and passes through all
            // entries without opening a connection for any step. A step appended after this line
            // must check for 75 and will leave 76 behind.
            _updates.Add(new DatabaseUpdate(SeventyFour));
        }

        /// <summary>
        /// Runs every registered step once, in list order. Each step acts only when the stored
        /// version equals its own number and then raises it by one, so a single pass chains from
        /// the stored version up to the latest. For example, a database stored at 40 runs Fourty
        /// through SeventyFour and ends at 75, while a database already at 75 runs nothing. The
        /// first step that returns false stops the pass. Versions recorded by earlier steps stay
        /// recorded, so the next call resumes from there. Any exception becomes false.
        /// </summary>
        internal static bool Update()
        {
            // The try wraps the version read and every step, so an exception from a step that has
            // no catch of its own, such as a failed Open or an ALTER that SQLite rejects, ends the
            // pass with false instead of propagating to the caller. Steps that do catch internally
            // decide themselves whether the pass continues or stops.
            try
            {
                // The number is reloaded from the file at the start of every call, so whatever was
                // last committed decides where the chain resumes, not what an earlier pass held in
                // memory. If an earlier pass threw inside Fifty, the file still holds 50; this
                // call reads 50, the entries before Fifty return true without acting, and Fifty is
                // retried first.
                _versionNr = GetVersionNr();
                // GetVersionNr returns -1 when the database cannot be opened or read. In that case
                // no step runs and Update still returns true.
                if (_versionNr >= 0)
                {
                    // The list order defines the migration order. A new step goes at the end, and
                    // its guard must equal the version the step before it leaves behind.
                    foreach (DatabaseUpdate update in _updates)
                    {
                        // Every entry whose guard differs from the current number returns true at
                        // once. For a file at 70, the 71 entries before Seventy fall through,
                        // Seventy acts and raises to 71, and SeventyOne through SeventyFour then
                        // act in turn, each seeing the value the previous entry wrote, so the file
                        // ends at 75 after one call.
                        if (!update())
                        {
                            // A step that returns false has not raised the number, and no later
                            // entry shares its guard, so none of the remaining entries could act
                            // in this pass anyway; returning here only ends the loop early. The
                            // caller gets false while the file keeps the last version that
                            // committed, which is where the next call resumes.
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // _versionNr is left at the last value VersionNrUpdate wrote, so VersionNr still
                // reports how far this pass got; for example, when FourtySeven throws, VersionNr
                // reads 47 afterwards, and the columns of every step before it stay committed.
                return false;
            }
            // Reached both after a full pass and after the -1 case in which no step ran, so true
            // alone does not mean the schema is current; VersionNr tells the two apart, reading 75
            // after a full pass and -1 when the file could not be read.
            return true;
        }

        /// <summary>
        /// Closes a connection object and forces a collection before deleting the file. A Close on
        /// a connection that was never opened does nothing to other open connections. The
        /// collection lets unreferenced connection objects be finalized so their file handles are
        /// released.
        /// </summary>
        public static void DeleteDatabase()
        {
            // Just in case anything is using the database at this time
            // kill the connection before deleting the file
            SqliteConnection connection = new SqliteConnection(_connectionString);
            connection.Close();
            GC.Collect();

            // File.Delete does not throw when the file is already absent.
            File.Delete(_dbFilePath);
        }

        /// <summary>
        /// Writes the next schema version into SQLite's user_version header field. The in-memory
        /// number is advanced only after the commit succeeds. If the write fails, false is returned
        /// and the number stays unchanged, which stops Update.
        /// </summary>
        private static bool VersionNrUpdate()
        {
            try
            {
                // Derived from the in-memory number rather than from a fresh read of the file, so
                // the value written is one more than what this pass believes. At 41, once
                // FourtyOne's ALTER has committed, this writes 42, and the next entry,
                // DEVELOP_FourtyTwo, then finds its guard.
                int newVersion = _versionNr + 1;
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // newVersion is an int, so the formatted text holds only digits and an
                            // optional sign.
                            command.CommandText = String.Format("pragma user_version='{0}'", newVersion);
                            // SQLite keeps user_version as a 32-bit signed integer in the database
                            // header, so it persists with the file, needs no table of its own and
                            // is exactly what GetVersionNr reads back on the next Update.
                            command.ExecuteNonQuery();

                            transaction.Commit();
                        }
                    }
                    // The field below moves only after both the commit and Close have returned
                    // without an exception; a pass that hits an exception in either keeps its old
                    // number, and the next Update rereads whatever the file holds.
                    conn.Close();

                    // Advancing here lets the next step in the same Update pass see its own guard
                    // value.
                    _versionNr = newVersion;
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// user_version reads as 0 for a database that has never had it set, so a fresh file starts
        /// at the first step. Any failure to open or query the file yields -1.
        /// </summary>
        private static int GetVersionNr()
        {
            try
            {
                int result = 0;
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = "pragma user_version";
                            result = Convert.ToInt32(command.ExecuteScalar());

                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return result;
            }
            catch
            {
                // Every exception from opening, querying, committing or converting is reported as
                // -1 and not rethrown, so Update learns only that the read failed, not why, and
                // goes on to return true without running any step.
                return -1;
            }

        }

        #region "Updates"

        /// <summary>
        /// Takes a database from 0 to 1 without any schema change. Both branches do the same thing,
        /// so the version bump is attempted whether or not anything before it throws.
        /// </summary>
        private static bool FirstUpdate()
        {
            try
            {
                // Matches only a file still at 0, such as one whose user_version has never been
                // set. No table is touched, so the whole effect of this step is the raise to 1,
                // after which SecondUpdate, next in the same pass, finds its guard and begins the
                // schema changes.
                if (_versionNr == 0)
                {
                    // The result of VersionNrUpdate is returned as is, so a failed write stops
                    // Update right here with both the file and the field still at 0.
                    return VersionNrUpdate();
                }
            }
            catch
            {
                if (_versionNr == 0)
                {
                    return VersionNrUpdate();
                }
            }
            return true;
        }
        /// <summary>
        /// Schema steps follow one pattern. The ALTER statements run in one transaction, and the
        /// version bump runs in a second transaction afterwards. If the process stops between the
        /// two, the columns exist but the old version remains. A later pass then repeats the ALTER,
        /// SQLite rejects the duplicate column, and Update returns false.
        /// </summary>
        private static bool SecondUpdate()
        {
            // The guard reads the shared field, which FirstUpdate has already raised in the same
            // pass, so a file starting at 0 reaches this step at 1 without a second call to
            // Update.
            if (_versionNr == 1)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // Existing drawing rows get RevNr 0. Columns added without a DEFAULT hold
                        // NULL in rows that already exist.
                        command.CommandText = "alter table drawing add column RevNr INTEGER default 0;";
                        // If drawing is missing or already has RevNr, SQLite throws here. The
                        // using blocks then dispose the uncommitted transaction and the
                        // connection, VersionNrUpdate is never reached, and the exception travels
                        // to Update's catch, which returns false with the file still at 1.
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    // This connection is closed before VersionNrUpdate opens its own, so only one
                    // connection from this step is open at any time.
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            // Returning true for any other version is what lets Update call every entry
            // unconditionally; a step that returned false on a mismatch would stop every file not
            // at its own version. Every later step ends with the same return.
            return true;
        }
        private static bool ThirdUpdate()
        {
            // Acts only at 2, the value SecondUpdate leaves behind once its ALTER has committed,
            // so Task.DrawingMarkingUId is added only after drawing has gained RevNr in the step
            // before.
            if (_versionNr == 2)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // The type is written Text here; SQLite type names are case-insensitive,
                        // so this gives the same TEXT affinity as the upper-case declarations
                        // elsewhere.
                        command.CommandText = "alter table Task add column DrawingMarkingUId Text;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourthUpdate()
        {
            if (_versionNr == 3)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // Several statements are concatenated into one command text, and the
                        // provider executes them in sequence. Each must end with a semicolon
                        // unless it is the last.
                        command.CommandText = "alter table schemes_questions add column AllowMultipleChoice INTEGER;";
                        command.CommandText += "alter table schemes_questions add column AutoFillLatestAnswer INTEGER;";
                        command.CommandText += "alter table schemes_questions add column EnableKeepLatestAnswer INTEGER;";
                        // All three schemes_questions columns share one transaction. If the second
                        // ALTER fails, the first is rolled back with it when the transaction is
                        // disposed and the file stays at 3, so a retry meets the table exactly as
                        // it was before the step began.
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FifthUpdate()
        {
            // The same shape repeats in the steps that follow: open, one transaction, the ALTERs,
            // commit, close, then the raise in its own connection. When a matching step throws
            // before its raise, only the steps completed earlier in the pass stay recorded, and
            // the same step is the first to act on the next call.
            if (_versionNr == 4)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // StartDatetime is stored as TEXT; SQLite has no separate date and time
                        // storage class, so any date placed in this column is held as text.
                        command.CommandText = "alter table Task add column StartDatetime TEXT;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixthUpdate()
        {
            if (_versionNr == 5)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        command.CommandText = "alter table schemes_response_header add column TaskId INTEGER;";
                        command.CommandText += "alter table schemes_response_header add column TaskCommentId INTEGER;";
                        // TaskId and TaskCommentId are added to schemes_response_header in one
                        // transaction, so if either already exists the whole step rolls back and
                        // the file stays at 5.
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SeventhUpdate()
        {
            if (_versionNr == 6)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        command.CommandText = "alter table schemes_questions add column AllowMultipleAnswers INTEGER;";
                        // DefaultValue is declared VARCHAR, which SQLite maps to TEXT affinity, so
                        // it stores and compares values in the same way as the TEXT columns added
                        // elsewhere in this list.
                        command.CommandText += "alter table schemes_questions add column DefaultValue VARCHAR;";
                        command.CommandText += "alter table schemes_questions add column SchemeValidationRuleId INTEGER;";
                        command.CommandText += "alter table schemes_questions add column SectionId INTEGER;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool EightUpdate()
        {
            if (_versionNr == 7)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        command.CommandText = "alter table project_menuItem add column MandatoryDrawingMarking INTEGER;";
                        // This statement has no trailing semicolon, which is acceptable only
                        // because it is the last one. Any statement appended after it must be
                        // preceded by a semicolon.
                        command.CommandText += "alter table Task add column SchemeResponseId INTEGER";
                        // project_menuItem and Task change in one transaction, so
                        // MandatoryDrawingMarking and SchemeResponseId are added together or not
                        // at all, and the raise to 8 follows only after both.
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool NinthUpdate()
        {
            if (_versionNr == 8)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // HasProducts goes on schemes and SendOrderToEmails on
                        // schemes_response_header; they commit together, so after this step the
                        // file is either at 9 with both columns or still at 8 with neither.
                        command.CommandText = "alter table schemes add column HasProducts INTEGER;";
                        command.CommandText += "alter table schemes_response_header add column SendOrderToEmails TEXT;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool TenthUpdate()
        {
            if (_versionNr == 9)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // Six ALTERs across five tables run in one transaction. Their order only
                        // decides which error surfaces first when one fails, since a failure rolls
                        // all six back and leaves the file at 9.
                        command.CommandText = "alter table SchemeValidationRuleIntervalEvent add column PictureMandatory INTEGER;";
                        command.CommandText += "alter table SchemeValidationRuleIntervalEvent add column CommentMandatory INTEGER;";
                        command.CommandText += "alter table schemes_questions add column EnableTextMultiline INTEGER;";
                        command.CommandText += "alter table TaskStatusScheme add column AllowMultipleAnswers INTEGER;";
                        command.CommandText += "alter table project add column ShowSchemeFolders INTEGER;";
                        command.CommandText += "alter table schemes add column SchemeFolderIds INTEGER;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool EleventhUpdate()
        {
            if (_versionNr == 10)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // The three SchemesFieldValue columns and the schemes_question_response
                        // column share one transaction, so the file moves from 10 to 11 only after
                        // all four exist.
                        command.CommandText = "alter table SchemesFieldValue add column ControlAmountCurrent INTEGER;";
                        command.CommandText += "alter table SchemesFieldValue add column ControlAmountMax INTEGER;";
                        command.CommandText += "alter table SchemesFieldValue add column MasterType INTEGER;";
                        // Only this column gets a default, so schemes_question_response rows from
                        // before the step read 0 in it, while the three SchemesFieldValue columns
                        // above read NULL in rows that were already there.
                        command.CommandText += "alter table schemes_question_response add column ParentSchemeQuestionResponseId INTEGER DEFAULT 0;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool TwelthUpdate()
        {
            if (_versionNr == 11)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // Existing report rows read MenuItemId as 0 after this step; SQLite
                        // supplies the declared default for those rows without rewriting them.
                        command.CommandText = "alter table report add column MenuItemId INTEGER DEFAULT 0;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirteenthUpdate()
        {
            if (_versionNr == 12)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // AllowMapMarking is the first ProjectMenu column added by this chain;
                        // later steps keep adding ProjectMenu columns up to ShowLocation in
                        // Seventy, each in its own step.
                        command.CommandText = "alter table ProjectMenu add column AllowMapMarking INTEGER DEFAULT 0;";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Fourteenth()
        {
            if (_versionNr == 13)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        var command = conn.CreateCommand();
                        command.Transaction = transaction;
                        // Date gets a text default, so scheme_stored_answer rows from before this
                        // step read a TEXT value in it rather than NULL.
                        command.CommandText = "alter table scheme_stored_answer add column Date TEXT DEFAULT '';";
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        /// <summary>
        /// Runs without an explicit transaction, so each ALTER commits on its own. If a later
        /// statement fails, the columns added before it remain while the version stays at 14.
        /// </summary>
        private static bool Fifteenth()
        {
            if (_versionNr == 14)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    var command = conn.CreateCommand();
                    // Coordinates and WithLines go on drawing_response, ColoringMode on
                    // ProjectMenu and PriorityId on Task, each with a default, so rows from before
                    // this step read the default value in them rather than NULL.
                    command.CommandText = "alter table drawing_response add column Coordinates TEXT DEFAULT '';";
                    command.CommandText += "alter table drawing_response add column WithLines INTEGER DEFAULT 0;";
                    command.CommandText += "alter table ProjectMenu add column ColoringMode INTEGER DEFAULT 0;";
                    command.CommandText += "alter table Task add column PriorityId INTEGER DEFAULT 0;";
                    command.ExecuteNonQuery();
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        /// <summary>
        /// Also runs without a transaction, so each ALTER commits independently, as in the previous
        /// step.
        /// </summary>
        private static bool Sixteenth()
        {
            if (_versionNr == 15)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    var command = conn.CreateCommand();
                    // CategoryId goes on SchemeQuestionsDefaultComment and
                    // DefaultCommentsCategories on schemes_questions, neither with a default, so
                    // rows from before this step read NULL in both.
                    command.CommandText = "alter table SchemeQuestionsDefaultComment add column CategoryId INTEGER;";
                    command.CommandText += "alter table schemes_questions add column DefaultCommentsCategories TEXT;";
                    command.ExecuteNonQuery();
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Seventeenth()
        {
            if (_versionNr == 16)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        // From this step on the command is created in its own using block inside
                        // the transaction's, so it is disposed before the transaction and the
                        // connection.
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = "alter table TaskComment add column UserId INTEGER;";
                            command.CommandText += "alter table TaskComment add column UserName TEXT;";
                            command.CommandText += "alter table TaskComment add column DocumentationHeaderId INTEGER;";
                            command.CommandText += "alter table Task add column Hidden INTEGER;";
                            command.CommandText += "alter table project add column ProjectList TEXT;";
                            command.CommandText += "alter table entreprise add column ProjectId INTEGER;";
                            // Six ALTERs over TaskComment, Task, project and entreprise commit as
                            // one, so the raise to 17 follows only once all four tables have their
                            // new columns.
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Eighteenth()
        {
            if (_versionNr == 17)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Seventeenth before it and Nineteenth after it each commit separately
                            // with a raise in between, so a failure here leaves Seventeenth's six
                            // columns and version 17 in place and retries only RealDeadline on the
                            // next call.
                            command.CommandText = "alter table Task add column RealDeadline TEXT;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Nineteenth()
        {
            if (_versionNr == 18)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Position is the only ContactPerson column this chain adds.
                            command.CommandText = "alter table ContactPerson add column Position TEXT;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Twentieth()
        {
            if (_versionNr == 19)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // ExcludeQuestionNumbers, added here, is listed again in the schemes
                            // table that DEVELOP_TwentySix recreates at 25, so the rebuilt table
                            // has this column again.
                            command.CommandText = "alter table schemes add column ExcludeQuestionNumbers INTEGER;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }

        private static bool TwentyOne()
        {
            if (_versionNr == 20)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // AllowAnswerAllWithDefaultValue is added to ProjectMenu without a
                            // default, so ProjectMenu rows from before the step read NULL in it,
                            // unlike AllowMapMarking and ColoringMode, which default to 0.
                            command.CommandText = "alter table ProjectMenu add column AllowAnswerAllWithDefaultValue INTEGER;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool TwentyTwo()
        {
            // This step acts at 21 but ends with true without calling VersionNrUpdate, so it never
            // changes the number; TwentyThreeDevelop, the next entry, is also guarded by 21 and
            // performs the raise to 22 in the same pass.
            if (_versionNr == 21)
            {
                // Exceptions here are caught and dropped. If a pass stopped in TwentyThreeDevelop
                // after this step had added its columns, the next pass reruns this step at 21,
                // SQLite rejects the duplicate column, the error is swallowed, and the pass still
                // reaches TwentyThreeDevelop.
                try
                {
                    using (var conn = new SqliteConnection(_connectionString))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                // GoBackToQuestionOverview on schemes is also among the columns
                                // DEVELOP_TwentySix lists when it recreates schemes; HideDocButton
                                // goes on schemes_questions.
                                command.CommandText = "alter table schemes add column GoBackToQuestionOverview INTEGER;";
                                command.CommandText += "alter table schemes_questions add column HideDocButton INTEGER;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }
            return true;
        }
        private static bool TwentyThreeDevelop()
        {
            if (_versionNr == 21)
            {
                // Unlike the step before, any exception here returns false, so a failed AutoText1
                // ALTER stops the pass with the file at 21. The try also covers VersionNrUpdate,
                // which signals failure through its return value rather than by throwing, so that
                // result passes straight through.
                try
                {
                    using (var conn = new SqliteConnection(_connectionString))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                command.CommandText = "alter table schemes_questions add column AutoText1 TEXT;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                    }
                    return VersionNrUpdate();
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool TwentyThreeNWP()
        {
            // Guard 22 is the value TwentyThreeDevelop leaves. This step and the next two turn any
            // exception into false themselves, which has the same outcome as letting it reach
            // Update's catch: the pass ends and the number stays where it was.
            if (_versionNr == 22)
            {
                try
                {
                    using (var conn = new SqliteConnection(_connectionString))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                // IsSketch and ShouldNotBeUploaded go on reportInput in one
                                // transaction; the same table later gains Rotation at 41 and
                                // Rotating at 53.
                                command.CommandText = "alter table reportInput add column IsSketch INTEGER;";
                                command.CommandText += "alter table reportInput add column ShouldNotBeUploaded INTEGER;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                    }
                    return VersionNrUpdate();
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool TwentyFourNWP()
        {
            if (_versionNr == 23)
            {
                try
                {
                    using (var conn = new SqliteConnection(_connectionString))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                // The schemes column and both project columns, Start and End,
                                // commit together, so a stop partway leaves none of them and the
                                // file at 23.
                                command.CommandText = "alter table schemes add column LockAnswerWithSignature INTEGER;";
                                command.CommandText += "alter table project add column Start TEXT;";
                                command.CommandText += "alter table project add column End TEXT;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                    }
                    return VersionNrUpdate();
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool NWPTwentyFive()
        {
            if (_versionNr == 24)
            {
                try
                {
                    using (var conn = new SqliteConnection(_connectionString))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                // SignedSignatureRules is added as TEXT without a default; the
                                // raise that follows leaves the file at 25, the version at which
                                // the schemes rebuild in the next entry acts.
                                command.CommandText = "alter table schemes_response_header add column SignedSignatureRules TEXT;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                    }
                    return VersionNrUpdate();
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the schemes table from scratch. Every stored schemes row is lost, and only the
        /// listed columns exist afterwards. Offline mode is switched off before the rebuild.
        /// </summary>
        private static bool DEVELOP_TwentySix()
        {
            if (_versionNr == 25)
            {
                // This assignment runs before the try, so it takes effect whenever the file is at
                // 25, even when the rebuild below fails and the step returns false; each retry at
                // 25 assigns it again.
                SettingsHelper.Current.OfflineModeEnabled = false;
                try
                {
                    using (var conn = new SqliteConnection(_connectionString))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                // SQLite DDL is transactional, so the DROP and the CREATE commit
                                // together. If the CREATE fails, the rollback restores the old
                                // table.
                                command.CommandText = "DROP TABLE schemes;";
                                command.ExecuteNonQuery();
                                // The column list includes every schemes column added by earlier
                                // steps. SchemeFolderIds is declared TEXT here, whereas an earlier
                                // step added it as INTEGER. Later steps still add further schemes
                                // columns on top of this definition.
                                command.CommandText =
                                    @"CREATE TABLE schemes
                                                    ( 
                                                    Id INTEGER PRIMARY KEY,
                                                    EntrepriseId INTEGER,
                                                    SchemeTypeId INTEGER,
                                                    Name TEXT,
                                                    DescriptionApp TEXT,
                                                    AllowPartialAnswers INTEGER,
                                                    HasProducts INTEGER,
                                                    SchemeFolderIds TEXT,
                                                    ExcludeQuestionNumbers INTEGER,
                                                    GoBackToQuestionOverview INTEGER,
                                                    LockAnswerWithSignature INTEGER
                                                    );";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                    }
                    // The raise to 26 happens on a separate connection after the rebuild commits.
                    // If that write fails, the step returns false with the new table already in
                    // place, and the next pass, still at 25, drops and recreates schemes once
                    // more.
                    return VersionNrUpdate();
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return true;
        }
        private static bool TwentySixFlexOne()
        {
            // From this step on the connection has no explicit Close; leaving its using block
            // disposes it, which also closes it, before VersionNrUpdate opens its own.
            if (_versionNr == 26)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // command.CommandText is appended to here rather than assigned. It
                            // starts empty on a new command, so the result is the same as
                            // assigning.
                            command.CommandText +=
                                  @"ALTER TABLE ProjectMenu ADD COLUMN IsForInspection INTEGER;";
                            command.CommandText += "alter table Task ADD COLUMN EquipmentListId INTEGER;";
                            // ProductId goes onto schemes as recreated by DEVELOP_TwentySix, whose
                            // column list did not include it; the other three ALTERs touch
                            // ProjectMenu, Task and SchemeValidationRuleInterval in the same
                            // transaction.
                            command.CommandText += "alter table schemes ADD COLUMN ProductId INTEGER;";
                            command.CommandText += "alter table SchemeValidationRuleInterval add column StatusId INTEGER;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool TwentySevenFlexOne()
        {
            if (_versionNr == 27)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // The verbatim strings used from here on contain no backslashes or
                            // line breaks, so each holds exactly the SQL text a regular literal
                            // would.
                            command.CommandText =
                                @"alter table project add column EquipmentLists TEXT;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool TwentyEightFlexOne()
        {
            if (_versionNr == 28)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"alter table schemes_questions add column ProductGroupIds TEXT;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }

        private static bool TwentyNineFlexOne()
        {
            if (_versionNr == 29)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // EnableBarcode is the first schemes_questions column in this chain to
                            // carry a default, so existing questions read 0 in it; every earlier
                            // schemes_questions column reads NULL on rows that predate it.
                            command.CommandText =
                                  @"alter table schemes_questions add column EnableBarcode INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Thirty()
        {
            if (_versionNr == 30)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // project.Type defaults to 0; later steps add QrCode and
                            // BuildingPartList to the same table.
                            command.CommandText =
                                  @"ALTER TABLE project add column Type INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtyOne()
        {
            if (_versionNr == 31)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // EquipmentField gains Highlighted here; the same table later gains
                            // DefaultValue at 62 and IsUnique at 72, each in its own step and
                            // transaction.
                            command.CommandText =
                                  @"ALTER TABLE EquipmentField ADD COLUMN Highlighted INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtyTwo()
        {
            if (_versionNr == 32)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // DidChangeStatus joins the TaskComment columns added at 16; IsDraft
                            // and ProjectId follow at 37 and PreviousStatusId at 58.
                            command.CommandText =
                                  @"ALTER TABLE TaskComment ADD COLUMN DidChangeStatus INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtyThree()
        {
            if (_versionNr == 33)
            {
                // The try covers only the connection and the two ProjectMenu ALTERs, and the raise
                // below sits after the empty catch. If either ALTER throws, for instance because a
                // column already exists, the transaction is disposed without a commit, neither
                // column is added by this call, and the file still moves to 34.
                try
                {
                    using (var conn = new SqliteConnection(_connectionString))
                    {
                        conn.Open();
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                command.CommandText =
                                      @"ALTER TABLE ProjectMenu ADD COLUMN TerminologyLocationText TEXT;";
                                command.CommandText += @"ALTER TABLE ProjectMenu ADD COLUMN DefaultAddToDeadline INTEGER DEFAULT 0;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }
                    }
                }
                catch { }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtyFour()
        {
            if (_versionNr == 34)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE schemes ADD COLUMN MustChooseEntreprise INTEGER DEFAULT 0;";
                            // EntrepriseIds is added as INTEGER DEFAULT 0 here, and ThirtyFive
                            // adds NewEntrepriseIds as TEXT beside it; both columns remain in
                            // schemes.
                            command.CommandText +=
                                @"ALTER TABLE schemes ADD COLUMN EntrepriseIds INTEGER DEFAULT 0;";
                            command.CommandText +=
                                @"ALTER TABLE schemes_response_header ADD COLUMN EntrepriseIdHat INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtyFive()
        {
            if (_versionNr == 35)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // NewEntrepriseIds uses a text default, so schemes rows from before
                            // this step read a TEXT value in it rather than NULL, while
                            // EntrepriseIds from the previous step reads 0.
                            command.CommandText =
                                  @"ALTER TABLE schemes ADD COLUMN NewEntrepriseIds TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtySix()
        {
            if (_versionNr == 36)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // IsOld defaults to 0, so every drawing row that exists before this
                            // step reads 0 in it until written.
                            command.CommandText =
                                  @"ALTER TABLE drawing ADD COLUMN IsOld INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtySeven()
        {
            if (_versionNr == 37)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE TaskComment ADD COLUMN IsDraft INTEGER DEFAULT 0;";
                            command.CommandText +=
                                  @"ALTER TABLE TaskComment ADD COLUMN ProjectId INTEGER DEFAULT 0;";
                            // IsDraft and ProjectId are added to TaskComment in one transaction,
                            // so the table never has one without the other.
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtyEight()
        {
            if (_versionNr == 38)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // ProjectAddress has no default, so Task rows from before this step
                            // read NULL in it.
                            command.CommandText =
                                  @"ALTER TABLE Task ADD COLUMN ProjectAddress TEXT;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool ThirtyNine()
        {
            if (_versionNr == 39)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // PartialUploadAllowed joins the schemes_response_header columns; the
                            // step leaves the file at 40.
                            command.CommandText =
                                  @"ALTER TABLE schemes_response_header ADD COLUMN PartialUploadAllowed INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Fourty()
        {
            if (_versionNr == 40)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE ProjectMenu ADD COLUMN FilteredEntrepriseIds TEXT;";
                            // Only AssigneeSetting receives a default; FilteredEntrepriseIds,
                            // added by the statement before it in the same transaction, reads NULL
                            // on existing ProjectMenu rows.
                            command.CommandText += @"ALTER TABLE ProjectMenu ADD COLUMN AssigneeSetting INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtyOne()
        {
            if (_versionNr == 41)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // reportInput.Rotation is added at 41; FiftyThree later adds a
                            // separate Rotating column to the same table, and both remain.
                            command.CommandText =
                                  @"ALTER TABLE reportInput ADD COLUMN Rotation INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool DEVELOP_FourtyTwo()
        {
            if (_versionNr == 42)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Two ExecuteNonQuery calls share one transaction, so the
                            // TimeRegSetting and TimeReg columns still commit together; if the
                            // second statement throws, the first is rolled back on dispose and the
                            // file stays at 42.
                            command.CommandText =
                                  @"ALTER TABLE TimeRegSetting ADD COLUMN CanSelectMultipleActivities INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            // The text assigned here is the one that executes.
                            command.CommandText = @"ALTER TABLE TimeReg ADD COLUMN ActivityIds TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtyThree_DEVELOP()
        {
            if (_versionNr == 43)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Both ProjectMenu flags default to 0 and commit together before the
                            // raise to 44.
                            command.CommandText =
                                  @"ALTER TABLE ProjectMenu ADD COLUMN AllowBarcodeAsLocation INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE ProjectMenu ADD COLUMN MandatoryPlacementText INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtyFour()
        {
            if (_versionNr == 44)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE drawing ADD COLUMN JpgWidth INTEGER DEFAULT 0;";
                            // Both size columns default to 0, so drawing rows from before this
                            // step read a width and height of 0 until written again.
                            command.CommandText += @"ALTER TABLE drawing ADD COLUMN JpgHeight INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtyFive()
        {
            if (_versionNr == 45)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE schemes_response_header ADD COLUMN PredefinedCheckpointId INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtySix()
        {
            if (_versionNr == 46)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // drawing now holds RevNr from SecondUpdate and RevId from this step
                            // as two separate columns.
                            command.CommandText =
                                  @"ALTER TABLE drawing ADD COLUMN RevId INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtySeven()
        {
            if (_versionNr == 47)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Four statements span schemes_response_header and drawing. MenuItemId
                            // here is a new column on schemes_response_header, separate from
                            // report.MenuItemId added by TwelthUpdate.
                            command.CommandText =
                                  @"ALTER TABLE schemes_response_header ADD COLUMN IsOverDue INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE schemes_response_header ADD COLUMN MenuItemId INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE schemes_response_header ADD COLUMN DrawingRevId INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE drawing ADD COLUMN IsPdf INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtyEight()
        {
            if (_versionNr == 48)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE project_scheme ADD COLUMN DrawingIds TEXT DEFAULT '';";
                            // DrawingIds goes on project_scheme and ServerId on drawing; both
                            // commit together before the raise to 49.
                            command.CommandText += @"ALTER TABLE drawing ADD COLUMN ServerId INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FourtyNine()
        {
            if (_versionNr == 49)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE project ADD COLUMN QrCode TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Fifty()
        {
            if (_versionNr == 50)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // One schemes flag and two schemes_response_header columns commit
                            // together, and the step then raises the file from 50 to 51.
                            command.CommandText =
                                  @"ALTER TABLE schemes ADD COLUMN AssignRecipientsWhenAnswered INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE schemes_response_header ADD COLUMN EmailRecipients TEXT DEFAULT '';";
                            command.CommandText += @"ALTER TABLE schemes_response_header ADD COLUMN HasAnsweredEmailPrompt INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftyOne()
        {
            if (_versionNr == 51)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                  @"ALTER TABLE Task ADD COLUMN ObserverUserIds TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftyTwo()
        {
            if (_versionNr == 52)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // HasSchemes goes on project_menuItem, the table
                            // MandatoryDrawingMarking was added to at 7, not on ProjectMenu.
                            command.CommandText =
                                  @"ALTER TABLE project_menuItem ADD COLUMN HasSchemes INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftyThree()
        {
            if (_versionNr == 53)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    // The try starts after Open, so a file that cannot be opened still throws to
                    // Update, while a failure in either ALTER is dropped. In that case the
                    // transaction is disposed without a commit, neither reportInput.Rotating nor
                    // Signature.CanBeUploadedSeparately is added by this call, and the version
                    // still moves to 54.
                    try
                    {
                        using (var transaction = conn.BeginTransaction())
                        {
                            using (var command = conn.CreateCommand())
                            {
                                command.Transaction = transaction;
                                command.CommandText =
                                      @"ALTER TABLE reportInput ADD COLUMN Rotating INTEGER DEFAULT 0;";
                                command.CommandText += @"ALTER TABLE Signature ADD COLUMN CanBeUploadedSeparately INTEGER DEFAULT 0;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                        }

                    }
                    catch { }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftyFour()
        {
            if (_versionNr == 54)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Three tables change in one transaction: schemes_questions gains
                            // SkipsOnTriggers, schemes_question_response gains Skipped and
                            // schemes_response_header gains ActiveQuestionNum.
                            command.CommandText =
                                @"ALTER TABLE schemes_questions ADD COLUMN SkipsOnTriggers TEXT DEFAULT '';";
                            command.CommandText += @"ALTER TABLE schemes_question_response ADD COLUMN Skipped INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE schemes_response_header ADD COLUMN ActiveQuestionNum INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftyFive()
        {
            if (_versionNr == 55)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // SkipExitQuestionId joins SkipsOnTriggers from the previous step on
                            // schemes_questions, in a separate transaction with its own raise to
                            // 56.
                            command.CommandText =
                                @"ALTER TABLE schemes_questions ADD COLUMN SkipExitQuestionId INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftySixNewTasks()
        {
            if (_versionNr == 56)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                @"ALTER TABLE TaskStatus ADD COLUMN Color TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftySevenNewTasks()
        {
            if (_versionNr == 57)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                @"ALTER TABLE TaskStatusDefinable ADD COLUMN ShowOnCustomerPortal INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE TaskTextField ADD COLUMN Type INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE TaskTextField ADD COLUMN ShowOn INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE TaskTextField ADD COLUMN UseDefaultValue INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE TaskTextField ADD COLUMN DefaultValue TEXT DEFAULT '';";
                            // Task.PreviousStatusId is added here and TaskComment.PreviousStatusId
                            // in the next step, in separate transactions with a version raise
                            // between them, so a file at 58 has the first but not yet the second.
                            command.CommandText += @"ALTER TABLE Task ADD COLUMN PreviousStatusId INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftyEightNewTasks()
        {
            if (_versionNr == 58)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                @"ALTER TABLE TaskComment ADD COLUMN PreviousStatusId INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool FiftyNineEquipmentAdministration()
        {
            if (_versionNr == 59)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Seven ALTERs across schemes_response_header, schemes, Equipment and
                            // EquipmentFieldList commit as one, so all of them appear together,
                            // with the raise to 60 following.
                            command.CommandText =
                                @"ALTER TABLE schemes_response_header ADD COLUMN EquipmentLogEntryId INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE schemes ADD COLUMN EquipmentSchemeType INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE schemes ADD COLUMN EquipmentStorageId INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE Equipment ADD COLUMN IsForAdministration INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE EquipmentFieldList ADD COLUMN StatusSchemes TEXT DEFAULT '';";
                            command.CommandText += @"ALTER TABLE EquipmentFieldList ADD COLUMN DefaultInspectionFrequency INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE EquipmentFieldList ADD COLUMN DefaultInspectionSchemeId INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Sixty()
        {
            if (_versionNr == 60)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                @"ALTER TABLE ProjectMenu ADD COLUMN ModuleType INTEGER DEFAULT 0;";
                            // Existing OtherUser rows get MasterType 2, not 0.
                            command.CommandText += @"ALTER TABLE OtherUser ADD COLUMN MasterType INTEGER DEFAULT 2;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtyOne()
        {
            if (_versionNr == 61)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                @"ALTER TABLE Task ADD COLUMN TaskTextFieldValues TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtyTwo()
        {
            if (_versionNr == 62)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                @"ALTER TABLE EquipmentField ADD COLUMN DefaultValue TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtyThree()
        {
            if (_versionNr == 63)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // IsBuildingPartField goes on TaskTextField, which gained Type,
                            // ShowOn, UseDefaultValue and DefaultValue at 57.
                            command.CommandText =
                                @"ALTER TABLE TaskTextField ADD COLUMN IsBuildingPartField INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtyFour()
        {
            if (_versionNr == 64)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText =
                                @"ALTER TABLE project ADD COLUMN BuildingPartList INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtyFive()
        {
            if (_versionNr == 65)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // RequireDocumentation and RequireComment are added to TaskStatus
                            // together, next to the Color column from FiftySixNewTasks.
                            command.CommandText =
                                @"ALTER TABLE TaskStatus ADD COLUMN RequireDocumentation INTEGER DEFAULT 0;";
                            command.CommandText += @"ALTER TABLE TaskStatus ADD COLUMN RequireComment INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtySix()
        {
            if (_versionNr == 66)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Active defaults to 0, so every ProjectMenu row that exists before
                            // this step reads 0 in it until new data is written.
                            command.CommandText =
                                @"ALTER TABLE ProjectMenu ADD COLUMN Active INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtySeven()
        {
            if (_versionNr == 67)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // AutoCreateNewMaterial on Storage_Eq_Task_Event is the only change at
                            // 67.
                            command.CommandText =
                                @"ALTER TABLE Storage_Eq_Task_Event ADD COLUMN AutoCreateNewMaterial INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtyEight()
        {
            if (_versionNr == 68)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // IsUploaded defaults to 0, so EquipmentInspection rows stored before
                            // this step read 0 in it.
                            command.CommandText =
                                @"ALTER TABLE EquipmentInspection ADD COLUMN IsUploaded INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SixtyNine()
        {
            if (_versionNr == 69)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            // The try sits inside the command block, so an ALTER failure is caught
                            // before Commit runs. Leaving the using blocks then disposes the
                            // uncommitted transaction, which rolls it back, and the step still
                            // raises the file to 70 whether or not this call added
                            // ProjectBreadcrumb.
                            try
                            {
                                command.Transaction = transaction;
                                command.CommandText =
                                    @"ALTER TABLE Task ADD COLUMN ProjectBreadcrumb TEXT DEFAULT ''";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            { }
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool Seventy()
        {
            if (_versionNr == 70)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            // Same layout as the previous step: a failure adding ShowLocation is
                            // dropped and the file still moves to 71, while a failure to open the
                            // connection happens outside the try and reaches Update's catch.
                            try
                            {
                                command.Transaction = transaction;
                                command.CommandText =
                                    @"ALTER TABLE ProjectMenu ADD COLUMN ShowLocation INTEGER DEFAULT 0;";
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            { }
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SeventyOne()
        {
            if (_versionNr == 71)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // KeyValueOption is the last schemes_questions column in the chain and
                            // carries a text default.
                            command.CommandText =
                                @"ALTER TABLE schemes_questions ADD COLUMN KeyValueOption TEXT DEFAULT '';";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SeventyTwo()
        {
            if (_versionNr == 72)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // IsUnique is the last EquipmentField column in the chain, added after
                            // Highlighted at 31 and DefaultValue at 62.
                            command.CommandText =
                                @"ALTER TABLE EquipmentField ADD COLUMN IsUnique INTEGER DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SeventyThree()
        {
            if (_versionNr == 73)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // DOUBLE gives Price REAL affinity in SQLite, so integer values
                            // written to it are stored as floating-point numbers.
                            command.CommandText =
                                @"ALTER TABLE Product ADD COLUMN Price DOUBLE DEFAULT 0;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        private static bool SeventyFour()
        {
            if (_versionNr == 74)
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var command = conn.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Done defaults to 1 rather than 0, so TaskEquipmentResponse rows that
                            // exist before this step read 1. This is the last step; its raise
                            // leaves the file at 75.
                            command.CommandText =
                                @"ALTER TABLE TaskEquipmentResponse ADD COLUMN Done INTEGER DEFAULT 1;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                }
                return VersionNrUpdate();
            }
            return true;
        }
        #endregion
    }
}
