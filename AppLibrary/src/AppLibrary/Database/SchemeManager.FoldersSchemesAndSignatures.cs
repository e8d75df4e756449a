/*
 * Reads and writes the local SQLite data for scheme folders, question help texts, schemes with
 * their questions, and signatures and signature rules. Public and wrapper methods open their own
 * connection from mConnectionString. Helpers that take a SqliteCommand reuse the caller's command,
 * and with it the caller's connection and any transaction. GetScheme(cmd) builds each scheme from
 * one query and then fills in signature rules, questions, sections and field values through
 * further queries on the same command. Questions in turn pull their field values, default comments
 * and answer options. Each child query runs only after the parent reader has closed, because a
 * command can serve one open reader at a time.
 */
using Microsoft.AppCenter.Crashes;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppLibrary.Database
{
    public partial class SchemeManager
    {
        internal List<Model.SchemeFolder> GetFolders()
        {
            // Passes an empty filter clause, so no WHERE condition is added to the folder query
            // and no parameters are needed.
            return GetSchemeFolder(string.Empty);
        }

        internal List<Model.SchemeFolder> GetFolders(int parentId)
        {
            var param = new Dictionary<string, object>();
            param.Add("ParentId", parentId);

            return GetSchemeFolder("WHERE ParentId=@ParentId", param);
        }

        /// <summary>
        /// Same query as GetFolders(int), wrapped in a Model.Result whose Success only reports
        /// whether the returned list is non-null.
        /// </summary>
        internal Model.Result GetSchemeFolders(int parentId)
        {
            var param = new Dictionary<string, object>();
            param.Add("ParentId", parentId);

            var data = GetSchemeFolder("WHERE ParentId=@ParentId", param);
            return new Model.Result { Success = data != null, Data = data };
        }

        /// <summary>
        /// Replaces the whole SchemeFolder table with the given list. The delete and every insert
        /// share one transaction, so if any SaveSchemeFolder call throws, Commit is never reached.
        /// Disposing the uncommitted transaction then rolls back the delete too, and the old
        /// folders stay. Errors come back as a failed Result carrying the exception text instead of
        /// being thrown.
        /// </summary>
        internal Model.Result SaveSchemeFolders(List<Model.SchemeFolder> folders)
        {
            try
            {
                using (var connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    
                    using (var tran = connection.BeginTransaction())
                    {
                        using (var cmd = connection.CreateCommand())
                        {
                            // Each statement run through cmd must carry the transaction, otherwise
                            // it would not belong to the batch being committed.
                            cmd.Transaction = tran;

                            cmd.CommandText = "delete from SchemeFolder;";
                            cmd.ExecuteNonQuery();

                            foreach (var folder in folders)
                            {
                                // The same command object is handed to the helper for every
                                // folder, so each row is written through the open transaction.
                                SaveSchemeFolder(cmd, folder);
                            }
                            tran.Commit();
                        }
                    }
                    connection.Close();
                }
                return new Model.Result() { Success = true };
            }
            catch(Exception e)
            {
                return new Model.Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Looks up the help text for a question, preferring a project-specific row and falling
        /// back to the row stored with ProjectId 0. Example: projectId 12, questionId 5 first
        /// queries (12, 5). If nothing matches, it queries (0, 5). When neither exists, Data is
        /// null but Success is still true.
        /// </summary>
        internal Model.Result GetSchemeQuestionHelp(int projectId, int questionId)
        {
            try
            {
                var param = new Dictionary<string, object>();
                param.Add("ProjectId", projectId);
                param.Add("SchemeQuestionId", questionId);

                var data = GetSchemeQuestionHelp("WHERE ProjectId=@ProjectId AND SchemeQuestionId=@SchemeQuestionId", param).FirstOrDefault();
                if (data == null)
                {
                    // A fresh dictionary is built for the fallback so the ProjectId value is
                    // replaced with 0 while the question id stays the same.
                    param = new Dictionary<string, object>();
                    param.Add("ProjectId", 0);
                    param.Add("SchemeQuestionId", questionId);
                    data = GetSchemeQuestionHelp("WHERE ProjectId=@ProjectId AND SchemeQuestionId=@SchemeQuestionId", param).FirstOrDefault();
                }

                return new Model.Result { Data = data, Success = true };
            }
            catch(Exception e)
            {
                Console.WriteLine("ProjectsSave: " + e.ToString());
                return new Model.Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Writes a batch of help rows in one transaction. With clearFirst the table is emptied
        /// first, and that delete is undone along with everything else if any row fails before
        /// Commit. Without it, existing rows stay and each row is handed to SaveSchemeQuestionHelp.
        /// </summary>
        internal Model.Result SchemeQuestionHelpSave(List<Model.SchemeQuestionHelp> data, bool clearFirst = false)
        {
            try
            {
                using (var connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (var tran = connection.BeginTransaction())
                    {
                        using (var cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = tran;

                            if (clearFirst)
                            {
                                cmd.CommandText = "DELETE FROM schemes_questions_help;";
                                cmd.ExecuteNonQuery();
                            }

                            foreach (var row in data)
                            {
                                SaveSchemeQuestionHelp(cmd, row);
                            }
                            tran.Commit();
                        }
                    }
                    connection.Close();
                }
                return new Model.Result() { Success = true };
            }
            catch (Exception e)
            {
                Console.WriteLine("ProjectsSave: " + e.ToString());
                return new Model.Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Loads every scheme with its child data. The empty where string and empty parameter
        /// dictionary are passed because GetScheme(cmd, ...) enumerates the dictionary and appends
        /// the where text directly to the SQL.
        /// </summary>
        public List<Model.Scheme> GetAllSchemes()
        {
            var list = new List<Model.Scheme>();
            
            var param = new Dictionary<string, object>();

            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();

                using (var cmd = connection.CreateCommand())
                {
                    list = GetScheme(cmd, "", param);
                    
                }
                connection.Close();
            }
            
            return list;
        }

        /// <summary>
        /// Reads a lighter scheme projection for the given filter, then sets TotalQuestionCount on
        /// each scheme. The count comes from running the full question loader per scheme and taking
        /// its Count, so every question is still materialised along with its field values and
        /// comments. The where text is inserted verbatim into the SQL; values belong in param.
        /// </summary>
        private async Task<List<Model.MinimalSchemeData>> GetMinimalSchemeData(string where, Dictionary<string, object> param = null)
        {
            var result = new List<Model.MinimalSchemeData>();


            using (var conn = new SqliteConnection(mConnectionString))
            {
                await conn.OpenAsync();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = $"SELECT DISTINCT schemes.* FROM schemes {where};";
                    // Unlike the synchronous GetScheme wrapper, this method does not replace a
                    // null param with an empty dictionary before enumerating it.
                    foreach (var p in param)
                    {
                        cmd.Parameters.AddWithValue(p.Key, p.Value);
                    }
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            var scheme = new Model.MinimalSchemeData();
                            scheme.Id = Convert.ToInt32(reader["Id"].ToString());
                            scheme.Name = reader["Name"].ToString();
                            scheme.Description = reader["DescriptionApp"].ToString();
                            scheme.AllowPartialAnswers = reader["AllowPartialAnswers"].ToString().Equals("1");
                            // SchemeFolderIds is stored as a comma-separated string. Empty entries
                            // are dropped before parsing, so "3,,7" becomes [3, 7] and an empty
                            // column gives an empty array. A non-numeric entry makes int.Parse
                            // throw.
                            scheme.FolderIds = reader["SchemeFolderIds"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToArray();
                            result.Add(scheme);
                        }
                        // The reader must be closed before the loop below, because the question
                        // lookup reuses the same command.
                        reader.Close();
                    }

                    for (int i = 0; i < result.Count; i++)
                    {
                        var data = result[i];
                        // param is reassigned here for each scheme, so the caller's dictionary is
                        // no longer used after the first query.
                        param = new Dictionary<string, object>();
                        param.Add("SchemeId", result[i].Id);
                        data.TotalQuestionCount = GetSchemeQuestion(cmd, "WHERE SchemeId=@SchemeId ORDER BY QuestionNo", param).Count;
                        // Writing data back into the list mirrors the pattern used for value
                        // types; for a class instance the property set above already changes the
                        // element.
                        result[i] = data;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives the command-based overload its own short-lived connection. A null param is turned
        /// into an empty dictionary first because that overload loops over it.
        /// </summary>
        private List<Model.Scheme> GetScheme(string where, Dictionary<string, object> param = null)
        {
            var list = new List<Model.Scheme>();

            if (param == null)
                param = new Dictionary<string, object>();

            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();

                using (var cmd = connection.CreateCommand())
                {
                    list = GetScheme(cmd, where, param);
                }
                connection.Close();
            }

            return list;
        }

        /// <summary>
        /// Returns the questions of one scheme with their child data. Unlike the lists filled
        /// inside GetScheme, no ORDER BY is given, so the row order is whatever SQLite returns.
        /// </summary>
        public List<Model.SchemeQuestion> GetSchemeQuestions(int schemeId)
        {
            var list = new List<Model.SchemeQuestion>();

            var param = new Dictionary<string, object>();
            param.Add("SchemeId", schemeId);

            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();

                using (var cmd = connection.CreateCommand())
                {
                    list = GetSchemeQuestion(cmd, "WHERE SchemeId=@SchemeId", param);
                }
                connection.Close();
            }

            return list;
        }

        /// <summary>
        /// Core scheme loader. It clears leftover parameters, runs the scheme query with the
        /// caller's filter, maps each row, and then loads child collections for every scheme on the
        /// same command. The where string is raw SQL appended after FROM schemes, so it must
        /// reference only parameter names present in param. The special key MasterProjectId is also
        /// read from param to narrow field values.
        /// </summary>
        internal List<Model.Scheme> GetScheme(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            var list = new List<Model.Scheme>();
            
            cmd.Parameters.Clear();
            cmd.CommandText = $"SELECT DISTINCT schemes.* FROM schemes {where};";
            
            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var scheme = new Model.Scheme();
                    scheme.Id = Convert.ToInt32(reader["Id"].ToString());
                    // Id lists are comma-separated strings in the database; the Entreprise ids
                    // come from the NewEntrepriseIds column and the folder ids from
                    // SchemeFolderIds.
                    scheme.EntrepriseIds = reader["NewEntrepriseIds"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                    scheme.MenuItemId = Convert.ToInt32(reader["SchemeTypeId"].ToString());
                    scheme.Name = reader["Name"].ToString();
                    scheme.DescriptionApp = reader["DescriptionApp"].ToString();
                    // Boolean flags are stored as numbers and read by comparing their text with
                    // "1", so any other value, including an empty or NULL column, maps to false.
                    scheme.AllowPartialAnswers = reader["AllowPartialAnswers"].ToString().Equals("1");
                    scheme.HasProducts = reader["HasProducts"].ToString().Equals("1");
                    scheme.ExcludeQuestionNumbers = reader["ExcludeQuestionNumbers"].ToString().Equals("1");
                    scheme.AssignRecipientsWhenAnswered = reader["AssignRecipientsWhenAnswered"].ToString().Equals("1");
                    scheme.SchemeFolderIds = reader["SchemeFolderIds"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x)).ToList();
                    scheme.GoBackToQuestionOverview = reader["GoBackToQuestionOverview"].ToString().Equals("1");
                    scheme.LockAnswerWithSignature = reader["LockAnswerWithSignature"].ToString().Equals("1");
                    scheme.MustChooseEntreprise = reader["MustChooseEntreprise"].ToString().Equals("1");
                    list.Add(scheme);
                }
                // Closing the reader frees the command for the child queries that follow.
                reader.Close();
            }

            foreach (var scheme in list)
            {
                scheme.SignatureRules = GetSignatureRules(cmd, scheme.Id);

                // One parameter dictionary holds SchemeId for the question, section and field
                // value queries, and MasterProjectId is added to it only after the first two have
                // run.
                var p = new Dictionary<string, object>();
                p.Add("SchemeId", scheme.Id);
                scheme.Questions = GetSchemeQuestion(cmd, "WHERE SchemeId=@SchemeId ORDER BY QuestionNo", p);
                scheme.Sections = GetSchemeSections(cmd, "WHERE SchemeId=@SchemeId ORDER BY OrderBy ASC", p);

                var wh = "WHERE SchemeId=@SchemeId";
                // When the caller filtered by MasterProjectId, field values are limited to that
                // project. Example: param {MasterProjectId: 4} turns the clause into "WHERE
                // SchemeId=@SchemeId AND ProjectId=@MasterProjectId".
                if (param.ContainsKey("MasterProjectId"))
                {
                    p.Add("MasterProjectId", param["MasterProjectId"]);
                    wh += " AND ProjectId=@MasterProjectId";
                }

                scheme.SchemeFieldValues = GetSchemesFieldValue(cmd, wh, p);
            }

            return list;
        }

        /// <summary>
        /// Stores one signature in its own transaction. INSERT OR REPLACE makes SQLite delete any
        /// existing row that conflicts on a unique constraint and insert the new one. The image
        /// bytes are serialised to JSON, which Json.NET writes as a base64 string; the read methods
        /// below reverse this with DeserializeObject&lt;byte[]&gt;.
        /// </summary>
        public void SaveSignature(Signature signature)
        {
            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = tran;
                        cmd.CommandText = "INSERT OR REPLACE INTO Signature (SignatureRuleId, SchemeResponseHeaderId, Person, Image, CanBeUploadedSeparately) \n" +
                                            "                                            VALUES (@SignatureRuleId, @SchemeResponseHeaderId, @Person, @Image, @CanBeUploadedSeparately)";
                        cmd.Parameters.AddWithValue("SignatureRuleId", signature.SignatureRuleId);
                        cmd.Parameters.AddWithValue("SchemeResponseHeaderId", signature.SchemeResponseHeaderId);
                        cmd.Parameters.AddWithValue("Person", signature.Person);
                        cmd.Parameters.AddWithValue("Image", JsonConvert.SerializeObject(signature.Image));
                        // The flag is stored as 1 or 0, matching the "= 1" filters used by the
                        // upload count and upload query.
                        cmd.Parameters.AddWithValue("CanBeUploadedSeparately", signature.CanBeUploadedSeparately ? 1 : 0);

                        cmd.ExecuteNonQuery();

                        tran.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Here the id is a SchemeResponseHeaderId, so every signature attached to that response is
        /// removed, whatever its rule.
        /// </summary>
        public void DeleteSignature(int id)
        {
            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = tran;

                        cmd.CommandText = "DELETE FROM Signature WHERE SchemeResponseHeaderId=@SchemeResponseHeaderId;";
                        cmd.Parameters.AddWithValue("SchemeResponseHeaderId", id);

                        cmd.ExecuteNonQuery();
                        tran.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the signature that matches both the rule id and the response header id of
        /// the given object; other fields are ignored.
        /// </summary>
        public void DeleteSignature(Signature signature)
        {
            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = tran;

                        cmd.CommandText = "DELETE FROM Signature WHERE SignatureRuleId=@SignatureRuleId AND SchemeResponseHeaderId=@SchemeResponseHeaderId;";
                        cmd.Parameters.AddWithValue("SignatureRuleId", signature.SignatureRuleId);
                        cmd.Parameters.AddWithValue("SchemeResponseHeaderId", signature.SchemeResponseHeaderId);

                        cmd.ExecuteNonQuery();
                        tran.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Counts signatures flagged for separate upload. COUNT always yields a row, so the scalar
        /// is never empty; an empty table gives 0.
        /// </summary>
        public int SignaturesReadyForSyncCount()
        {
            var result = 0;
            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT COUNT(SignatureRuleId) FROM Signature WHERE CanBeUploadedSeparately = 1";
                    result = cmd.ExecuteScalar().ToString().ToInt();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns every signature flagged for separate upload, decoding each stored JSON image
        /// back into bytes. The CanBeUploadedSeparately column is filtered on but not copied onto
        /// the returned objects.
        /// </summary>
        public List<Signature> GetSignaturesForUpload()
        {
            var result = new List<Signature>();

            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = tran;
                        cmd.CommandText = "SELECT * FROM Signature WHERE CanBeUploadedSeparately = 1";

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var s = new Signature();
                                s.SignatureRuleId = int.Parse(reader["SignatureRuleId"].ToString());
                                s.SchemeResponseHeaderId = int.Parse(reader["SchemeResponseHeaderId"].ToString());
                                s.Person = reader["Person"].ToString();
                                s.Image = JsonConvert.DeserializeObject<byte[]>(reader["Image"].ToString());
                                result.Add(s);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns all signatures for one scheme response, one per stored rule row, with images
        /// decoded from JSON the same way as for upload.
        /// </summary>
        public List<Signature> GetSignaturesOnSchemeResponse(int schemeResponseHeaderId)
        {
            var result = new List<Signature>();

            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (var tran = connection.BeginTransaction())
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.Transaction = tran;
                        cmd.CommandText = "SELECT * FROM Signature WHERE SchemeResponseHeaderId=@SchemeResponseHeaderId";
                        cmd.Parameters.AddWithValue("SchemeResponseHeaderId", schemeResponseHeaderId);

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Signature s = new Signature();
                                s.SignatureRuleId = int.Parse(reader["SignatureRuleId"].ToString());
                                s.SchemeResponseHeaderId = int.Parse(reader["SchemeResponseHeaderId"].ToString());
                                s.Person = reader["Person"].ToString();
                                s.Image = JsonConvert.DeserializeObject<byte[]>(reader["Image"].ToString());
                                result.Add(s);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Upserts signature rules through a command supplied by the caller, so the caller owns the
        /// connection and any transaction around the batch. The command text is set once and the
        /// parameters are cleared before each rule, so no value carries over between rows.
        /// AutoFillMode is stored as its integer enum value and Required as 1 or 0.
        /// </summary>
        internal void SaveSignatureRules(SqliteCommand cmd, List<SignatatureRule.SignatureRule> rules)
        {
            cmd.CommandText = "INSERT OR REPLACE INTO SignatureRule (Id, SchemeId, Person, AutoFillMode, Required) VALUES (@Id, @SchemeId, @Person, @AutoFillMode, @Required)";

            foreach (var rule in rules)
            {
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue("Id", rule.Id);
                cmd.Parameters.AddWithValue("SchemeId", rule.SchemeId);
                cmd.Parameters.AddWithValue("Person", rule.Person);
                cmd.Parameters.AddWithValue("AutoFillMode", (int)rule.AutoFillMode);
                cmd.Parameters.AddWithValue("Required", rule.Required ? 1 : 0);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Loads the rules of one scheme through the caller's command. The stored integer
        /// AutoFillMode is cast back to the enum, and a non-numeric Id, SchemeId or AutoFillMode
        /// makes int.Parse throw. The using block disposes the reader before the caller reuses the
        /// command.
        /// </summary>
        internal List<SignatatureRule.SignatureRule> GetSignatureRules(SqliteCommand cmd, int schemeId)
        {
            var rules = new List<SignatatureRule.SignatureRule>();

            cmd.CommandText = "SELECT * FROM SignatureRule WHERE SchemeId=@SchemeId";
            cmd.Parameters.AddWithValue("SchemeId", schemeId);
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var rule = new SignatatureRule.SignatureRule();
                    rule.Id = int.Parse(reader["Id"].ToString());
                    rule.Person = reader["Person"].ToString();
                    rule.Required = reader["Required"].ToString().Equals("1");
                    rule.SchemeId = int.Parse(reader["SchemeId"].ToString());
                    rule.AutoFillMode = (SignatatureRule.AutoFillModes)int.Parse(reader["AutoFillMode"].ToString());
                    rules.Add(rule);
                }
            }

            return rules;
        }

        /// <summary>
        /// Loads questions for an arbitrary filter on the caller's command, then fills each
        /// question's child lists once the reader is closed. The where text is appended verbatim
        /// after FROM schemes_questions, so callers add their own ORDER BY there, as GetScheme does
        /// with QuestionNo.
        /// </summary>
        internal List<Model.SchemeQuestion> GetSchemeQuestion(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            var list = new List<Model.SchemeQuestion>();

            cmd.Parameters.Clear();
            cmd.CommandText = $"SELECT schemes_questions.* FROM schemes_questions {where};";



            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var q = new Model.SchemeQuestion();

                    // These integer columns go through TryParse, so an empty or non-numeric value
                    // leaves 0 rather than throwing.
                    int Id = 0, SchemeId = 0, QuestionNo = 0, AnswerTypeId = 0, SchemeValidationRuleId = 0, SectionId = 0;

                    int.TryParse(reader["Id"].ToString(), out Id);
                    int.TryParse(reader["SchemeId"].ToString(), out SchemeId);
                    int.TryParse(reader["QuestionNo"].ToString(), out QuestionNo);
                    int.TryParse(reader["AnswerTypeId"].ToString(), out AnswerTypeId);
                    int.TryParse(reader["SchemeValidationRuleId"].ToString(), out SchemeValidationRuleId);
                    int.TryParse(reader["SectionId"].ToString(), out SectionId);

                    q.Id = Id;
                    q.SchemeId = SchemeId;
                    q.QuestionNo = QuestionNo;
                    q.QuestionTxt = reader["QuestionTxt"].ToString();
                    q.DescriptionApp = reader["DescriptionApp"].ToString();
                    q.CommentRequired = reader["CommentRequired"].ToString().Equals("1");
                    q.CommentShow = reader["CommentShow"].ToString().Equals("1");
                    q.EnableNotRelevantOption = reader["EnableNotRelevantOption"].ToString().Equals("1");
                    q.PreferredAnswer = reader["PreferredAnswer"].ToString();
                    q.CommentPlaceholder = reader["CommentPlaceholder"].ToString();
                    q.AnswerTypeId = AnswerTypeId;
                    q.AllowMultipleChoice = reader["AllowMultipleChoice"].ToString().Equals("1");
                    q.AutoFillLatestAnswer = reader["AutoFillLatestAnswer"].ToString().Equals("1");
                    q.EnableKeepLatestAnswer = reader["EnableKeepLatestAnswer"].ToString().Equals("1");
                    q.AllowMultipleAnswers = reader["AllowMultipleAnswers"].ToString().Equals("1");
                    q.DefaultValue = reader["DefaultValue"].ToString();
                    // List, category and trigger columns hold JSON text and are deserialised
                    // straight into their collection types.
                    q.ProductGroupIds = JsonConvert.DeserializeObject<List<int>>(reader["ProductGroupIds"].ToString());
                    q.SchemeValidationRuleId = SchemeValidationRuleId;
                    q.SectionId = SectionId;
                    q.EnableTextMultiline = reader["EnableTextMultiline"].ToString().Equals("1");
                    q.DefaultCommentsCategories = JsonConvert.DeserializeObject<List<Model.SchemeQuestionsDefaultCommentCategory>>(reader["DefaultCommentsCategories"].ToString());
                    q.HideDocButton = reader["HideDocButton"].ToString().Equals("1");
                    q.AutoTaskText1 = reader["AutoText1"].ToString();
                    q.EnableBarcode = reader["EnableBarcode"].ToString().Equals("1");
                    q.SkipsOnTriggers = JsonConvert.DeserializeObject<Dictionary<string, int>>(reader["SkipsOnTriggers"].ToString());
                    // Unlike the columns parsed above, SkipExitQuestionId uses int.Parse, so an
                    // empty or non-numeric value throws and stops the whole load.
                    q.SkipExitQuestionId = int.Parse(reader["SkipExitQuestionId"].ToString());
                    // An empty KeyValueOption column gives a new default option object; any other
                    // text is deserialised as JSON.
                    q.KeyValueOption = reader["KeyValueOption"].ToString().Equals("") ? new Model.SchemeQuestion.SchemeQuestionKeyValueOption() : JsonConvert.DeserializeObject<Model.SchemeQuestion.SchemeQuestionKeyValueOption>(reader["KeyValueOption"].ToString());

                    list.Add(q);
                }
                reader.Close();
            }

            // Child lookups run per question after the reader is closed, because they reuse the
            // same command.
            foreach (var q in list)
            {
                var p = new Dictionary<string, object>();
                p.Add("QuestionId", q.Id);

                q.SchemesQuestionFieldValues = GetSchemesQuestionFieldValue(cmd, "WHERE QuestionId=@QuestionId", p);
                q.DefaultComments = GetSchemeQuestionsDefaultComment(cmd, "WHERE QuestionId=@QuestionId", p);

                // Only questions whose AnswerTypeId is 3 get their AnswerList loaded; for every
                // other type it is left as the model sets it.
                if (q.AnswerTypeId == 3)
                {
                    q.AnswerList = GetSchemeQuestionAnswerOptions(cmd, "WHERE QuestionId=@QuestionId", p);
                }
            }

            return list;
        }
    }
}
