/*
 * Writes scheme definitions and answer headers into a local SQLite database through
 * Mono.Data.Sqlite. Each method opens its own connection from mConnectionString, and all but the
 * count query wrap their writes in one transaction. SchemesSave works down from each scheme to its
 * questions, answer options, question field values, default comments, help, kept answers,
 * sections, scheme field values and signature rules, then writes the project links and per-drawing
 * links. It reuses one command whose parameters are cleared between statements and hands that
 * command to helper methods, so their writes join the same transaction. The header methods insert
 * an answer header and return its new rowid, or later change its status and move its question
 * responses to the server id. Every method catches any exception and returns a Result with Success
 * false and the exception text instead of throwing.
 */
using AppLibrary.Helpers;
using AppLibrary.Model;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace AppLibrary.Database
{
    public partial class SchemeManager
    {
        /// <summary>
        /// Saves every scheme with its child rows, then the scheme-project links, in one
        /// transaction that commits only at the end, so an exception at any row leaves the tables
        /// as they were and comes back as a failed Result. Rows use INSERT OR REPLACE, so saving
        /// the same keys again overwrites them. Question rows, question field values and default
        /// comments are deleted first for the ids being saved. Sections and scheme field values are
        /// only upserted unless clearFirst empties the tables.
        /// </summary>
        internal Result SchemesSave(List<Scheme> schemeList, List<SchemeProject> schemeProjectList, bool clearFirst = false)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    // A single transaction covers the clearing and every insert, so SQLite does
                    // not commit each of the many statements on its own.
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            // This one command is reused for every statement below and passed to
                            // the helper save methods, so setting the transaction here puts their
                            // writes in the same commit.
                            command.Transaction = transaction;

                            // With clearFirst the nine scheme-related tables are emptied before
                            // any insert, so the lists passed in become the full stored set;
                            // answer headers and question responses are not in this delete.
                            if (clearFirst)
                            {
                                command.CommandText = @"delete from schemes;
                                                    delete from schemes_questions;
                                                    delete from project_scheme;
                                                    delete from project_scheme_single_drawing;
                                                    delete from SchemeQuestionAnswerOption;
                                                    delete from schemes_questions_section;
                                                    delete from SchemesFieldValue;
                                                    delete from SchemesQuestionFieldValue;
                                                    delete from SchemeQuestionsDefaultComment;";
                                command.ExecuteNonQuery();
                            }

                            foreach (var scheme in schemeList)
                            {
                                // When a row with a conflicting key already exists, REPLACE
                                // removes it and inserts this one, so saving a scheme again
                                // overwrites it instead of failing.
                                command.CommandText = @"insert or replace INTO schemes 
                                                (Id,NewEntrepriseIds,SchemeTypeId,Name,DescriptionApp,AllowPartialAnswers, HasProducts, SchemeFolderIds, ExcludeQuestionNumbers, GoBackToQuestionOverview, LockAnswerWithSignature, MustChooseEntreprise, AssignRecipientsWhenAnswered) 
                                                VALUES 
                                                (@Id,@NewEntrepriseIds, @SchemeTypeId, @Name, @DescriptionApp,@AllowPartialAnswers, @HasProducts, @SchemeFolderIds, @ExcludeQuestionNumbers, @GoBackToQuestionOverview, @LockAnswerWithSignature, @MustChooseEntreprise, @AssignRecipientsWhenAnswered);";

                                command.Parameters.Add("Id", DbType.Int32).Value = scheme.Id;

                                // Entreprise ids are stored as one comma-joined text, e.g. ids 4
                                // and 7 become "4,7"; a null list is stored as SQL NULL, while an
                                // empty list would store an empty string.
                                if (scheme.EntrepriseIds != null)
                                    command.Parameters.AddWithValue("NewEntrepriseIds", string.Join(",", scheme.EntrepriseIds));
                                else
                                    command.Parameters.AddWithValue("NewEntrepriseIds", DBNull.Value);

                                command.Parameters.Add("SchemeTypeId", DbType.Int32).Value = scheme.MenuItemId;
                                command.Parameters.Add("Name", DbType.String).Value = scheme.Name;
                                command.Parameters.Add("DescriptionApp", DbType.String).Value = scheme.DescriptionApp;
                                // Booleans here are written as integer 1 or 0 rather than passed
                                // as bool values.
                                command.Parameters.Add("AllowPartialAnswers", DbType.Int32).Value = scheme.AllowPartialAnswers ? 1 : 0;

                                command.Parameters.AddWithValue("HasProducts", scheme.HasProducts ? 1 : 0);
                                // Folder ids use the same comma-joined form, e.g. 2, 5 and 9
                                // become "2,5,9".
                                command.Parameters.AddWithValue("SchemeFolderIds", string.Join(",", scheme.SchemeFolderIds));
                                command.Parameters.AddWithValue("ExcludeQuestionNumbers", scheme.ExcludeQuestionNumbers ? 1 : 0);
                                command.Parameters.AddWithValue("GoBackToQuestionOverview", scheme.GoBackToQuestionOverview ? 1 : 0);
                                command.Parameters.AddWithValue("LockAnswerWithSignature", scheme.LockAnswerWithSignature ? 1 : 0);
                                command.Parameters.AddWithValue("MustChooseEntreprise", scheme.MustChooseEntreprise ? 1 : 0);
                                command.Parameters.AddWithValue("AssignRecipientsWhenAnswered", scheme.AssignRecipientsWhenAnswered);

                                command.ExecuteNonQuery();
                                // Parameters are cleared after each statement because the next one
                                // reuses names such as Id and SchemeId with other values.
                                command.Parameters.Clear();

                                // All stored question rows of this scheme are deleted before its
                                // questions are inserted again, so a question left out of
                                // scheme.Questions disappears from schemes_questions; only that
                                // table is touched here, and tables tied to a question are handled
                                // per question below.
                                command.Parameters.Add("SchemeId", DbType.Int32).Value = scheme.Id;
                                command.CommandText = "DELETE FROM schemes_questions WHERE SchemeId = @SchemeId;";
                                command.ExecuteNonQuery();

                                command.Parameters.Clear();

                                foreach (var question in scheme.Questions)
                                {
                                    command.CommandText = @"INSERT OR REPLACE INTO schemes_questions 
                                                (Id,SchemeId,QuestionNo,QuestionTxt,DescriptionApp,CommentRequired,CommentShow,EnableNotRelevantOption,PreferredAnswer,CommentPlaceholder,AnswerTypeId,AllowMultipleChoice,AutoFillLatestAnswer,EnableKeepLatestAnswer, AllowMultipleAnswers, DefaultValue, SchemeValidationRuleId, SectionId, EnableTextMultiline, DefaultCommentsCategories, HideDocButton, ProductGroupIds, EnableBarcode, SkipsOnTriggers, SkipExitQuestionId, KeyValueOption) 
                                                VALUES 
                                                (@Id,@SchemeId,@QuestionNo,@QuestionTxt,@DescriptionApp,@CommentRequired,@CommentShow,@EnableNotRelevantOption,@PreferredAnswer,@CommentPlaceholder,@AnswerTypeId,@AllowMultipleChoice,@AutoFillLatestAnswer,@EnableKeepLatestAnswer, @AllowMultipleAnswers, @DefaultValue, @SchemeValidationRuleId, @SectionId, @EnableTextMultiline, @DefaultCommentsCategories, @HideDocButton, @ProductGroupIds, @EnableBarcode, @SkipsOnTriggers, @SkipExitQuestionId, @KeyValueOption);";

                                    command.Parameters.Add("Id", DbType.Int32).Value = question.Id;
                                    // The question's own SchemeId is written, while the delete
                                    // above used scheme.Id, so the two must agree for the delete
                                    // to cover this scheme's questions.
                                    command.Parameters.Add("SchemeId", DbType.Int32).Value = question.SchemeId;
                                    command.Parameters.Add("QuestionNo", DbType.Int32).Value = question.QuestionNo;
                                    command.Parameters.Add("QuestionTxt", DbType.String).Value = question.QuestionTxt;
                                    command.Parameters.Add("DescriptionApp", DbType.String).Value = question.DescriptionApp;
                                    command.Parameters.Add("CommentRequired", DbType.Int32).Value = question.CommentRequired;
                                    command.Parameters.Add("CommentShow", DbType.Int32).Value = question.CommentShow;
                                    command.Parameters.Add("EnableNotRelevantOption", DbType.Int32).Value = question.EnableNotRelevantOption;
                                    command.Parameters.Add("PreferredAnswer", DbType.String).Value = question.PreferredAnswer;
                                    command.Parameters.Add("CommentPlaceholder", DbType.String).Value = question.CommentPlaceholder;
                                    command.Parameters.Add("AnswerTypeId", DbType.Int32).Value = question.AnswerTypeId;
                                    command.Parameters.Add("AllowMultipleChoice", DbType.Int32).Value = question.AllowMultipleChoice;
                                    command.Parameters.Add("AutoFillLatestAnswer", DbType.Int32).Value = question.AutoFillLatestAnswer;
                                    command.Parameters.Add("EnableKeepLatestAnswer", DbType.Int32).Value = question.EnableKeepLatestAnswer;
                                    command.Parameters.AddWithValue("AllowMultipleAnswers", question.AllowMultipleAnswers ? 1 : 0);
                                    command.Parameters.AddWithValue("DefaultValue", question.DefaultValue);
                                    command.Parameters.AddWithValue("SchemeValidationRuleId", question.SchemeValidationRuleId);
                                    command.Parameters.AddWithValue("SectionId", question.SectionId);
                                    command.Parameters.AddWithValue("EnableTextMultiline", question.EnableTextMultiline ? 1 : 0);

                                    // List and object properties are stored as Json.NET text, so
                                    // readers must deserialize these columns; a null list is
                                    // stored as the text "null".
                                    command.Parameters.AddWithValue("DefaultCommentsCategories", JsonConvert.SerializeObject(question.DefaultCommentsCategories));
                                    command.Parameters.AddWithValue("HideDocButton", question.HideDocButton ? 1 : 0);

                                    command.Parameters.AddWithValue("AutoText1", question.AutoTaskText1);

                                    command.Parameters.AddWithValue("ProductGroupIds", JsonConvert.SerializeObject(question.ProductGroupIds));
                                    command.Parameters.AddWithValue("EnableBarcode", question.EnableBarcode ? 1 : 0);

                                    // A null trigger map is saved as "{}" rather than "null", so
                                    // this column receives a JSON object.
                                    command.Parameters.AddWithValue("SkipsOnTriggers", JsonConvert.SerializeObject(question.SkipsOnTriggers ?? new Dictionary<string, int>()));
                                    command.Parameters.AddWithValue("SkipExitQuestionId", question.SkipExitQuestionId);
                                    // A null KeyValueOption is replaced by a new default instance,
                                    // so the stored JSON holds that instance's default values
                                    // instead of "null".
                                    command.Parameters.AddWithValue("KeyValueOption", JsonConvert.SerializeObject(question.KeyValueOption ?? new SchemeQuestion.SchemeQuestionKeyValueOption()));

                                    command.ExecuteNonQuery();

                                    // Answer options are written only for questions whose
                                    // AnswerTypeId is 3; options on other question types are not
                                    // saved. The question insert's parameters are still set at
                                    // this point, so each option clears them first.
                                    if (question.AnswerTypeId == 3)
                                    {
                                        foreach (var option in question.AnswerList)
                                        {
                                            command.Parameters.Clear();

                                            // Options are upserted by their own Id and carry their
                                            // own QuestionId.
                                            command.CommandText = @"INSERT OR REPLACE INTO SchemeQuestionAnswerOption(Id, QuestionId, Text, OrderBy, SchemeValidationRuleId) VALUES(@Id, @QuestionId, @Text, @OrderBy, @SchemeValidationRuleId);";

                                            command.Parameters.AddWithValue("Id", option.Id);
                                            command.Parameters.AddWithValue("QuestionId", option.QuestionId);
                                            command.Parameters.AddWithValue("Text", option.Text);
                                            command.Parameters.AddWithValue("OrderBy", option.OrderBy);
                                            command.Parameters.AddWithValue("SchemeValidationRuleId", option.SchemeValidationRuleId);

                                            command.ExecuteNonQuery();
                                        }
                                    }

                                    // This clear also covers questions with no options or of
                                    // another type, where the question insert's parameters would
                                    // otherwise still be present.
                                    command.Parameters.Clear();
                                    // This question's field values are deleted and rewritten, so
                                    // the saved list fully replaces the stored one; an empty list
                                    // leaves the question with none.
                                    command.CommandText = "DELETE FROM SchemesQuestionFieldValue WHERE QuestionId=@QuestionId;";
                                    command.Parameters.AddWithValue("QuestionId", question.Id);
                                    command.ExecuteNonQuery();

                                    foreach (var field in question.SchemesQuestionFieldValues)
                                    {
                                        command.Parameters.Clear();

                                        command.CommandText = @"INSERT OR REPLACE INTO SchemesQuestionFieldValue
                                                            (QuestionId,FieldName,Value,ShowOnQuestionScreen) 
                                                            VALUES
                                                            (@QuestionId,@FieldName,@Value,@ShowOnQuestionScreen);";
                                        // Rows are inserted with field.QuestionId, while the
                                        // delete above used question.Id, so the two must match for
                                        // the saved list to replace the right rows.
                                        command.Parameters.AddWithValue("QuestionId", field.QuestionId);
                                        command.Parameters.AddWithValue("FieldName", field.FieldName);
                                        command.Parameters.AddWithValue("Value", field.Value);
                                        command.Parameters.AddWithValue("ShowOnQuestionScreen", field.ShowOnQuestionScreen ? 1 : 0);

                                        command.ExecuteNonQuery();
                                    }

                                    command.Parameters.Clear();
                                    // Default comments follow the same delete-then-insert pattern,
                                    // making question.DefaultComments the complete stored set for
                                    // this question.
                                    command.CommandText = "DELETE FROM SchemeQuestionsDefaultComment WHERE QuestionId=@QuestionId;";
                                    command.Parameters.AddWithValue("QuestionId", question.Id);
                                    command.ExecuteNonQuery();

                                    foreach (var comment in question.DefaultComments)
                                    {
                                        command.Parameters.Clear();

                                        command.CommandText = @"INSERT OR REPLACE INTO SchemeQuestionsDefaultComment
                                                            (Id,QuestionId,Value,CategoryId) 
                                                            VALUES
                                                            (@Id,@QuestionId,@Value,@CategoryId);";
                                        command.Parameters.AddWithValue("Id", comment.Id);
                                        // Each comment is tied to the question it is listed under,
                                        // using question.Id rather than a value on the comment.
                                        command.Parameters.AddWithValue("QuestionId", question.Id);
                                        command.Parameters.AddWithValue("Value", comment.Value);
                                        command.Parameters.AddWithValue("CategoryId", comment.CategoryId);

                                        command.ExecuteNonQuery();
                                    }

                                    // Cleared before the command is handed on, so the helpers
                                    // start with no parameters; because they get this command,
                                    // their writes run inside the same transaction.
                                    command.Parameters.Clear();

                                    // Help is optional; when it is null, this method writes no
                                    // help for the question.
                                    if (question.Help != null)
                                    {
                                        SaveSchemeQuestionHelp(command, question.Help);
                                    }

                                    // Latest answers are saved only when the question keeps its
                                    // latest answer; with the flag off, question.LatestAnswers is
                                    // not read.
                                    if (question.EnableKeepLatestAnswer == true)
                                    {
                                        foreach (var latestAnswer in question.LatestAnswers)
                                        {
                                            SaveSchemeStoredAnswer(command, latestAnswer);
                                        }
                                    }
                                }


                                //Sections
                                foreach (var item in scheme.Sections)
                                {
                                    // Sections are upserted without first deleting this scheme's
                                    // existing ones, so a section left out of the list stays
                                    // stored unless clearFirst was set.
                                    command.Parameters.Clear();

                                    command.CommandText = @"INSERT OR REPLACE INTO schemes_questions_section(Id, SchemeId, Name, OrderBy) VALUES(@Id, @SchemeId, @Name, @OrderBy)";
                                    command.Parameters.AddWithValue("Id", item.Id);
                                    // Section rows take the scheme's Id, not a value from the
                                    // section item.
                                    command.Parameters.AddWithValue("SchemeId", scheme.Id);
                                    command.Parameters.AddWithValue("Name", item.Name);
                                    command.Parameters.AddWithValue("OrderBy", item.OrderBy);

                                    command.ExecuteNonQuery();
                                }


                                //SchemesFieldValue
                                foreach (SchemesFieldValue item in scheme.SchemeFieldValues)
                                {
                                    command.Parameters.Clear();

                                    // Each field value carries its own SchemeId and ProjectId;
                                    // like sections, these rows are only upserted here.
                                    command.CommandText = @"INSERT OR REPLACE INTO SchemesFieldValue
                                                        (Id,SchemeId,ProjectId,FieldName,Value,ControlAmountCurrent,ControlAmountMax,MasterType) 
                                                        VALUES
                                                        (@Id,@SchemeId,@ProjectId,@FieldName,@Value,@ControlAmountCurrent,@ControlAmountMax,@MasterType);";
                                    command.Parameters.AddWithValue("Id", item.Id);
                                    command.Parameters.AddWithValue("SchemeId", item.SchemeId);
                                    command.Parameters.AddWithValue("ProjectId", item.ProjectId);
                                    command.Parameters.AddWithValue("FieldName", item.FieldName);
                                    command.Parameters.AddWithValue("Value", item.Value);
                                    command.Parameters.AddWithValue("ControlAmountCurrent", item.ControlAmountCurrent);
                                    command.Parameters.AddWithValue("ControlAmountMax", item.ControlAmountMax);

                                    // The MasterType enum is stored as its integer value.
                                    command.Parameters.AddWithValue("MasterType", (int)item.MasterType);

                                    command.ExecuteNonQuery();
                                }


                                // Signature rules are written by the helper through the same
                                // command and transaction, once per scheme, after that scheme's
                                // other rows.
                                SaveSignatureRules(command, scheme.SignatureRules);
                            }

                            //schemePRojectFilter
                            foreach (var item in schemeProjectList)
                            {
                                // Parameters for the project link are added before its SQL is set;
                                // parameters are bound by name when the command executes, so this
                                // order does not matter. A null DrawingIds is treated as an empty
                                // list and stored as an empty string.
                                command.Parameters.Add("SchemeId", DbType.Int32).Value = item.SchemeId;
                                command.Parameters.Add("ProjectId", DbType.Int32).Value = item.ProjectId;
                                command.Parameters.AddWithValue("DrawingIds", string.Join(",", item.DrawingIds == null ? new List<int>() : item.DrawingIds));

                                command.CommandText = "INSERT OR REPLACE INTO project_scheme (ProjectId, SchemeId, DrawingIds, OrderBy) VALUES (@ProjectId, @SchemeId, @DrawingIds, @OrderBy);";
                                command.Parameters.Add("OrderBy", DbType.Int32).Value = item.OrderBy;
                                command.ExecuteNonQuery();

                                command.Parameters.Clear();

                                // Each drawing also gets its own row in
                                // project_scheme_single_drawing with the link's OrderBy, e.g.
                                // DrawingIds 3 and 8 give two rows that share one OrderBy. With
                                // null DrawingIds no such rows are added.
                                if (item.DrawingIds != null)
                                {
                                    foreach (var drawingId in item.DrawingIds)
                                    {
                                        command.CommandText = "INSERT OR REPLACE INTO project_scheme_single_drawing (ProjectId, SchemeId, DrawingId, OrderBy) VALUES (@ProjectId, @SchemeId, @DrawingId, @OrderBy);";
                                        command.Parameters.Add("SchemeId", DbType.Int32).Value = item.SchemeId;
                                        command.Parameters.Add("ProjectId", DbType.Int32).Value = item.ProjectId;
                                        command.Parameters.Add("DrawingId", DbType.Int32).Value = drawingId;
                                        command.Parameters.Add("OrderBy", DbType.Int32).Value = item.OrderBy;
                                        command.ExecuteNonQuery();

                                        // Cleared after each drawing so the next pass can add the
                                        // same four names again.
                                        command.Parameters.Clear();
                                    }
                                }
                            }

                            // The single commit makes the whole save visible at once; if any
                            // statement above threw, this line is skipped and the disposed
                            // transaction discards every change.
                            transaction.Commit();
                        }
                    }

                    connection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                // The caller gets the full exception text, stack trace included, in Message
                // instead of an exception.
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Counts the question rows stored for one scheme and returns the number in Data, e.g. 12
        /// stored questions give Data 12 with Success true.
        /// </summary>
        internal Result CountQuestionsOnScheme(int schemeId)
        {
            try
            {
                // The -1 start lets Success report whether a result row was read at all; a scheme
                // with no questions still gives Data 0 and Success true.
                int count = -1;
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = "SELECT count(Id) FROM schemes_questions WHERE SchemeId=@SchemeId;";
                        command.Parameters.Add("SchemeId", DbType.Int32).Value = schemeId;
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // The value is read by the column name the select produces and
                                // parsed from its text form into an int.
                                count = int.Parse(reader["count(id)"].ToString());
                            }
                            reader.Close();
                        }
                    }
                    connection.Close();

                    return new Result { Data = count, Success = (count == -1 ? false : true) };
                }


            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Empties only schemes and schemes_questions, in one transaction; the other scheme tables
        /// that SchemesSave clears with clearFirst, such as answer options and sections, keep their
        /// rows.
        /// </summary>
        internal Result SchemeAndQuestionsClearOld()
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = "delete from schemes; delete from schemes_questions;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }

                    connection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Inserts a new answer header and returns in Data the rowid that SQLite reports for that
        /// insert.
        /// </summary>
        internal Result SchemeResponseHeaderSave(SchemeResponseHeader header)
        {
            try
            {
                int headerId = -1;

                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            command.CommandText = @"INSERT OR REPLACE INTO schemes_response_header
                                                (SchemeId,PredefinedCheckpointId,IsOverdue, DrawingRevId,UserId,MenuItemId,ProjectId,DateTime,Name,GpsX,GpsY,StatusId,Done,ServerId,TaskId,TaskCommentId, SendOrderToEmails, SignedSignatureRules, EntrepriseIdHat, PartialUploadAllowed, EmailRecipients, HasAnsweredEmailPrompt) 
                                                VALUES 
                                                (@SchemeId, @PredefinedCheckpointId, @IsOverdue, @DrawingRevId, @UserId, @MenuItemId, @ProjectId, @DateTime, @Name, @GpsX, @GpsY, @StatusId, @Done, @ServerId, @TaskId, @TaskCommentId, @SendOrderToEmails, @SignedSignatureRules, @EntrepriseIdHat, @PartialUploadAllowed, @EmailRecipients, @HasAnsweredEmailPrompt);";
                            // Appending the select makes the command also return the rowid of the
                            // insert it follows; last_insert_rowid is tracked per connection, so
                            // it must run on this same connection right after the insert.
                            command.CommandText += " select last_insert_rowid();";

                            command.Parameters.Add("SchemeId", DbType.Int32).Value = header.SchemeId;
                            command.Parameters.AddWithValue("PredefinedCheckpointId", header.PredefinedCheckPointId);
                            command.Parameters.AddWithValue("IsOverdue", header.IsOverdue ? 1 : 0);
                            command.Parameters.AddWithValue("DrawingRevId", header.DrawingRevId);
                            command.Parameters.Add("UserId", DbType.Int32).Value = header.UserId;
                            command.Parameters.AddWithValue("MenuItemId", header.MenuItemId);
                            command.Parameters.Add("ProjectId", DbType.Int32).Value = header.ProjectId;
                            // The date is stored as text in the sortable "s" pattern,
                            // yyyy-MM-ddTHH:mm:ss, with no fractional seconds or time zone, so
                            // comparing these strings orders them by time.
                            command.Parameters.Add("DateTime", DbType.String).Value = header.Date.ToString("s");
                            command.Parameters.Add("Name", DbType.String).Value = header.Name;
                            command.Parameters.Add("GpsX", DbType.String).Value = header.GpsX;
                            command.Parameters.Add("GpsY", DbType.String).Value = header.GpsY;
                            command.Parameters.Add("StatusId", DbType.Int32).Value = header.StatusId;
                            command.Parameters.Add("Done", DbType.Int32).Value = (header.Done ? 1 : 0);
                            command.Parameters.Add("ServerId", DbType.Int32).Value = header.ServerId;
                            command.Parameters.AddWithValue("TaskId", header.TaskId);
                            command.Parameters.AddWithValue("TaskCommentId", header.TaskCommentId);

                            command.Parameters.AddWithValue("SendOrderToEmails", header.SendOrderToEmails);
                            command.Parameters.AddWithValue("SignedSignatureRules", header.SignedSignatureRules);
                            command.Parameters.AddWithValue("EntrepriseIdHat", header.EntrepriseIdHat);
                            command.Parameters.AddWithValue("PartialUploadAllowed", header.PartialUploadAllowed ? 1 : 0);
                            command.Parameters.AddWithValue("EmailRecipients", header.EmailRecipients);
                            // Unlike the other flags, HasAnsweredEmailPrompt is passed as the text
                            // "1" or "0".
                            command.Parameters.AddWithValue("HasAnsweredEmailPrompt", header.HasAnsweredEmailPrompt ? "1" : "0");

                            if (header.SignedSignatureRules == null)
                                header.SignedSignatureRules = "";
                            
                            // The scalar is converted to text and parsed so that Data holds a
                            // plain int; an exception returns before Data is set, so -1 is never
                            // reported.
                            headerId = int.Parse(command.ExecuteScalar().ToString());

                            transaction.Commit();
                        }
                    }

                    connection.Close();
                }

                return new Result { Data = headerId, Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Changes only the StatusId of the header whose local Id matches; if no row matches,
        /// nothing changes and Success is still true.
        /// </summary>
        internal Result SchemeResponseHeaderUpdateStatus(SchemeResponseHeader header)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;

                            command.CommandText = @"update schemes_response_header set StatusId=@StatusId WHERE Id=@HeaderId;";
                            command.Parameters.AddWithValue("HeaderId", header.Id);
                            command.Parameters.AddWithValue("StatusId", header.StatusId);

                            command.ExecuteNonQuery();
                            
                            transaction.Commit();
                        }
                    }

                    connection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Updates a header's status fields and, depending on the new status, moves its question
        /// responses along with it. All statements are joined into one command text that shares the
        /// parameters added below, so each SQL fragment must end with a semicolon. With
        /// updateOtherThanHeader false, only the header row is updated; createPartScheme matters
        /// only when StatusId is 8.
        /// </summary>
        internal Result SchemeResponseHeaderUpdate(SchemeResponseHeader header, bool createPartScheme = false, bool updateOtherThanHeader = true)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = "UPDATE schemes_response_header SET PartialUploadAllowed=@PartialUploadAllowed, StatusId=@StatusId, Done=@Done, ServerId=@ServerId, Name=@Name, EmailRecipients=@EmailRecipients, HasAnsweredEmailPrompt=@HasAnsweredEmailPrompt WHERE Id=@HeaderId;";

                            // Only statuses 10 and 8 touch question responses; any other status
                            // changes just the header row.
                            if (updateOtherThanHeader)
                            {
                                //Sent
                                if (header.StatusId == 10)
                                {
                                    // Each response of this local header whose status is neither 0
                                    // nor 10 gets status 5 and is re-pointed from the local Id to
                                    // ServerId. For header Id 14 with ServerId 902, a response
                                    // with HeaderId 14 and StatusId 3 becomes StatusId 5 with
                                    // HeaderId 902, while one with StatusId 0 stays at HeaderId
                                    // 14.
                                    command.CommandText += "UPDATE schemes_question_response SET StatusId=5, HeaderId=@ServerId WHERE StatusId != 0 AND StatusId != 10 AND HeaderId=@HeaderId;";
                                }
                                else if (header.StatusId == 8 & createPartScheme)
                                {
                                    // Only responses at status 3 move to ServerId and become 8;
                                    // responses at other statuses keep the local header Id.
                                    command.CommandText += "UPDATE schemes_question_response SET StatusId=8, HeaderId=@ServerId WHERE StatusId=3 AND HeaderId=@HeaderId;";
                                    //Update questions and header where: Status 3 (Ready toupload) -> 8 (Partly Ok) 
                                }
                                else if (header.StatusId == 8) //Not partcheckpoint server
                                {
                                    // Here responses are matched by ServerId, so this reaches
                                    // responses already re-pointed by an earlier update; only
                                    // those at status 3 change to 8, and their HeaderId stays the
                                    // same.
                                    command.CommandText += "UPDATE schemes_question_response SET StatusId=8 WHERE StatusId=3 AND HeaderId=@ServerId;";
                                }
                            }

                            // Parameters are added after the text is built, and every fragment
                            // binds to these same values; for example, @ServerId is both the
                            // header's new ServerId and the responses' new HeaderId.
                            command.Parameters.Add("StatusId", DbType.Int32).Value = header.StatusId;
                            command.Parameters.Add("ServerId", DbType.Int32).Value = header.ServerId;
                            command.Parameters.Add("HeaderId", DbType.Int32).Value = header.Id;
                            command.Parameters.Add("Done", DbType.Int32).Value = (header.Done ? 1 : 0);

                            command.Parameters.AddWithValue("EmailRecipients", header.EmailRecipients);
                            command.Parameters.AddWithValue("HasAnsweredEmailPrompt", header.HasAnsweredEmailPrompt ? "1" : "0");

                            command.Parameters.AddWithValue("PartialUploadAllowed", header.PartialUploadAllowed ? 1 : 0);
                            command.Parameters.AddWithValue("Name", header.Name);

                            // The header update runs before any response update in this one
                            // execution, and all of them share the transaction, so they apply
                            // together or not at all.
                            command.ExecuteNonQuery();

                            transaction.Commit();
                        }
                    }

                    connection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }
    }
}
