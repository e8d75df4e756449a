/*
 * SQLite data access for question responses that belong to scheme response headers, stored in the
 * schemes_question_response table, plus the option responses, reports and report inputs tied to
 * them. Every public entry point opens its own connection from mConnectionString. The exception is
 * the command-taking SchemeQuestionResponsesByHeader overload, which runs on a command the caller
 * supplies. Most methods wrap their outcome in a Result, putting the payload in Data and turning
 * an exception into Success = false with the exception text in Message; the two count methods and
 * SchemeQuestionResponsesByHeaderNoResult instead return plain values that fall back to zero or an
 * empty list. Rows are mapped by turning each column into text and parsing it, so a NULL in a
 * column parsed as a number or date throws and fails the whole call. Writes run inside a
 * transaction and use INSERT OR REPLACE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    public partial class SchemeManager
    {
        /// <summary>
        /// Collects the headers chosen by the query and attaches the question responses of each
        /// header. Returns a Result whose Data is a List&lt;SchemeResponseHeader&gt;. If no header
        /// matches, the list is empty and Success is still true.
        /// </summary>
        internal Result SchemeResponseHeaderPartialGetReadyForSync()
        {
            try
            {
                List<SchemeResponseHeader> result = new List<SchemeResponseHeader>();

                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // Keeps a header only if its status is 8 and at least one question
                        // response with status 8 has a HeaderId equal to the header's ServerId.
                        // For example, a status-8 header with ServerId 40 is skipped when none of
                        // the responses with HeaderId 40 has status 8.
                        cmd.CommandText = $@"select srh.* from schemes_response_header srh where srh.statusId=8 AND 
                                            (SELECT Count(sqr.id) FROM schemes_question_response sqr where sqr.statusId=8 and srh.ServerId=sqr.HeaderId)>0;";
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeResponseHeader response = new SchemeResponseHeader();
                                // A NULL column becomes "" through DBNull.ToString, and
                                // Convert.ToInt32("") throws a FormatException. The outer catch
                                // then discards every header read so far and returns a failure.
                                response.Id = Convert.ToInt32(reader["Id"].ToString());
                                response.UserId = Convert.ToInt32(reader["UserId"].ToString());
                                response.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                                response.ProjectId = Convert.ToInt32(reader["ProjectId"].ToString());

                                // The stored Datetime text is parsed with the current culture's
                                // rules, so it has to be in a form that DateTime.Parse accepts.
                                response.Date = DateTime.Parse(reader["Datetime"].ToString());
                                response.Name = reader["Name"].ToString();
                                response.GpsX = Convert.ToDouble(reader["GpsX"].ToString());
                                response.GpsY = Convert.ToDouble(reader["GpsY"].ToString());
                                response.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                // Only the exact text "1" counts as true. Any other stored value,
                                // NULL included, gives false.
                                response.Done = reader["Done"].ToString().Equals("1");
                                response.ServerId = Convert.ToInt32(reader["ServerId"].ToString());

                                response.SendOrderToEmails = reader["SendOrderToEmails"].ToString();
                                response.SignedSignatureRules = reader["SignedSignatureRules"].ToString();
                                // EntrepriseIdHat is parsed strictly like the other integer
                                // columns, so a NULL there fails the whole call.
                                response.EntrepriseIdHat = Convert.ToInt32(reader["EntrepriseIdHat"].ToString());
                                response.HasAnsweredEmailPrompt = reader["HasAnsweredEmailPrompt"].ToString().Equals("1");
                                response.EmailRecipients = reader["EmailRecipients"].ToString();
                                if (response.SignedSignatureRules == null)
                                {
                                    response.SignedSignatureRules = "";
                                }
                                // TaskId and TaskCommentId are optional. A NULL or non-numeric
                                // value leaves the property at its default instead of throwing,
                                // unlike the other integer columns.
                                int taskId;
                                if (int.TryParse(reader["TaskId"].ToString(), out taskId))
                                {
                                    response.TaskId = taskId;
                                }
                                int taskCommentId;
                                if (int.TryParse(reader["TaskCommentId"].ToString(), out taskCommentId))
                                {
                                    response.TaskCommentId = taskCommentId;
                                }

                                // Opens a second connection while this reader is still open.
                                // Questions are looked up by the header's local Id. If the lookup
                                // fails, Questions is left untouched but the header is still added
                                // to the list.
                                Result responseQuestions = SchemeQuestionResponsesByHeader(response.Id);
                                if (responseQuestions.Success)
                                {
                                    response.Questions = (List<SchemeQuestionResponse>)responseQuestions.Data;
                                }
                                result.Add(response);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }

                return new Result()
                {
                    Success = true,
                    Data = result
                };
            }
            catch (Exception e)
            {
                // Exception.ToString includes the type, the message and the stack trace, so
                // Message can be long.
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Counts the response headers recorded for a scheme, either for the current project alone
        /// or for every project in the current project's ProjectList, depending on the scheme's
        /// ControlAmountOnSubProject flag. On any exception it returns 0, so a 0 can mean either no
        /// rows or a failed query.
        /// </summary>
        internal int CountResponsesOnProjectId(MinimalSchemeData minimalScheme, Project currentProject)
        {
            int count = 0;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    using (SqliteCommand cmd = conn.CreateCommand())
                    {

                        if (minimalScheme.ControlAmountOnSubProject)
                        {
                            // Sub-project mode counts headers of exactly this project Id.
                            cmd.CommandText = "SELECT COUNT(Id) FROM schemes_response_header WHERE SchemeId = @SchemeId AND ProjectId = @ProjectId;";
                            cmd.Parameters.AddWithValue("ProjectId", currentProject.Id);
                        }
                        else
                        {
                            // Builds one named parameter per entry in the comma-separated
                            // ProjectList. For example, "12, 15,abc" gives @ProjectId0 = 12,
                            // @ProjectId1 = 15 and @ProjectId2 = "abc", and the clause becomes IN
                            // (@ProjectId0, @ProjectId1, @ProjectId2).
                            List<string> projectParams = new List<string>();
                            // A null ProjectList becomes "", and splitting "" yields one empty
                            // element, so the IN list still has exactly one parameter and is never
                            // empty.
                            string[] projectIds = (currentProject.ProjectList ?? "").Split(',');
                            for (int i = 0; i < projectIds.Length; i++)
                            {
                                string paramName = "ProjectId" + i;
                                projectParams.Add("@" + paramName);
                                int projectId;
                                // Entries that parse as integers are bound as numbers; anything
                                // else is bound as its trimmed text.
                                if (int.TryParse(projectIds[i].Trim(), out projectId))
                                {
                                    cmd.Parameters.AddWithValue(paramName, projectId);
                                }
                                else
                                {
                                    cmd.Parameters.AddWithValue(paramName, projectIds[i].Trim());
                                }
                            }
                            // Only the generated parameter names are put into the SQL text; the
                            // list values themselves always travel as bound parameters.
                            cmd.CommandText = "SELECT COUNT(Id) FROM schemes_response_header WHERE SchemeId = @SchemeId AND ProjectId IN (" + string.Join(", ", projectParams) + ");";
                        }
                        // SchemeId is bound after the command text is set; binding is by name, so
                        // the order in which parameters are added does not matter.
                        cmd.Parameters.AddWithValue("SchemeId", minimalScheme.Id);

                        // COUNT always returns exactly one row, so ExecuteScalar yields a number
                        // unless the query itself fails.
                        count = int.Parse(cmd.ExecuteScalar().ToString());
                    }
                }
            }
            catch (Exception)
            {
                // The exception is only written to the console, and count keeps its initial value
                // of 0.
                Console.WriteLine("DAMN");
            }


            return count;
        }

        /// <summary>
        /// Saves one question response and returns the new SQLite row id as an int in Data. Id is
        /// not in the column list, so SQLite assigns the row id. Whether REPLACE ever removes an
        /// existing row depends on the table's unique constraints.
        /// </summary>
        internal Result SchemeQuestionResponseSave(SchemeQuestionResponse response)
        {
            try
            {
                int lastId = -1;
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;

                        cmd.CommandText = @"INSERT OR REPLACE INTO schemes_question_response 
                                                (HeaderId, QuestionId, Value, Comment, AnswerDate, ParentSchemeQuestionResponseId, StatusId, ServerId, Skipped) 
                                                VALUES 
                                                (@HeaderId, @QuestionId, @Value, @Comment, @AnswerDate, @ParentSchemeQuestionResponseId, @StatusId, @ServerId, @Skipped);";
                        // The appended SELECT runs on the same connection, so last_insert_rowid
                        // returns the row just written. ExecuteScalar returns the first column of
                        // the first row produced, and the INSERT produces none, so that value
                        // comes from this SELECT.
                        cmd.CommandText += " select last_insert_rowid();";

                        cmd.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = response.HeaderId;
                        cmd.Parameters.Add("QuestionId", System.Data.DbType.Int32).Value = response.QuestionId;
                        cmd.Parameters.Add("Value", System.Data.DbType.String).Value = response.Value;
                        cmd.Parameters.Add("Comment", System.Data.DbType.String).Value = response.Comment;
                        // AnswerDate is read back elsewhere with DateTime.Parse, so the stored
                        // form must remain parseable.
                        cmd.Parameters.Add("AnswerDate", System.Data.DbType.DateTime).Value = response.AnswerDate;
                        cmd.Parameters.Add("ParentSchemeQuestionResponseId", System.Data.DbType.Int32).Value = response.ParentSchemeQuestionResponseId;
                        cmd.Parameters.Add("StatusId", System.Data.DbType.Int32).Value = response.StatusId;
                        cmd.Parameters.Add("ServerId", System.Data.DbType.Int32).Value = response.ServerId;
                        // Stored as 1 or 0. The readers in this class treat only the text "1" as
                        // true.
                        cmd.Parameters.Add("Skipped", System.Data.DbType.Int32).Value = (response.Skipped ? 1 : 0);
                        lastId = int.Parse(cmd.ExecuteScalar().ToString());

                        // If anything throws before Commit, disposing the uncommitted transaction
                        // rolls it back and the catch returns a failure.
                        trans.Commit();
                    }
                    conn.Close();
                }

                return new Result()
                {
                    Data = lastId,
                    Success = true
                };
            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Saves a whole list of responses in one transaction: either every row is written or, on
        /// the first exception, none are. No row ids are returned. An empty list commits nothing
        /// and still reports success.
        /// </summary>
        internal Result SchemeQuestionResponseSave(List<SchemeQuestionResponse> responseList)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;

                        foreach (SchemeQuestionResponse response in responseList)
                        {
                            // The same command object is reused for each item, so the previous
                            // item's parameters are cleared first. Without this, Add would append
                            // a second set of parameters with the same names.
                            cmd.Parameters.Clear();
                            cmd.CommandText = @"insert or replace INTO schemes_question_response 
                                                    (HeaderId, QuestionId, Value, Comment, AnswerDate, ParentSchemeQuestionResponseId, StatusId, ServerId, Skipped) 
                                                    VALUES 
                                                    (@HeaderId, @QuestionId, @Value, @Comment, @AnswerDate, @ParentSchemeQuestionResponseId, @StatusId, @ServerId, @Skipped);";
                            cmd.CommandText += " select last_insert_rowid();";

                            cmd.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = response.HeaderId;
                            cmd.Parameters.Add("QuestionId", System.Data.DbType.Int32).Value = response.QuestionId;
                            cmd.Parameters.Add("Value", System.Data.DbType.String).Value = response.Value;
                            cmd.Parameters.Add("Comment", System.Data.DbType.String).Value = response.Comment;
                            cmd.Parameters.Add("AnswerDate", System.Data.DbType.DateTime).Value = response.AnswerDate;
                            cmd.Parameters.Add("ParentSchemeQuestionResponseId", System.Data.DbType.Int32).Value = response.ParentSchemeQuestionResponseId;
                            cmd.Parameters.Add("StatusId", System.Data.DbType.Int32).Value = response.StatusId;
                            cmd.Parameters.Add("ServerId", System.Data.DbType.Int32).Value = response.ServerId;
                            cmd.Parameters.Add("Skipped", System.Data.DbType.Int32).Value = (response.Skipped ? 1 : 0);
                            // Runs the insert for this item inside the shared transaction.
                            cmd.ExecuteNonQuery();
                        }

                        // The commit happens only after the loop finishes, so a failure on, say,
                        // the third of five items also undoes the first two.
                        trans.Commit();

                    }
                    conn.Close();
                }

                return new Result()
                {
                    Success = true
                };
            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Opens a connection and delegates the query and row mapping to the overload that takes a
        /// command. It wraps the resulting list in a Result with Success set.
        /// </summary>
        internal Result SchemeQuestionResponsesByHeader(int responseHeaderId)
        {
            try
            {
                List<SchemeQuestionResponse> result = new List<SchemeQuestionResponse>();

                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        result = (List<SchemeQuestionResponse>)SchemeQuestionResponsesByHeader(cmd, responseHeaderId).Data;
                    }
                    conn.Close();
                }

                return new Result() { Success = true, Data = result };

            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Same query and mapping as the command-taking overload, but returns the list directly.
        /// Any exception yields an empty list, so an empty result can mean either no responses or a
        /// failed read.
        /// </summary>
        internal List<SchemeQuestionResponse> SchemeQuestionResponsesByHeaderNoResult(int responseHeaderId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        List<SchemeQuestionResponse> result = new List<SchemeQuestionResponse>();


                        // The LEFT JOIN keeps responses whose question row is missing; their
                        // QuestionNo is NULL, and SQLite sorts NULLs first in ascending order.
                        // Responses that share a QuestionNo have no defined order among
                        // themselves.
                        cmd.CommandText = "SELECT schemes_question_response.* FROM schemes_question_response LEFT JOIN schemes_questions sq ON sq.Id = schemes_question_response.QuestionId WHERE HeaderId=@ResponseHeaderId ORDER BY sq.QuestionNo;";
                        cmd.Parameters.Add("ResponseHeaderId", System.Data.DbType.Int32).Value = responseHeaderId;

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeQuestionResponse response = new SchemeQuestionResponse();
                                response.Id = Convert.ToInt32(reader["Id"].ToString());
                                // ClientId is filled with the local row Id, so both properties
                                // carry the same value after a read.
                                response.ClientId = Convert.ToInt32(reader["Id"].ToString());
                                response.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                                response.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                                response.Value = reader["Value"].ToString();
                                // A NULL Comment comes back as DBNull, whose ToString is "", so
                                // the comment ends up as an empty string.
                                response.Comment = (reader["Comment"] ?? "").ToString();
                                response.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                                // ParentSchemeQuestionResponseId is parsed strictly, so a NULL in
                                // this column throws and the catch returns an empty list.
                                response.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                                response.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                response.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                response.Skipped = reader["Skipped"].ToString().Equals("1");

                                result.Add(response);
                            }
                            reader.Close();
                        }
                        return result;

                    }
                }
            }
            catch (Exception)
            {
                return new List<SchemeQuestionResponse>();
            }
        }

        /// <summary>
        /// Reads every response of a header using a command the caller supplies; the caller owns
        /// and disposes both the command and its connection. Parameters are cleared and CommandText
        /// is overwritten first, so whatever the command held before is replaced. Mapping errors
        /// are caught here and returned as a failed Result, not thrown.
        /// </summary>
        internal Result SchemeQuestionResponsesByHeader(SqliteCommand cmd, int responseHeaderId)
        {
            cmd.Parameters.Clear();
            try
            {
                List<SchemeQuestionResponse> result = new List<SchemeQuestionResponse>();

                cmd.CommandText = "SELECT schemes_question_response.* FROM schemes_question_response LEFT JOIN schemes_questions sq ON sq.Id = schemes_question_response.QuestionId WHERE HeaderId=@ResponseHeaderId ORDER BY sq.QuestionNo;";
                cmd.Parameters.Add("ResponseHeaderId", System.Data.DbType.Int32).Value = responseHeaderId;

                // The reader must be closed before the caller runs anything else on the same
                // command, which the using block ensures.
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        SchemeQuestionResponse response = new SchemeQuestionResponse();
                        response.Id = Convert.ToInt32(reader["Id"].ToString());
                        response.ClientId = Convert.ToInt32(reader["Id"].ToString());
                        response.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                        response.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                        response.Value = reader["Value"].ToString();
                        response.Comment = (reader["Comment"] ?? "").ToString();
                        response.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                        response.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                        response.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                        response.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                        response.Skipped = reader["Skipped"].ToString().Equals("1");

                        result.Add(response);
                    }
                    reader.Close();
                }



                return new Result() { Success = true, Data = result };

            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Counts how many responses a header has for one question. Any exception is swallowed and
        /// the method returns 0.
        /// </summary>
        internal int ResponsesCountByQuestion(int responseHeaderId, int questionId)
        {
            int count = 0;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {

                        // COUNT always yields a single row, even when nothing matches.
                        cmd.CommandText = "SELECT COUNT(id) FROM schemes_question_response WHERE HeaderId=@ResponseHeaderId AND QuestionId=@QuestionId;";

                        cmd.Parameters.Add("ResponseHeaderId", System.Data.DbType.Int32).Value = responseHeaderId;
                        cmd.Parameters.Add("QuestionId", System.Data.DbType.Int32).Value = questionId;


                        count = int.Parse(cmd.ExecuteScalar().ToString());
                    }
                }
            }
            catch (Exception)
            {
            }


            return count;
        }

        /// <summary>
        /// Loads one response for a header and question pair. Success is false both when no row
        /// exists and when an exception occurs; only the latter sets Message.
        /// </summary>
        internal Result SchemeQuestionResponsesByQuestion(int responseHeaderId, int questionId)
        {
            try
            {
                SchemeQuestionResponse result = null;


                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {

                        // There is no ORDER BY, so if several rows match, which one the single
                        // Read picks is left to SQLite.
                        cmd.CommandText = "SELECT * FROM schemes_question_response WHERE HeaderId=@ResponseHeaderId AND QuestionId=@QuestionId;";

                        cmd.Parameters.Add("ResponseHeaderId", System.Data.DbType.Int32).Value = responseHeaderId;
                        cmd.Parameters.Add("QuestionId", System.Data.DbType.Int32).Value = questionId;

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                result = new SchemeQuestionResponse();
                                result.Id = Convert.ToInt32(reader["Id"].ToString());
                                result.ClientId = Convert.ToInt32(reader["Id"].ToString());
                                result.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                                result.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                                result.Value = reader["Value"].ToString();
                                // A NULL Comment becomes "" here as well, because DBNull.ToString
                                // returns an empty string.
                                result.Comment = reader["Comment"].ToString();
                                result.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                                result.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                                result.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                result.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                result.Skipped = reader["Skipped"].ToString().Equals("1");
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();

                    // Data is null whenever Success is false because no row was found.
                    return new Result() { Success = (result == null ? false : true), Data = result };
                }
            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Looks up a response by its local row Id. It maps the row the same way as the other
        /// single-row readers and reports Success = false when no row exists.
        /// </summary>
        internal Result SchemeQuestionResponseById(int responseId)
        {
            try
            {
                SchemeQuestionResponse result = null;


                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM schemes_question_response WHERE Id=@Id;";
                        cmd.Parameters.AddWithValue("Id", responseId);
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                result = new SchemeQuestionResponse();
                                result.Id = Convert.ToInt32(reader["Id"].ToString());
                                result.ClientId = Convert.ToInt32(reader["Id"].ToString());
                                result.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                                result.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                                result.Value = reader["Value"].ToString();
                                result.Comment = reader["Comment"].ToString();
                                result.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                                result.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                                result.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                result.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                result.Skipped = reader["Skipped"].ToString().Equals("1");
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();

                    return new Result() { Success = (result == null ? false : true), Data = result };
                }
            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Looks up a response by its ServerId and returns the first matching row. Success is false
        /// when none matches.
        /// </summary>
        internal Result SchemeQuestionResponseByServerId(int ServerId)
        {
            try
            {
                SchemeQuestionResponse result = null;


                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // No ORDER BY is given, so with duplicate ServerIds the row returned is
                        // whichever SQLite yields first.
                        cmd.CommandText = "SELECT * FROM schemes_question_response WHERE ServerId=@ServerId;";
                        cmd.Parameters.AddWithValue("ServerId", ServerId);
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                result = new SchemeQuestionResponse();
                                result.Id = Convert.ToInt32(reader["Id"].ToString());
                                result.ClientId = Convert.ToInt32(reader["Id"].ToString());
                                result.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                                result.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                                result.Value = reader["Value"].ToString();
                                result.Comment = reader["Comment"].ToString();
                                result.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                                result.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                                result.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                result.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                result.Skipped = reader["Skipped"].ToString().Equals("1");
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();

                    return new Result() { Success = (result == null ? false : true), Data = result };
                }
            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Loads the first response found for a header together with that response's option
        /// responses. The body contains no await, so all the work runs synchronously before the
        /// returned task completes.
        /// </summary>
        internal async Task<Result> SchemeQuestionResponseByHeaderId(int headerId)
        {
            try
            {
                SchemeQuestionResponse result = null;


                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {

                        // Only the first row is read; any further responses of the header are
                        // ignored.
                        cmd.CommandText = "SELECT * FROM schemes_question_response WHERE HeaderId=@HeaderId;";
                        cmd.Parameters.AddWithValue("HeaderId", headerId);

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                result = new SchemeQuestionResponse();
                                result.Id = Convert.ToInt32(reader["Id"].ToString());
                                result.ClientId = Convert.ToInt32(reader["Id"].ToString());
                                result.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                                result.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                                result.Value = reader["Value"].ToString();
                                result.Comment = reader["Comment"].ToString();
                                result.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                                result.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                                result.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                result.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                result.Skipped = reader["Skipped"].ToString().Equals("1");

                                // The Values list is created only when a response row is found, so
                                // it is filled only for a found response.
                                result.Values = new List<SchemeQuestionOptionResponse>();
                                // A separate command on the same connection runs the option query
                                // while the outer reader is still open.
                                SqliteCommand optionCmd = conn.CreateCommand();
                                // Option responses are matched on the response's local Id, not on
                                // its ServerId.
                                optionCmd.CommandText = "SELECT * FROM schemes_question_option_response WHERE QuestionResponseId=@QuestionResponseId;";
                                optionCmd.Parameters.AddWithValue("QuestionResponseId", result.Id);

                                // The using disposes the option command once its reader is done.
                                using (optionCmd)
                                using (SqliteDataReader reader2 = optionCmd.ExecuteReader())
                                {
                                    while (reader2.Read())
                                    {
                                        SchemeQuestionOptionResponse response = new SchemeQuestionOptionResponse();

                                        response.Id = Convert.ToInt32(reader2["Id"].ToString());
                                        response.SchemeQuestionResponseId = Convert.ToInt32(reader2["QuestionResponseId"].ToString());
                                        response.SchemeQuestionOptionId = Convert.ToInt32(reader2["QuestionOptionId"].ToString());
                                        response.Comment = reader2["Comment"].ToString();
                                        // Option response StatusId is parsed strictly, so a NULL
                                        // here throws and the whole call returns a failure.
                                        response.StatusId = Convert.ToInt32(reader2["StatusId"].ToString());

                                        result.Values.Add(response);
                                    }
                                    reader2.Close();
                                }
                            }

                            reader.Close();
                        }
                    }
                    conn.Close();

                    // Success is false when the header has no responses, and Data is then null.
                    return new Result()
                    {
                        Success = (result == null ? false : true),
                        Data = result
                    };
                }

            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }

        /// <summary>
        /// Deletes a response and the report linked to it, all in one transaction. Deleting an Id
        /// that does not exist changes nothing and still reports success.
        /// </summary>
        internal Result SchemeQuestionResponseDelete(int responseId)
        {
            try
            {

                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;

                        // The three statements run in one command. The report inputs must be
                        // removed before the report itself, because the subquery that finds the
                        // report Id needs the report row to still exist.
                        cmd.CommandText = "delete from schemes_question_response where Id=@ResponseId;";
                        // The subquery is scalar: if several report rows share this ResponseId,
                        // SQLite uses only the first one's Id for the reportInput delete, while
                        // the next statement removes all of them.
                        cmd.CommandText += "delete from reportInput where ReportId=(SELECT Id FROM report where ResponseId=@ResponseId);";
                        cmd.CommandText += "delete from report where ResponseId=@ResponseId;";

                        // One parameter serves all three statements, since each refers to
                        // @ResponseId.
                        cmd.Parameters.Add("ResponseId", System.Data.DbType.Int32).Value = responseId;

                        cmd.ExecuteNonQuery();

                        // If any of the three statements throws, Commit is never reached and
                        // disposing the transaction rolls back all of them.
                        trans.Commit();

                    }
                    conn.Close();
                }
                return new Result()
                {
                    Success = true
                };
            }
            catch (Exception e)
            {
                return new Result()
                {
                    Success = false,
                    Message = e.ToString()
                };
            }
        }
    }
}
