/*
 * Reads scheme question data (answer options, sections, help, stored answers, field values,
 * default comments and folders) from a SQLite database and writes help items, stored answers and
 * folders back. Each read comes in two forms: a private overload that opens its own connection
 * from the shared static connection string, and an internal overload that takes a caller-supplied
 * command. The private overload passes its command to the internal one, which clears the command's
 * parameters, builds the SELECT from a caller-given clause, binds the dictionary values and maps
 * each row into a model object. The save methods likewise reuse a caller's command and overwrite
 * its text and parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using AppLibrary.Model;
using System.Linq;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace AppLibrary.Database
{
    public partial class SchemeManager
    {
        private List<SchemeQuestionAnswerOption> GetSchemeQuestionAnswerOptions(SqliteCommand cmd, string where, Dictionary<string, object> param)
        {
            List<SchemeQuestionAnswerOption> schemeAnswers = new List<SchemeQuestionAnswerOption>();


            // The command may still hold parameters from an earlier query run on it, so they are
            // cleared before this query's own values are bound.
            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT * FROM SchemeQuestionAnswerOption {0}", where);


            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            // Every numeric column is read through ToString and int.Parse, so an empty or
            // non-numeric value throws and ends the read with no partial list returned.
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    SchemeQuestionAnswerOption o = new SchemeQuestionAnswerOption();
                    o.Id = int.Parse(reader["Id"].ToString());
                    o.QuestionId = int.Parse(reader["QuestionId"].ToString());
                    o.Text = reader["Text"].ToString();
                    o.OrderBy = int.Parse(reader["OrderBy"].ToString());
                    o.SchemeValidationRuleId = int.Parse(reader["SchemeValidationRuleId"].ToString());
                    schemeAnswers.Add(o);
                }
            }
            return schemeAnswers;
        }

        /// <summary>
        /// Opens a short-lived connection for one query and closes it before returning. A null
        /// param becomes an empty dictionary, so callers with a where clause that has no parameters
        /// can leave it out.
        /// </summary>
        private List<SchemeQuestionSection> GetSchemeSections(string where, Dictionary<string, object> param = null)
        {
            List<SchemeQuestionSection> schemeSecions = new List<SchemeQuestionSection>();
            if (param == null)
                param = new Dictionary<string, object>();

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    schemeSecions = GetSchemeSections(cmd, where, param);
                }

                sqlCon.Close();
            }


            return schemeSecions;
        }

        /// <summary>
        /// Caller-supplied command form of the section query. Its param must be non-null, which the
        /// connection-opening wrapper guarantees. Rows come back in the order SQLite returns them
        /// unless the where text adds an ORDER BY.
        /// </summary>
        internal List<SchemeQuestionSection> GetSchemeSections(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<SchemeQuestionSection> schemeSecions = new List<SchemeQuestionSection>();

            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT schemes_questions_section.* FROM schemes_questions_section {0};", where);

            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    SchemeQuestionSection ss = new SchemeQuestionSection();
                    ss.Id = Convert.ToInt32(reader["Id"].ToString());
                    ss.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                    ss.Name = reader["Name"].ToString();
                    ss.OrderBy = int.Parse(reader["OrderBy"].ToString());
                    schemeSecions.Add(ss);
                }

                reader.Close();
            }

            return schemeSecions;

        }
        /// <summary>
        /// Same open, delegate and close sequence as the other wrappers, here for help items.
        /// </summary>
        private List<SchemeQuestionHelp> GetSchemeQuestionHelp(string where, Dictionary<string, object> param = null)
        {
            List<SchemeQuestionHelp> helpItem = new List<SchemeQuestionHelp>();
            if (param == null)
                param = new Dictionary<string, object>();

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    helpItem = GetSchemeQuestionHelp(cmd, where, param);
                }

                sqlCon.Close();
            }
            return helpItem;
        }

        /// <summary>
        /// Maps each help row, including its type and an optional JSON document map. As with the
        /// other command forms, the where text is inserted verbatim and param must be non-null.
        /// </summary>
        internal List<SchemeQuestionHelp> GetSchemeQuestionHelp(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<SchemeQuestionHelp> helpItem = new List<SchemeQuestionHelp>();

            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT schemes_questions_help.* FROM schemes_questions_help {0};", where);

            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    SchemeQuestionHelp hi = new SchemeQuestionHelp();
                    hi.Id = int.Parse(reader["Id"].ToString());
                    hi.SchemeQuestionId = int.Parse(reader["SchemeQuestionId"].ToString());
                    hi.ProjectId = int.Parse(reader["ProjectId"].ToString());
                    // The stored integer is cast straight to the enum, so a number with no named
                    // member still produces an enum value rather than throwing.
                    hi.HelpType = (SchemeQuestionHelp.HelpTypes)int.Parse(reader["HelpType"].ToString());
                    hi.HelpText = reader["HelpText"].ToString();
                    hi.HelpImage = reader["HelpImage"].ToString();
                    // A null column reads as an empty string through ToString, so blank or missing
                    // Docs leave hi.Docs at whatever the model's default is.
                    string docs = reader["Docs"].ToString();
                    if (!string.IsNullOrWhiteSpace(docs))
                    {
                        // Docs is stored as a JSON object whose keys are Guid strings. The text
                        // "null", which is what SaveSchemeQuestionHelp writes for a null map,
                        // deserializes back to null.
                        hi.Docs = JsonConvert.DeserializeObject<Dictionary<Guid, string>>(docs);
                    }

                    helpItem.Add(hi);
                }

                reader.Close();
            }
            return helpItem;
        }

        /// <summary>
        /// Upserts one help item keyed by Id and writes the resulting row id back into p.Id as well
        /// as returning it, so callers holding p see the stored id.
        /// </summary>
        internal int SaveSchemeQuestionHelp(SqliteCommand cmd, SchemeQuestionHelp p)
        {
            cmd.Parameters.Clear();

            cmd.CommandText = @"insert or replace INTO schemes_questions_help
                                (Id,SchemeQuestionId,ProjectId,HelpType,HelpText,HelpImage,Docs) 
                                VALUES
                                (@Id,@SchemeQuestionId,@ProjectId,@HelpType,@HelpText,@HelpImage,@Docs);";
            // A second statement in the same command text makes ExecuteScalar return the rowid of
            // the row just written instead of an affected-row count.
            cmd.CommandText += " select last_insert_rowid();";

            cmd.Parameters.AddWithValue("Id", p.Id);
            cmd.Parameters.AddWithValue("SchemeQuestionId", p.SchemeQuestionId);
            cmd.Parameters.AddWithValue("ProjectId", p.ProjectId);
            cmd.Parameters.AddWithValue("HelpType", p.HelpType);
            cmd.Parameters.AddWithValue("HelpText", p.HelpText);
            cmd.Parameters.AddWithValue("HelpImage", p.HelpImage);
            // The Guid-keyed map is stored as JSON text, matching the deserialization in
            // GetSchemeQuestionHelp.
            cmd.Parameters.AddWithValue("Docs", JsonConvert.SerializeObject(p.Docs));

            p.Id = int.Parse(cmd.ExecuteScalar().ToString());

            return p.Id;

        }

        /// <summary>
        /// Opens its own connection, which lets SaveSchemeStoredAnswer look up existing answers
        /// without disturbing the command it was handed.
        /// </summary>
        private List<SchemeStoredAnswer> GetSchemeStoredAnswer(string where, Dictionary<string, object> param = null)
        {
            List<SchemeStoredAnswer> photos = new List<SchemeStoredAnswer>();
            if (param == null)
                param = new Dictionary<string, object>();

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    photos = GetSchemeStoredAnswer(cmd, where, param);
                }

                sqlCon.Close();
            }
            return photos;
        }

        /// <summary>
        /// Filters on question id only, so answers from every project for that question are
        /// returned together.
        /// </summary>
        public List<SchemeStoredAnswer> GetSchemeStoredAnswer(int questionId)
        {
            List<SchemeStoredAnswer> photos = new List<SchemeStoredAnswer>();
            var param = new Dictionary<string, object>();

            param.Add("SchemeQuestionId", questionId);

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    photos = GetSchemeStoredAnswer(cmd, "WHERE SchemeQuestionId=@SchemeQuestionId", param);
                }

                sqlCon.Close();
            }
            return photos;
        }


        /// <summary>
        /// Reads stored answers. Unlike the other readers, any failure during the read is swallowed
        /// and the rows mapped so far are returned, so a bad row truncates the list instead of
        /// throwing.
        /// </summary>
        internal List<SchemeStoredAnswer> GetSchemeStoredAnswer(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<SchemeStoredAnswer> answers = new List<SchemeStoredAnswer>();

            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT scheme_stored_answer.* FROM scheme_stored_answer {0};", where);

            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            try
            {
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SchemeStoredAnswer ssa = new SchemeStoredAnswer();
                        ssa.SchemeQuestionId = int.Parse(reader["SchemeQuestionId"].ToString());
                        ssa.ProjectId = int.Parse(reader["ProjectId"].ToString());
                        ssa.Value = reader["Value"].ToString();
                        // DateTime.TryParse leaves date at DateTime.MinValue when the text does
                        // not parse, so such rows get that value rather than no date.
                        if (reader["Date"] != null)
                        {
                            DateTime date;
                            DateTime.TryParse(reader["Date"].ToString(), out date);
                            ssa.Date = date;
                        }

                        answers.Add(ssa);

                    }
                    reader.Close();
                }
            }
            catch (Exception)
            {

            }
            return answers;
        }
        /// <summary>
        /// Replaces the answer for one question and project only when it is newer than the latest
        /// dated answer already stored. Otherwise the call changes nothing.
        /// </summary>
        internal void SaveSchemeStoredAnswer(SqliteCommand cmd, SchemeStoredAnswer a)
        {
            //to make sure we are uploading always the latest
            //because time changes are permitted we must go thru each 
            //and compare times to make sure its not been overridden
            //while offline and time has changed forward then locally 
            //that it wont overid the more up to date answer
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("SchemeQuestionId", a.SchemeQuestionId);
            param.Add("ProjectId", a.ProjectId);
            SchemeStoredAnswer latestStoredAnswer = null;
            try
            {
                // If the lookup throws, latestStoredAnswer stays null and the incoming answer is
                // written without any comparison.
                var storedAnswers = GetSchemeStoredAnswer("WHERE SchemeQuestionId=@SchemeQuestionId AND ProjectId=@ProjectId", param).ToList();
                // Rows without a Date are ignored. For example, stored rows dated 10:00 and 12:00
                // yield the 12:00 row as the one to beat.
                latestStoredAnswer = storedAnswers.Where(x => x.Date.HasValue).OrderByDescending(y => y.Date.Value.Ticks).FirstOrDefault();
            }
            catch (Exception)
            {

            }

            // The comparison is strictly less-than, so an incoming answer with the same ticks as
            // the stored one is dropped. When a dated row exists, a.Date must have a value or
            // .Value throws. Example: stored at 12:00 and incoming at 12:05 writes, while incoming
            // at 11:55 does nothing.
            if (latestStoredAnswer == null || latestStoredAnswer.Date.Value.Ticks < a.Date.Value.Ticks)
            {
                cmd.Parameters.Clear();
                // Removes every row for the pair first, so at most one answer per question and
                // project remains after the insert.
                cmd.CommandText = @"DELETE FROM scheme_stored_answer WHERE SchemeQuestionId=@SchemeQuestionId AND ProjectId=@ProjectId";
                cmd.Parameters.AddWithValue("SchemeQuestionId", a.SchemeQuestionId);
                cmd.Parameters.AddWithValue("ProjectId", a.ProjectId);
                cmd.ExecuteNonQuery();

                // The parameters bound for the DELETE are not cleared, so SchemeQuestionId and
                // ProjectId are reused here and only Value and Date are added.
                cmd.CommandText = @"insert or replace INTO scheme_stored_answer
                                (SchemeQuestionId,ProjectId,Value, Date) 
                                VALUES
                                (@SchemeQuestionId,@ProjectId,@Value, @Date);";

                cmd.Parameters.AddWithValue("Value", a.Value);
                // The date is stored in the current culture's text form and read back with
                // DateTime.TryParse in the current culture, so both must use the same culture for
                // the date to survive.
                cmd.Parameters.AddWithValue("Date", a.Date.ToString());

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Connection-opening wrapper for scheme-level field values, following the same pattern as
        /// the other readers.
        /// </summary>
        private List<SchemesFieldValue> GetSchemesFieldValue(string where, Dictionary<string, object> param = null)
        {
            List<SchemesFieldValue> answers = new List<SchemesFieldValue>();
            if (param == null)
                param = new Dictionary<string, object>();

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    answers = GetSchemesFieldValue(cmd, where, param);
                }

                sqlCon.Close();
            }
            return answers;
        }

        /// <summary>
        /// Maps field value rows. param must be non-null and the where text is inserted verbatim.
        /// </summary>
        internal List<SchemesFieldValue> GetSchemesFieldValue(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<SchemesFieldValue> schemesAnswers = new List<SchemesFieldValue>();

            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT SchemesFieldValue.* FROM SchemesFieldValue {0};", where);

            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    SchemesFieldValue sf = new SchemesFieldValue();
                    sf.Id = int.Parse(reader["Id"].ToString());
                    sf.SchemeId = int.Parse(reader["SchemeId"].ToString());
                    sf.ProjectId = int.Parse(reader["ProjectId"].ToString());
                    sf.FieldName = reader["FieldName"].ToString();
                    sf.Value = reader["Value"].ToString();
                    // Both control amounts are parsed as ints, so an empty column throws for the
                    // whole read.
                    sf.ControlAmountCurrent = int.Parse(reader["ControlAmountCurrent"].ToString());
                    sf.ControlAmountMax = int.Parse(reader["ControlAmountMax"].ToString());
                    // Enum.Parse accepts either the member name or its numeric text, for example
                    // "1". Any other text throws.
                    sf.MasterType = (SchemesFieldValue.MasterFieldType)(Enum.Parse(typeof(SchemesFieldValue.MasterFieldType), reader["MasterType"].ToString()));
                    schemesAnswers.Add(sf);
                }

                reader.Close();
            }

            return schemesAnswers;
        }

        /// <summary>
        /// Connection-opening wrapper for per-question field values.
        /// </summary>
        private List<SchemesQuestionFieldValue> GetSchemesQuestionFieldValue(string where, Dictionary<string, object> param = null)
        {
            List<SchemesQuestionFieldValue> answers = new List<SchemesQuestionFieldValue>();
            if (param == null)
                param = new Dictionary<string, object>();

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    answers = GetSchemesQuestionFieldValue(cmd, where, param);
                }

                sqlCon.Close();
            }
            return answers;
        }


        /// <summary>
        /// Maps per-question field rows. The same rules apply: param must be non-null and the where
        /// clause is used as given.
        /// </summary>
        internal List<SchemesQuestionFieldValue> GetSchemesQuestionFieldValue(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<SchemesQuestionFieldValue> schemesAnswers = new List<SchemesQuestionFieldValue>();


            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT SchemesQuestionFieldValue.* FROM SchemesQuestionFieldValue {0};", where);


            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    SchemesQuestionFieldValue fieldValue = new SchemesQuestionFieldValue();
                    fieldValue.QuestionId = int.Parse(reader["QuestionId"].ToString());
                    fieldValue.FieldName = reader["FieldName"].ToString();
                    fieldValue.Value = reader["Value"].ToString();
                    // Only the exact text "1" counts as true. "0", empty, "true" or any other
                    // value gives false.
                    fieldValue.ShowOnQuestionScreen = reader["ShowOnQuestionScreen"].ToString().Equals("1");
                    schemesAnswers.Add(fieldValue);
                }


                reader.Close();
            }

            return schemesAnswers;
        }
        /// <summary>
        /// Connection-opening wrapper for default comments.
        /// </summary>
        private List<SchemeQuestionsDefaultComment> GetSchemeQuestionsDefaultComment(string where, Dictionary<string, object> param = null)
        {
            List<SchemeQuestionsDefaultComment> answers = new List<SchemeQuestionsDefaultComment>();
            if (param == null)
                param = new Dictionary<string, object>();

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    answers = GetSchemeQuestionsDefaultComment(cmd, where, param);
                }

                sqlCon.Close();
            }
            return answers;
        }
        /// <summary>
        /// Maps default comment rows. The command's parameters are replaced with the given ones.
        /// </summary>
        internal List<SchemeQuestionsDefaultComment> GetSchemeQuestionsDefaultComment(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<SchemeQuestionsDefaultComment> schemeComment = new List<SchemeQuestionsDefaultComment>();


            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT SchemeQuestionsDefaultComment.* FROM SchemeQuestionsDefaultComment {0};", where);


            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    SchemeQuestionsDefaultComment defaultComment = new SchemeQuestionsDefaultComment();
                    defaultComment.Id = int.Parse(reader["Id"].ToString());
                    defaultComment.Value = reader["Value"].ToString();
                    // A null CategoryId reads as an empty string and maps to 0. Any other text
                    // must parse as an int or the read throws.
                    defaultComment.CategoryId = (!reader["CategoryId"].ToString().Equals("") ? int.Parse(reader["CategoryId"].ToString()) : 0);
                    schemeComment.Add(defaultComment);
                }


                reader.Close();
            }

            return schemeComment;
        }
        /// <summary>
        /// Connection-opening wrapper for folders.
        /// </summary>
        private List<SchemeFolder> GetSchemeFolder(string where, Dictionary<string, object> param = null)
        {
            List<SchemeFolder> answers = new List<SchemeFolder>();
            if (param == null)
                param = new Dictionary<string, object>();

            using (SqliteConnection sqlCon = new SqliteConnection(mConnectionString))
            {
                sqlCon.Open();
                using (SqliteCommand cmd = sqlCon.CreateCommand())
                {
                    answers = GetSchemeFolder(cmd, where, param);
                }

                sqlCon.Close();
            }
            return answers;
        }
        /// <summary>
        /// Maps folder rows. ParentId is parsed as an int, so a null parent column throws rather
        /// than mapping to 0.
        /// </summary>
        internal List<SchemeFolder> GetSchemeFolder(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
              
            List<SchemeFolder> schemeFolder = new List<SchemeFolder>();


            cmd.Parameters.Clear();
            cmd.CommandText = string.Format("SELECT SchemeFolder.* FROM SchemeFolder {0};", where);


            foreach (var obj in param)
            {
                cmd.Parameters.AddWithValue(obj.Key, obj.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
 
                while (reader.Read())
                {
                    SchemeFolder folder = new SchemeFolder();
                    folder.Id = int.Parse(reader["Id"].ToString());
                    folder.Name = reader["Name"].ToString();
                    folder.ParentId = int.Parse(reader["ParentId"].ToString());


                    schemeFolder.Add(folder);
                }


                reader.Close();
            }
            return schemeFolder;
        }

        /// <summary>
        /// Upserts one folder by Id. Any parameters left on the command are cleared first, and no
        /// id is read back.
        /// </summary>
        internal void SaveSchemeFolder(SqliteCommand cmd, SchemeFolder a)
        {

            cmd.Parameters.Clear();
            cmd.CommandText = @"insert or replace INTO SchemeFolder
                                (Id,Name,ParentId) 
                                VALUES
                                (@Id,@Name,@ParentId);";
            cmd.Parameters.AddWithValue("Id", a.Id);
            cmd.Parameters.AddWithValue("Name", a.Name);
            cmd.Parameters.AddWithValue("ParentId", a.ParentId);
            cmd.ExecuteNonQuery();


        }
        /// <summary>
        /// Deletes folders by their parent, not by their own id. Only direct children of the listed
        /// ids are removed, not deeper descendants.
        /// </summary>
        internal void DeleteSchemeFolder(SqliteCommand cmd, List<int> parentIds)
        {
            cmd.Parameters.Clear();
            // The ids are joined as text into the IN list. For example, [3, 7] gives "DELETE FROM
            // SchemeFolder WHERE ParentId IN (3,7);".
            cmd.CommandText = string.Format("DELETE FROM SchemeFolder WHERE ParentId IN ({0});", string.Join(",", parentIds));
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Nested in SchemeManager, so outside code refers to it as SchemeManager.PredefinedType.
        /// With no explicit values, InTime is 0 and Overdue is 1.
        /// </summary>
        public enum PredefinedType
        {
            InTime,
            Overdue
        }
        /// <summary>
        /// Static, so a single value is shared by every SchemeManager instance.
        /// </summary>
        static string mDBFilePath = string.Empty;
        /// <summary>
        /// Static and shared by all instances. Every connection-opening wrapper reads it, so it
        /// must hold a real connection string before any of them run.
        /// </summary>
        static string mConnectionString = string.Empty;

    }

}
