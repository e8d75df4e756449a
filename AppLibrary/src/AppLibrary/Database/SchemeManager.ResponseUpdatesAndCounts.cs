/*
 * Reads, updates, counts and deletes scheme question responses and response headers in a local
 * SQLite database, and wraps two section and folder lookups. Each method opens its own connection
 * from mConnectionString, runs one query or batch of statements, closes the connection, and
 * reports through a Result: Success and Data on the normal path, or Success false with the
 * exception text in Message. The two methods returning a plain int instead swallow any exception
 * and return 0. Numeric status ids (0, 5, 7, 8, 10) pick which rows are counted, sent for sync or
 * deleted. Writes run inside a transaction committed only after the statement executes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AppLibrary.Model;
using Mono.Data.Sqlite;
using System.Linq;

namespace AppLibrary.Database
{
    public partial class SchemeManager
    {
        #region helpers

        /// <summary>
        /// Looks up one response by the triple ServerId, HeaderId and QuestionId taken from the
        /// argument. If no row matches, Success is still true and Data is null. If several match,
        /// each row overwrites mResponse, so the last row read is returned.
        /// </summary>
        internal Result SchemeQuestionResponseGet(SchemeQuestionResponse response)
        {
            try
            {
                SchemeQuestionResponse mResponse = null;
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    // The transaction is opened but never attached to the command or committed;
                    // the select runs on the open connection either way.
                    using (SqliteTransaction transaction = mConnection.BeginTransaction())
                    {
                        using (SqliteCommand mCommand = mConnection.CreateCommand())
                        {
                            mCommand.CommandText = "select * from schemes_question_response WHERE ServerId=@ServerId AND HeaderId=@HeaderId AND QuestionId=@QuestionId;";
                            mCommand.Parameters.AddWithValue("ServerId", response.ServerId);
                            mCommand.Parameters.AddWithValue("HeaderId", response.HeaderId);
                            mCommand.Parameters.AddWithValue("QuestionId", response.QuestionId);

                            using (SqliteDataReader reader = mCommand.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    mResponse = new SchemeQuestionResponse();
                                    mResponse.Id = Convert.ToInt32(reader["Id"].ToString());
                                    // ClientId is filled from the same Id column as Id, so the two
                                    // hold the same local row id.
                                    mResponse.ClientId = Convert.ToInt32(reader["Id"].ToString());
                                    mResponse.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                                    mResponse.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                                    mResponse.Value = reader["Value"].ToString();
                                    mResponse.Comment = reader["Comment"].ToString();
                                    // AnswerDate is stored as text and parsed back with
                                    // DateTime.Parse; text it cannot parse throws and ends in the
                                    // failure Result.
                                    mResponse.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                                    // Convert.ToInt32 on the empty string that a NULL column turns
                                    // into throws, so every integer column here must hold a value
                                    // for the read to succeed.
                                    mResponse.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                                    mResponse.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                    mResponse.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                }

                                reader.Close();
                            }
                        }
                    }

                    mConnection.Close();
                }

                return new Result { Success = true, Data = mResponse };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Writes a changed response back to its row and, when its header belongs to a project,
        /// also records the answer as a stored answer for that project. A response with StatusId 10
        /// additionally moves linked report rows to status 5. Both writes share one connection and
        /// one transaction.
        /// </summary>
        internal Result SchemeQuestionResponseUpdate(SchemeQuestionResponse response, bool isOnServer = false)
        {
            try
            {
                // Get project headers to check from which project the response come
                Result schemeResponse = Current.SchemeResponseHeaderGet(response.HeaderId, isOnServer ? response.HeaderId : 0);
                // -1 marks that no project was found, either because the header lookup failed or
                // it returned no success; the stored-answer step is then skipped.
                int ProjectId = -1;
                if (schemeResponse.Success)
                {
                    // The cast assumes a successful lookup carries a SchemeResponseHeader in Data;
                    // anything else throws and ends in the failure Result.
                    ProjectId = ((SchemeResponseHeader)schemeResponse.Data).ProjectId;
                }

                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteTransaction transaction = mConnection.BeginTransaction())
                    {
                        using (SqliteCommand mCommand = mConnection.CreateCommand())
                        {
                            // Binding the command to the transaction before handing it on means
                            // any statement run through it, including the stored-answer save,
                            // belongs to the same commit.
                            mCommand.Transaction = transaction;

                            if(ProjectId != -1)
                            {
                                SchemeStoredAnswer Answer = new SchemeStoredAnswer
                                {
                                    Date = response.AnswerDate,
                                    ProjectId = ProjectId,
                                    SchemeQuestionId = response.QuestionId,
                                    Value = response.Value
                                };

                                // The command is passed in still carrying the transaction; its
                                // CommandText is replaced just below, so the save must have
                                // executed whatever it needs before returning.
                                Current.SaveSchemeStoredAnswer(mCommand, Answer);
                            }

                            // Chooses the row key: a response that has a nonzero ServerId is
                            // matched by ServerId, otherwise by the local Id. For example ServerId
                            // 42 updates the row with ServerId 42, while ServerId 0 with Id 7
                            // updates local row 7.
                            if (response.ServerId != 0)
                            {
                                mCommand.CommandText = "update schemes_question_response set HeaderId=@HeaderId, QuestionId=@QuestionId, Value=@Value, Comment=@Comment, AnswerDate=@AnswerDate, StatusId=@StatusId, ServerId=@ServerId, ParentSchemeQuestionResponseId=@ParentSchemeQuestionResponseId WHERE ServerId=@ServerId;";
                            }
                            else
                            {
                                mCommand.CommandText = "update schemes_question_response set HeaderId=@HeaderId, QuestionId=@QuestionId, Value=@Value, Comment=@Comment, AnswerDate=@AnswerDate, StatusId=@StatusId, ServerId=@ServerId, ParentSchemeQuestionResponseId=@ParentSchemeQuestionResponseId WHERE Id=@Id;";
                            }

                            // Appending a second statement to the same CommandText makes
                            // ExecuteNonQuery run both as one batch. Reports tied to this
                            // response's local Id with a status below 5 are raised to 5; reports
                            // already at 5 or above are untouched.
                            if (response.StatusId == 10)
                            {
                                mCommand.CommandText += "update report SET Status=5 where Status<5 AND ResponseId=@Id;";
                            }

                            mCommand.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = response.HeaderId;
                            mCommand.Parameters.Add("QuestionId", System.Data.DbType.Int32).Value = response.QuestionId;
                            mCommand.Parameters.Add("Value", System.Data.DbType.String).Value = response.Value;
                            mCommand.Parameters.Add("Comment", System.Data.DbType.String).Value = response.Comment;
                            // The date is sent as a string in the sortable pattern
                            // yyyy-MM-ddTHH:mm:ss rather than as a DateTime value, so it is stored
                            // as text without fractional seconds or offset.
                            mCommand.Parameters.Add("AnswerDate", System.Data.DbType.DateTime).Value = response.AnswerDate.ToString("s");
                            mCommand.Parameters.Add("StatusId", System.Data.DbType.Int32).Value = response.StatusId;
                            // ServerId is both a column being set and, on the ServerId branch, the
                            // WHERE key; one parameter serves both uses.
                            mCommand.Parameters.Add("ServerId", System.Data.DbType.Int32).Value = response.ServerId;
                            mCommand.Parameters.AddWithValue("ParentSchemeQuestionResponseId", response.ParentSchemeQuestionResponseId);
                            // Id is bound even on the ServerId branch because the report statement
                            // appended for status 10 refers to @Id.
                            mCommand.Parameters.Add("Id", System.Data.DbType.Int32).Value = response.Id;

                            mCommand.ExecuteNonQuery();

                            // Commit runs only after both statements succeed; an exception skips
                            // it, and leaving the transaction's using block without a commit
                            // discards the stored answer and the update together.
                            transaction.Commit();
                        }
                    }

                    mConnection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Sets the same StatusId on every response row that belongs to the header. A header with
        /// no responses changes nothing and still returns Success true.
        /// </summary>
        internal Result SchemeQuestionResponseStatusUpdate(int headerId, int status)
        {
            try
            {
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteTransaction transaction = mConnection.BeginTransaction())
                    {
                        using (SqliteCommand mCommand = mConnection.CreateCommand())
                        {
                            mCommand.Transaction = transaction;

                            mCommand.CommandText = "update schemes_question_response set StatusId=@StatusId where HeaderId=@HeaderId;";
                            mCommand.Parameters.Add("HeaderId", System.Data.DbType.Int32).Value = headerId;
                            mCommand.Parameters.Add("StatusId", System.Data.DbType.Int32).Value = status;

                            mCommand.ExecuteNonQuery();

                            transaction.Commit();
                        }
                    }

                    mConnection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Collects every response row whose statusId is 5, the status this file also counts as
        /// ready for sync. With no such rows, Data is an empty list and Success is true.
        /// </summary>
        internal Result SchemeQuestionResponseGetReadyForSync()
        {
            try
            {
                List<SchemeQuestionResponse> mResponseList = new List<SchemeQuestionResponse>();
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText = "select * from schemes_question_response where statusId=5;";

                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeQuestionResponse mResponse = new SchemeQuestionResponse();
                                mResponse.Id = Convert.ToInt32(reader["Id"].ToString());
                                mResponse.ClientId = Convert.ToInt32(reader["Id"].ToString());
                                mResponse.HeaderId = Convert.ToInt32(reader["HeaderId"].ToString());
                                mResponse.QuestionId = Convert.ToInt32(reader["QuestionId"].ToString());
                                mResponse.Value = reader["Value"].ToString();
                                mResponse.Comment = reader["Comment"].ToString();
                                mResponse.AnswerDate = DateTime.Parse(reader["AnswerDate"].ToString());
                                mResponse.ParentSchemeQuestionResponseId = Convert.ToInt32(reader["ParentSchemeQuestionResponseId"].ToString());
                                mResponse.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                mResponse.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                // A row that fails to parse throws out of the loop, so the whole
                                // call fails and no partial list is returned.
                                mResponseList.Add(mResponse);
                            }

                            reader.Close();
                        }
                    }

                    mConnection.Close();
                }

                return new Result { Success = true, Data = mResponseList };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// The argument is matched against the header's Id column, then joined through to the
        /// scheme. Success is false with Data = -1 when no row joins.
        /// </summary>
        internal Result GetEntrepriseIdFromSchemeByHeaderId(int headerId)
        {
            // The join starts from schemes_question_response, so a header that has no response
            // rows yields no row and the -1 result. A header with several responses produces
            // several identical rows; only the first is read.
            try
            {
                int entrepriseId = -1;
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();
                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText = @"SELECT s.EntrepriseId FROM schemes_question_response sqr 
                                            INNER JOIN schemes_response_header srh ON srh.Id = sqr.HeaderId 
                                            INNER JOIN schemes s ON s.Id = srh.SchemeId 
                                            WHERE srh.Id=@Id;";
                        mCommand.Parameters.Add("Id", System.Data.DbType.Int32).Value = headerId;
                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A NULL EntrepriseId makes Convert.ToInt32 throw, which ends in
                                // the catch branch instead of the -1 result.
                                entrepriseId = Convert.ToInt32(reader["EntrepriseId"]);
                            }
                            reader.Close();
                        }
                    }

                    mConnection.Close();

                    return new Result { Success = entrepriseId != -1, Data = entrepriseId };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Counts headers that are ready to upload: status 5, or status 7 when PartialUploadAllowed
        /// is 1. For example, headers with statuses 5, 7 (allowed), 7 (not allowed) and 8 give a
        /// count of 2.
        /// </summary>
        internal Result SchemeResponseHeaderCountReadyForSync()
        {
            try
            {
                int value = -1;
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText = "select count(id) from schemes_response_header where statusId=5 OR (statusId = 7 AND PartialUploadAllowed=1);";

                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // The result column has no alias, so it is read by its expression
                                // text count(id). SQL count always returns one row, so value ends
                                // at 0 or more and -1 remains only if no row came back.
                                value = int.Parse(reader["count(id)"].ToString());
                            }

                            reader.Close();
                        }
                    }

                    mConnection.Close();

                    return new Result { Data = value, Success = value != -1 };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Counts headers with a predefined checkpoint (PredefinedCheckpointId above 0) and
        /// ServerId 0 that belong to the given project. Overdue selects rows with IsOverdue 1;
        /// every other PredefinedType selects IsOverdue 0. Filters whose argument is 0 are left
        /// out. Any exception is swallowed and the result is 0.
        /// </summary>
        internal async Task<int> GetResponsesWithPredefinedIdCount(int projectId, int menuItemId, int schemeId, int drawingRevId, PredefinedType predefinedType)
        {
            int count = 0;
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // string.Format inserts only the fixed IsOverdue clause; the project id is
                        // still a bound parameter.
                        cmd.CommandText = string.Format(@"SELECT count(srh.id) AS count FROM schemes_response_header srh 
                        LEFT JOIN project AS p ON p.Id = srh.ProjectId 
                        WHERE srh.ServerId = 0 AND srh.PredefinedCheckpointId > 0 {0} 
                        AND (p.projectList LIKE '%,' || @ProjectId || ',%' OR p.projectList LIKE @ProjectId || ',%' OR p.projectList LIKE '%,' || @ProjectId OR p.projectList LIKE @ProjectId)",
                        predefinedType == PredefinedType.Overdue ? "AND srh.IsOverdue = 1" : "AND srh.IsOverdue = 0");
                        // Binding the id as a string keeps the || concatenation producing text
                        // patterns such as %,12,%.
                        cmd.Parameters.AddWithValue("ProjectId", projectId.ToString());

                        // Each optional filter is appended only when its id is nonzero, so 0 means
                        // no restriction on that column.
                        if (menuItemId != 0)
                        {
                            cmd.CommandText += " AND srh.MenuItemId = @MenuItemId";
                            cmd.Parameters.AddWithValue("MenuItemId", menuItemId);
                        }
                        if (schemeId != 0)
                        {
                            cmd.CommandText += " AND srh.SchemeId = @SchemeId";
                            cmd.Parameters.AddWithValue("SchemeId", schemeId);
                        }
                        if (drawingRevId != 0)
                        {
                            cmd.CommandText += " AND srh.DrawingRevId = @DrawingRevId";
                            cmd.Parameters.AddWithValue("DrawingRevId", drawingRevId);
                        }

                        // The terminator is added once, after all optional filters, so it always
                        // ends the statement.
                        cmd.CommandText += ";";
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            var readyToRead = await reader.ReadAsync();
                            if (readyToRead)
                            {
                                count = int.Parse(reader["count"].ToString());
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                    return count;
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Counts headers in status 5, 7 or 8 that have no TaskEquipmentResponse row, optionally
        /// narrowed by project and menu item. A 0 argument drops that filter. Any exception is
        /// swallowed and 0 is returned.
        /// </summary>
        internal int GetPartialResponseCount(int projectId, int menuItemId)
        {
            int count = 0;
            try
            {
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText =
                        @"SELECT count(srh.id) AS count FROM schemes_response_header srh 
                        LEFT JOIN project AS p ON p.Id = srh.ProjectId
                        LEFT JOIN TaskEquipmentResponse AS ter ON ter.SchemeResponseHeaderId = srh.Id
                        WHERE (srh.statusId = 8 OR srh.statusId = 7 OR srh.statusId = 5) AND ter.SchemeResponseHeaderId IS NULL";

                        if(projectId != 0)
                        {
                            // Uses the same four comma-list patterns as
                            // GetResponsesWithPredefinedIdCount, so id 12 matches 3,12,40 but not
                            // 112,40.
                            mCommand.CommandText += @" AND(p.projectList LIKE '%,' || @ProjectId || ',%' OR p.projectList LIKE @ProjectId || ',%' OR p.projectList LIKE '%,' || @ProjectId OR p.projectList LIKE @ProjectId)";
                            mCommand.Parameters.AddWithValue("ProjectId", projectId.ToString());
                        }

                        if (menuItemId != 0)
                        {
                            // The semicolon is added only on this branch; when menuItemId is 0 the
                            // statement simply runs without a terminator.
                            mCommand.CommandText += @" AND srh.MenuItemId = @MenuItemId"
                            +";";

                            mCommand.Parameters.AddWithValue("MenuItemId", menuItemId);
                        }

                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                count = int.Parse(reader["count"].ToString());
                            }
                            reader.Close();
                        }
                    }
                    mConnection.Close();

                    return count;
                }
            }
            catch (Exception)
            {
            }
            return count;
        }

        /// <summary>
        /// Counts status-8 headers that have at least one status-8 response. A header with three
        /// such responses still counts once, and a status-8 header with none is not counted.
        /// </summary>
        internal Result SchemeResponseHeaderPartialCountReadyForSync()
        {
            try
            {
                int value = -1;
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText =
                            @"select count(srh.id) as count FROM schemes_response_header srh WHERE srh.statusId=8 AND 
                                            (SELECT count(sqr.id) FROM schemes_question_response sqr WHERE sqr.statusId=8 AND srh.ServerId=sqr.HeaderId) > 0;";

                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                value = int.Parse(reader["count"].ToString());
                            }

                            reader.Close();
                        }
                    }

                    mConnection.Close();

                    return new Result { Data = value, Success = value != -1 };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Counts responses in status 5, the same rows SchemeQuestionResponseGetReadyForSync
        /// returns. As with the header count, value stays at -1 only if the count query returns no
        /// row.
        /// </summary>
        internal Result SchemeQuestionResponseCountReadyForSync()
        {
            try
            {
                int value = -1;
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText = "select count(id) from schemes_question_response where statusId=5;";

                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                value = int.Parse(reader["count(id)"].ToString());
                            }

                            reader.Close();
                        }
                    }

                    mConnection.Close();

                    return new Result { Data = value, Success = value != -1 };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Deletes response rows with statusId 0 or 10 and leaves headers and responses in other
        /// statuses alone.
        /// </summary>
        internal Result SchemeResponseClearOld()
        {
            try
            {
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteTransaction transaction = mConnection.BeginTransaction())
                    {
                        using (SqliteCommand mCommand = mConnection.CreateCommand())
                        {
                            mCommand.Transaction = transaction;

                            // Both delete statements in CommandText run in one ExecuteNonQuery
                            // inside the transaction, so they commit or roll back together.
                            mCommand.CommandText = "delete from schemes_question_response where statusId=0 or statusId=10;";

                            mCommand.CommandText += "delete from schemes_question_response where statusId=0 or statusId=10;";
                            mCommand.ExecuteNonQuery();

                            transaction.Commit();
                        }
                    }

                    mConnection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Empties both the response and header tables in one transaction, with responses deleted
        /// before headers. If either delete fails, the commit is skipped and neither table loses
        /// rows.
        /// </summary>
        internal Result SchemeResponseClean()
        {
            try
            {
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteTransaction transaction = mConnection.BeginTransaction())
                    {
                        using (SqliteCommand mCommand = mConnection.CreateCommand())
                        {
                            mCommand.Transaction = transaction;

                            mCommand.CommandText = "delete from schemes_question_response;";
                            mCommand.CommandText += "delete from schemes_response_header;";

                            mCommand.ExecuteNonQuery();

                            transaction.Commit();
                        }
                    }

                    mConnection.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Loads every header linked to a task, and for each header loads its question responses.
        /// With no matching headers, Success is true and Data is an empty list.
        /// </summary>
        internal Result SchemeResponseHeaderFromTaskGet(int taskId)
        {
            try
            {
                List<SchemeResponseHeader> headerList = new List<SchemeResponseHeader>();
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText = "select * from schemes_response_header where TaskId=@TaskId;";
                        mCommand.Parameters.Add("TaskId", System.Data.DbType.Int32).Value = taskId;

                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeResponseHeader mHeader = new SchemeResponseHeader();
                                mHeader.Id = Convert.ToInt32(reader["Id"].ToString());
                                mHeader.UserId = Convert.ToInt32(reader["UserId"].ToString());
                                mHeader.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                                mHeader.ProjectId = Convert.ToInt32(reader["ProjectId"].ToString());
                                mHeader.Date = DateTime.Parse(reader["Datetime"].ToString());
                                mHeader.Name = reader["Name"].ToString();
                                mHeader.GpsX = Convert.ToDouble(reader["GpsX"].ToString());
                                mHeader.GpsY = Convert.ToDouble(reader["GpsY"].ToString());
                                mHeader.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                // Done is true only for the exact text 1; any other stored value,
                                // including NULL, reads as false.
                                mHeader.Done = reader["Done"].ToString().Equals("1");
                                mHeader.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                mHeader.SendOrderToEmails = reader["SendOrderToEmails"].ToString();
                                mHeader.SignedSignatureRules = reader["SignedSignatureRules"].ToString();
                                mHeader.EntrepriseIdHat = Convert.ToInt32(reader["EntrepriseIdHat"].ToString());
                                // Normalises SignedSignatureRules to an empty string so callers do
                                // not need a null check.
                                if (mHeader.SignedSignatureRules == null)
                                {
                                    mHeader.SignedSignatureRules = "";
                                }
                                // TaskId is taken from the argument instead of the column, since
                                // the query already matched it.
                                mHeader.TaskId = taskId;

                                int taskCommentId;
                                // TryParse leaves TaskCommentId at its default when the column is
                                // NULL or not numeric, instead of throwing like the other integer
                                // columns.
                                if (int.TryParse(reader["TaskCommentId"].ToString(), out taskCommentId))
                                {
                                    mHeader.TaskCommentId = taskCommentId;
                                }

                                // Responses are fetched per header while this reader is still
                                // open. If that lookup fails, the header is still added with
                                // Questions left at its default.
                                Result qResult = SchemeQuestionResponsesByHeader(mHeader.Id);
                                if (qResult.Success)
                                {
                                    mHeader.Questions = (List<SchemeQuestionResponse>)qResult.Data;
                                }

                                headerList.Add(mHeader);
                            }

                            reader.Close();
                        }
                    }

                    mConnection.Close();

                    return new Result { Success = true, Data = headerList };
                }

            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Mirrors SchemeResponseHeaderFromTaskGet but selects by TaskCommentId. That id is taken
        /// from the argument, while TaskId is parsed leniently from the column.
        /// </summary>
        internal Result SchemeResponseHeaderFromTaskCommentGet(int taskCommentId)
        {
            try
            {
                List<SchemeResponseHeader> headerList = new List<SchemeResponseHeader>();
                using (var mConnection = new SqliteConnection(mConnectionString))
                {
                    mConnection.Open();

                    using (SqliteCommand mCommand = mConnection.CreateCommand())
                    {
                        mCommand.CommandText = "select * from schemes_response_header where TaskCommentId=@TaskCommentId;";
                        mCommand.Parameters.Add("TaskCommentId", System.Data.DbType.Int32).Value = taskCommentId;

                        using (SqliteDataReader reader = mCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                SchemeResponseHeader mHeader = new SchemeResponseHeader();
                                mHeader.Id = Convert.ToInt32(reader["Id"].ToString());
                                mHeader.UserId = Convert.ToInt32(reader["UserId"].ToString());
                                mHeader.SchemeId = Convert.ToInt32(reader["SchemeId"].ToString());
                                mHeader.ProjectId = Convert.ToInt32(reader["ProjectId"].ToString());
                                mHeader.Date = DateTime.Parse(reader["Datetime"].ToString());
                                mHeader.Name = reader["Name"].ToString();
                                mHeader.GpsX = Convert.ToDouble(reader["GpsX"].ToString());
                                mHeader.GpsY = Convert.ToDouble(reader["GpsY"].ToString());
                                mHeader.StatusId = Convert.ToInt32(reader["StatusId"].ToString());
                                mHeader.Done = reader["Done"].ToString().Equals("1");
                                mHeader.ServerId = Convert.ToInt32(reader["ServerId"].ToString());
                                mHeader.SendOrderToEmails = reader["SendOrderToEmails"].ToString();
                                mHeader.SignedSignatureRules = reader["SignedSignatureRules"].ToString();
                                mHeader.EntrepriseIdHat = Convert.ToInt32(reader["EntrepriseIdHat"].ToString());
                                if (mHeader.SignedSignatureRules == null)
                                {
                                    mHeader.SignedSignatureRules = "";
                                }

                                int taskId;
                                // A NULL or non-numeric TaskId leaves the property at its default
                                // instead of failing the row.
                                if (int.TryParse(reader["TaskId"].ToString(), out taskId))
                                {
                                    mHeader.TaskId = taskId;
                                }
                                mHeader.TaskCommentId = taskCommentId;

                                Result qResult = SchemeQuestionResponsesByHeader(mHeader.Id);
                                if (qResult.Success)
                                {
                                    mHeader.Questions = (List<SchemeQuestionResponse>)qResult.Data;
                                }

                                headerList.Add(mHeader);
                            }

                            reader.Close();
                        }
                    }

                    mConnection.Close();

                    return new Result { Success = true, Data = headerList };
                }

            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Delegates to GetSchemeSections with a WHERE clause and a parameter dictionary. Success
        /// is false with Data null when no section has that Id; if several match, the first
        /// returned is used.
        /// </summary>
        internal Result GetSchemeSection(int sectionId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Id", sectionId);
            SchemeQuestionSection section = GetSchemeSections("WHERE Id=@Id", parameters).FirstOrDefault();

            return new Result { Success = section != null, Data = section };
        }

        internal Result GetSchemeFolders()
        {
            // An empty filter and null parameters request every folder. Success depends only on
            // the list being non-null, so an empty list still reports success.
            List<SchemeFolder> schemeFolders = GetSchemeFolder(string.Empty, null);

            return new Result { Success = schemeFolders != null, Data = schemeFolders };
        }

        #endregion
    }
}
